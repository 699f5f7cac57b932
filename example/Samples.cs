using TMPro;
using TMPro.Examples;
using UnityEngine;

/// <summary>
/// Does the input field's and the button's part for the TextMeshPro samples.
/// </summary>
public static class Samples
{
    /// <summary>Feeds the text to the validator one character at a time, as an input field does.</summary>
    public static string Type(string validatorName, string typed)
    {
        TMP_InputValidator validator = validatorName == "phone" ? new TMP_PhoneNumberValidator() : new TMP_DigitValidator();
        string text = "";
        int pos = 0;
        foreach (char ch in typed)
        {
            validator.Validate(ref text, ref pos, ch);
        }
        return text;
    }

    /// <summary>Sets the two dropdowns' values, clicks the button and returns the text it writes.</summary>
    public static string Dropdown(int withoutPlaceholder, int withPlaceholder)
    {
        GameObject panel = PlayerLoop.Prefab("DropdownSample");
        DropdownSample sample = panel.AddComponent<DropdownSample>();
        TextMeshProUGUI text = panel.AddComponent<TextMeshProUGUI>();
        TMP_Dropdown first = panel.AddComponent<TMP_Dropdown>();
        TMP_Dropdown second = panel.AddComponent<TMP_Dropdown>();
        first.value = withoutPlaceholder;
        second.value = withPlaceholder;
        // The serialized private fields, set as the engine's serializer would.
        Serialize(sample, "text", text);
        Serialize(sample, "dropdownWithoutPlaceholder", first);
        Serialize(sample, "dropdownWithPlaceholder", second);
        sample.OnButtonClick();
        return text.text;
    }

    static void Serialize(DropdownSample sample, string field, object value) =>
        typeof(DropdownSample).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(sample, value);
}
