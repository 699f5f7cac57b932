/*
 * Two TextMeshPro input validators. Each gets the current text, the caret position and the typed
 * character, appends whatever it accepts, and returns the character, or (char)0 to reject it. The
 * digit validator accepts only 0 to 9 and moves the caret by one. The phone validator also accepts
 * only digits, and adds brackets, a space and a dash so the text builds up as a formatted number.
 */
using UnityEngine;
using System;


namespace TMPro
{
    /// <summary>
    /// Example of how to extend TMP_InputValidation.
    /// This example only allows numeric input.
    /// </summary>
    [Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        // Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            if (ch >= '0' && ch <= '9')
            {
                text += ch;
                pos += 1;
                return ch;
            }

            return (char)0;
        }
    }

    [Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        // Custom text input validation function used to auto-format a string into a Phone Number format.
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");
            // Anything but a digit is rejected before any formatting.
            if (ch < '0' || ch > '9') return (char)0;

            var length = text.Length;

            // Only the case equal to the current length appends, so text grows at its end, and pos
            // is left at that case's value. Trace: "" gives "(1", then "(12"; case 3 adds "3) "
            // making "(123) " with pos 6; case 8 adds the digit and "-"; case 13 completes "(123)
            // 456-7890" with pos 14. Cases 1, 4, 5 and 9 match lengths this sequence skips. From
            // length 14 on no case appends, yet ch is still returned.
            for (int i = 0; i < length + 1; i++)
            {
                switch (i)
                {
                    // Area code
                    case 0:
                        // If we're on the last character of the string then add it.
                        if (i == length)
                            text += "(" + ch;
                        pos = 2;
                        break;
                    case 1:
                        if (i == length)
                            text += ch;
                        pos = 2;
                        break;
                    case 2:
                        if (i == length)
                            text += ch;
                        pos = 3;
                        break;
                    case 3:
                        if (i == length)
                            text += ch + ") ";
                        pos = 6;
                        break;
                    case 4:
                        if (i == length)
                            text += ") " + ch;
                        pos = 7;
                        break;
                    case 5:
                        if (i == length)
                            text += " " + ch;
                        pos = 7;
                        break;
                    case 6:
                        if (i == length)
                            text += ch;
                        pos = 7;
                        break;
                    case 7:
                        if (i == length)
                            text += ch;
                        pos = 8;
                        break;
                    case 8:
                        if (i == length)
                            text += ch + "-";
                        pos = 10;
                        break;
                    case 9:
                        if (i == length)
                            text += "-" + ch;
                        pos = 11;
                        break;
                    // Netork code.
                    case 10:
                        if (i == length)
                            text += ch;
                        pos = 11;
                        break;
                    case 11:
                        if (i == length)
                            text += ch;
                        pos = 12;
                        break;
                    case 12:
                        if (i == length)
                            text += ch;
                        pos = 13;
                        break;
                    case 13:
                        if (i == length)
                            text += ch;
                        pos = 14;
                        break;

                }
            }

            return ch;
        }
    }
}
