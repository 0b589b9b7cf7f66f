/*
 * Converts message text to and from Base64 and quoted-printable, and tests whether text holds
 * characters above the 7-bit ASCII range. The decoders turn input that cannot be decoded back into
 * the caller's unchanged string instead of throwing, so callers always get something to display.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace WELNEFEN.Global.Common.RTComponent
{
    public static class ContentEncodeAndDecoder
    {
        /// <summary>
        /// Encodes the text's UTF-8 bytes, so "Hi" becomes bytes 0x48 0x69 and then "SGk=".
        /// </summary>
        public static string EncodeMessageToBase64(string messageBody)
        {
            byte[] myByteArray = Encoding.UTF8.GetBytes(messageBody.ToCharArray(), 0, messageBody.Length);
            return Convert.ToBase64String(myByteArray);
        }

        /// <summary>
        /// A null input gives null, and input that is not valid Base64 is returned unchanged.
        /// </summary>
        public static string DecodeMessageFromBase64(string messageBody)
        {
            string decodeMessageBody = null;

            try
            {
                if (messageBody != null)
                {
                    byte[] myByteArray = Convert.FromBase64String(messageBody);
                    decodeMessageBody = Encoding.UTF8.GetString(myByteArray, 0, myByteArray.Length);
                }
            }
            catch (Exception)
            {
                decodeMessageBody = messageBody;
            }

            return decodeMessageBody;
        }

        /// <summary>
        /// Decodes as UTF-8 by passing an empty charset, and returns the input unchanged if
        /// decoding throws.
        /// </summary>
        public static string DecodeFromQuotedPrintable(string messageBody)
        {
            string decodeMessageBody = messageBody;

            try
            {
                decodeMessageBody = DecodeFromQuotedPrintable(messageBody, "");
            }
            catch (Exception)
            {
                decodeMessageBody = messageBody;
            }

            return decodeMessageBody;
        }

        /// <summary>
        /// Builds raw bytes and then decodes them with the charset, so "caf=C3=A9" gives bytes 63
        /// 61 66 C3 A9 and then "café".
        /// </summary>
        private static string DecodeFromQuotedPrintable(string input, string bodycharset)
        {
            int j = 0;
            List<byte> bytearr = new List<byte>();

            while (j < input.Length)
            {
                // A '=' at the very end, or one followed by LF, is a soft line break and yields no
                // byte.
                if (input[j] == '=' && (j + 1 == input.Length || input[j + 1] == '\n'))
                {
                    j = j + 2;
                }
                else if (input[j] == '=' && (input[j + 1] == '\r' && j + 2 < input.Length && input[j + 2] == '\n'))
                {
                    j = j + 3;
                }
                else if (input[j] == '=' && j + 2 < input.Length)
                {
                    byte b;

                    b = Convert.ToByte((Convert.ToInt32(input.Substring(j + 1, 2), 16)));
                    bytearr.Add(b);
                    j = j + 3;
                }
                else
                {
                    bytearr.Add((byte)input[j]);
                    j = j + 1;
                }
            }

            if (String.IsNullOrEmpty(bodycharset))
            {
                return Encoding.UTF8.GetString(bytearr.ToArray(), 0, bytearr.Count);
            }
            else if (String.Compare(bodycharset, "ISO-2022-JP", StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                return Encoding.GetEncoding("Shift_JIS").GetString(bytearr.ToArray(), 0, bytearr.Count);
            }
            else
            {
                return Encoding.GetEncoding(bodycharset).GetString(bytearr.ToArray(), 0, bytearr.Count);
            }

        }

        /// <summary>
        /// Stops at the first character above 127. An empty string gives false.
        /// </summary>
        public static bool IsUnicodeCharactersPresent(string messageBody)
        {
            bool isUnicodeCharactersPresent = false;

            for (int charIndex = 0; charIndex < messageBody.Length; charIndex++)
            {
                if (messageBody.ToCharArray()[charIndex] <= 127)
                {
                    isUnicodeCharactersPresent = false;
                }
                else
                {
                    isUnicodeCharactersPresent = true;
                    break;
                }
            }

            return isUnicodeCharactersPresent;

        }
    }
}
