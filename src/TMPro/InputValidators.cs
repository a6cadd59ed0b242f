/*
 * Two TextMeshPro input validators that accept only the digits 0 to 9 and return the null
 * character to reject anything else. The digit validator appends each digit as it is typed. The
 * phone validator builds text in the form (555) 123-4567, inserting the bracket, space and dash by
 * length and moving the caret past them.
 */
using UnityEngine;
using TMPro;


namespace TMPro
{
    [System.Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        // Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            // Check if input character is a numeric character
            if (ch >= '0' && ch <= '9')
            {
                // Append the character to the text
                text += ch;
                // Together with the append above, the digit always goes at the end whatever pos
                // was, and the caret moves on by one.
                pos += 1;
                return ch;
            }

            // Return null character if validation fails
            return (char)0;
        }
    }

    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        // Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");

            // Check if input character is a numeric character
            if (ch < '0' || ch > '9')
                return (char)0; // Invalid character, return null

            int length = text.Length;

            // Every case runs in turn, but only the one whose index equals the current length
            // changes text, and pos keeps the value that case sets. Text of 14 or more characters
            // matches no case at that index, so text is unchanged and pos ends at 14.
            for (int i = 0; i < length + 1; i++)
            {
                switch (i)
                {
                    // Empty text gets the opening bracket before the digit, e.g. "" becomes "(5".
                    case 0:
                        if (i == length)
                            text = "(" + ch;
                        pos = 2;
                        break;
                    case 1:
                        if (i == length)
                            text = text + ch;
                        pos = 2;
                        break;
                    case 2:
                        if (i == length)
                            text = text + ch;
                        pos = 3;
                        break;
                    // "(55" becomes "(555) " and the caret jumps to 6, past the closing bracket
                    // and the space.
                    case 3:
                        if (i == length)
                            text = text + ch + ") ";
                        pos = 6;
                        break;
                    // Cases 1, 4, 5 and 9 are reached when the text ends just short of a
                    // separator; here "(555" becomes "(555) 1".
                    case 4:
                        if (i == length)
                            text = text + ") " + ch;
                        pos = 7;
                        break;
                    case 5:
                        if (i == length)
                            text = text + " " + ch;
                        pos = 7;
                        break;
                    case 6:
                        if (i == length)
                            text = text + ch;
                        pos = 7;
                        break;
                    case 7:
                        if (i == length)
                            text = text + ch;
                        pos = 8;
                        break;
                    // "(555) 12" becomes "(555) 123-" with the caret at 10.
                    case 8:
                        if (i == length)
                            text = text + ch + "-";
                        pos = 10;
                        break;
                    case 9:
                        if (i == length)
                            text = text + "-" + ch;
                        pos = 11;
                        break;
                    case 10:
                        if (i == length)
                            text = text + ch;
                        pos = 11;
                        break;
                    case 11:
                        if (i == length)
                            text = text + ch;
                        pos = 12;
                        break;
                    case 12:
                        if (i == length)
                            text = text + ch;
                        pos = 13;
                        break;
                    // The fourteenth character completes "(555) 123-4567" with the caret at 14.
                    case 13:
                        if (i == length)
                            text = text + ch;
                        pos = 14;
                        break;
                }
            }

            return ch;
        }
    }
}
