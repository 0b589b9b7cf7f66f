/*
 * Converts DateTimeOffset values to and from RFC 1123 text in UTC, and reports whether the current
 * device is mobile.
 */
using WELNEFEN.Global.Common;
using WELNEFEN.Global.Common.Enums;

namespace WELNEFENUtilities
{
    public static class WELNEFENUtility
    {
        public static string ConvertFromDateTimeOffsetToString(System.DateTimeOffset dt)
        {
            return dt.ToUniversalTime().ToString("R");
        }
        public static System.DateTimeOffset ConvertFromStringToDateTimeOffset(string strDateTime)
        {
            // Keeps only the text before the first opening parenthesis, such as a trailing
            // bracketed zone name, so Parse sees just the date.
            strDateTime = strDateTime.Split('(')[0].Trim();
            return System.DateTimeOffset.Parse(strDateTime);
        }
        public static bool isPhone()
        {
            if (GlobalHelper.GetDeviceType() == DeviceType.Mobile)
                return true;
            else
                return false;
        }
    }
}
