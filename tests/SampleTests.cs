/*
 * Checks the TextMeshPro digit and phone-number validators and the dropdown sample through the
 * Samples helpers. It also checks MusicTiming's parsing of '!'-separated numbers under a culture
 * that uses a decimal comma.
 */
using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>The TextMeshPro samples, as the example drives them, and the timing lists' parsing.</summary>
public class SampleTests
{
    [Fact]
    public void DigitValidatorAppendsDigitsAndRefusesOthers()
    {
        // The refused 'a' is dropped and typing goes on, so the 3 after it is still appended.
        Assert.Equal("123", Samples.Type("digits", "12a3"));
        string text = "12";
        int pos = 2;
        // For a refused character Validate returns '\0' and leaves both the text and the caret
        // position as they were.
        Assert.Equal('\0', new TMP_DigitValidator().Validate(ref text, ref pos, 'a'));
        Assert.Equal(("12", 2), (text, pos));
    }

    [Fact]
    public void PhoneNumberValidatorFormatsTenDigitsAndRefusesOthers()
    {
        Assert.Equal("(555) 123-4567", Samples.Type("phone", "5551234567"));
        // The 'x' is skipped and the following 5 is the third digit. Three digits close the area
        // code with ") ".
        Assert.Equal("(555) ", Samples.Type("phone", "55x5"));
    }

    [Fact]
    public void DropdownSampleWritesBothValuesOrAnErrorWithoutASelection()
    {
        Assert.Equal("Selected values:\n1 - 2", Samples.Dropdown(1, 2));
        // A second value of -1 stands for no selection and gives the error text instead of the
        // values.
        Assert.Equal("Error: Please make a selection", Samples.Dropdown(1, -1));
    }

    [Fact]
    public void MusicTimingParsesDotDecimalsUnderAnyCultureAndThrowsOnAnEmptyEntry()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // German formatting uses a comma as decimal separator, so a culture-dependent parse would
        // misread "43.04002".
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            MusicTiming timing = PlayerLoop.Prefab("MusicTiming").AddComponent<MusicTiming>();
            Assert.Equal(new[] { 43.04002f, 1.5f }, timing.StringToFloatArray("43.04002!1.5".Split('!')));
            // The trailing '!' leaves an empty last entry, and parsing that entry throws
            // FormatException.
            Assert.Throws<FormatException>(() => timing.StringToFloatArray("43.04002!".Split('!')));
        }
        finally
        {
            // Restored in finally because the current culture is shared by the rest of the run.
            CultureInfo.CurrentCulture = culture;
        }
    }
}
