/*
 * Turns a device number, sender and recipient list into a conversation identifier, and rewrites a
 * list of phone numbers into E.164 form where the phone-number library accepts them. Both methods
 * are static and keep no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELNEFEN.Global.Common;
using WELNEFEN.Global.Common.Enums;





namespace WELNEFEN.Global.Utility.RTComponent
{
    /// <summary>
    /// Component Utility class
    /// </summary>
    public sealed class ComponentUtility
    {
		/// <summary>
		/// BuildConversationID
		/// </summary>
		/// <param name="deviceMDN"></param>
		/// <param name="sender"></param>
		/// <param name="lstRecipients"></param>
		/// <returns></returns>
		public static string BuildConversationID(string deviceMDN, string sender, IList<string> lstRecipients)
		{
			// The recipient list is copied into a List with ToList before being handed on, so a
			// null list throws ArgumentNullException from LINQ here and never reaches the helper.
			return GlobalHelper.CreateConversationID(deviceMDN, sender, lstRecipients.ToList());
		}
        /// <summary>
        /// Normalize List of phone number
        /// </summary>
        /// <param name="phoneNumbers"></param>
        /// <returns></returns>
        public static IList<string> ParsePhoneNumbers(IList<string> phoneNumbers, string region)
        {
            // The output keeps input order with one entry per input, duplicates included. A null
            // input gives an empty list, never null.
            IList<string> parsedNumberList = new List<string>();

            try
            {
                if(phoneNumbers != null)
                {
                    foreach (var phoneNumber in phoneNumbers)
                    {
                        // Each number starts as the raw input and is replaced only when both the
                        // possible-number check and the validity check pass. An input that fails
                        // either check, or makes the library throw, is kept exactly as given.
                        var formattedPhoneNumber = phoneNumber;

                        try
                        {
                            if (Library.Utility.PhoneNumber.PhoneNumberUtil.Instance.IsPossibleNumber(formattedPhoneNumber, region))
                            {
                                var number = Library.Utility.PhoneNumber.PhoneNumberUtil.Instance.Parse(phoneNumber, region);
                                if (number.IsValidNumber)
                                {
                                    formattedPhoneNumber = number.Format(Library.Utility.
                                        PhoneNumber.PhoneNumberUtil.PhoneNumberFormat.E164).ToString();
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Number not valid--try other formatings
                        }

                        parsedNumberList.Add(formattedPhoneNumber);
                    }
                }
            }
            catch (Exception)
            {
            }

            return parsedNumberList;
        }
    }
}
