using System;
using System.Collections.Generic;
using System.Linq;
using WELNEFEN.Global.Common.Enums;

namespace WELNEFEN.Global.Common
{
    public static class GlobalHelper
    {
        /// <summary>
        /// The device family this app runs on (the host is a desktop).
        /// </summary>
        public static DeviceType GetDeviceType()
        {
            // Always Desktop; Mobile and iOS are never returned here.
            return DeviceType.Desktop;
        }

        /// <summary>
        /// Conversation id: every participant but the device's own number, sorted, each followed by ';'.
        /// </summary>
        public static string CreateConversationID(string deviceMDN, string sender, List<string> recipients)
        {
            // The device number is trimmed the same way as each participant, so the two compare
            // equal regardless of formatting.
            string device = TrimPhoneNumbers(new List<string> { deviceMDN }, TrimMDNType.NumberOnlyUS).FirstOrDefault();
            List<string> participants = new List<string>();

            // The sender comes first, then the recipients. A null recipient list counts as empty,
            // and blank entries are skipped.
            foreach (string participant in new List<string> { sender }.Concat(recipients ?? new List<string>()))
            {
                if (string.IsNullOrWhiteSpace(participant))
                    continue;

                string trimmed = TrimPhoneNumbers(new List<string> { participant }, TrimMDNType.NumberOnlyUS).FirstOrDefault();
                // Duplicates are checked after trimming: "+1 (555) 123-4567" and "5551234567" both
                // give "5551234567" and count once.
                if (trimmed != device && !participants.Contains(trimmed))
                {
                    participants.Add(trimmed);
                }
            }

            // The ordinal sort makes the id independent of participant order: {"5552", "5551"}
            // gives "5551;5552;". With no participants the result is "".
            participants.Sort(StringComparer.Ordinal);
            return string.Concat(participants.Select(participant => participant + ";"));
        }

        /// <summary>
        /// CountryCode: drops a leading US country code; NumberOnlyUS: the last ten digits;
        /// UnFormattedPhoneNumber: drops the formatting characters. Addresses that are not numbers stay.
        /// </summary>
        public static List<string> TrimPhoneNumbers(List<string> phoneNumbers, TrimMDNType trimType)
        {
            List<string> trimmedNumbers = new List<string>();

            foreach (string phoneNumber in phoneNumbers ?? new List<string>())
            {
                // Null and empty entries pass through unchanged, and email addresses (containing
                // @) are kept as they are.
                if (string.IsNullOrEmpty(phoneNumber) || phoneNumber.Contains("@"))
                {
                    trimmedNumbers.Add(phoneNumber);
                    continue;
                }

                string digits = new string(phoneNumber.Where(char.IsDigit).ToArray());
                switch (trimType)
                {
                    case TrimMDNType.CountryCode:
                        // "+1 555 123 4567" gives "5551234567". An 11-digit number that does not
                        // start with 1 keeps all its digits.
                        trimmedNumbers.Add(digits.Length == 11 && digits.StartsWith("1") ? digits.Substring(1) : digits);
                        break;
                    case TrimMDNType.NumberOnlyUS:
                        // Numbers of ten digits or fewer are kept whole.
                        trimmedNumbers.Add(digits.Length > 10 ? digits.Substring(digits.Length - 10) : digits);
                        break;
                    default:
                        // UnFormattedPhoneNumber keeps a leading +, e.g. " +44 20 7946" gives
                        // "+44207946".
                        trimmedNumbers.Add((phoneNumber.Trim().StartsWith("+") ? "+" : "") + digits);
                        break;
                }
            }

            return trimmedNumbers;
        }
    }
}
