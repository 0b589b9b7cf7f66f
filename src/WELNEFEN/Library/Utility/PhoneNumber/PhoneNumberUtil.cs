namespace WELNEFEN.Library.Utility.PhoneNumber
{
    /// <summary>
    /// Phone number parsing and formatting; the work is done by the package libphonenumber-csharp.
    /// </summary>
    public sealed class PhoneNumberUtil
    {
        /// <summary>
        /// Each member carries the library's own value, so Format can cast it straight across; a
        /// new member must keep that match.
        /// </summary>
        public enum PhoneNumberFormat
        {
            E164 = PhoneNumbers.PhoneNumberFormat.E164
        }

        /// <summary>
        /// Holds no state of its own: every call goes to the library's shared instance.
        /// </summary>
        public static PhoneNumberUtil Instance { get; } = new PhoneNumberUtil();

        public bool IsPossibleNumber(string number, string regionCode)
        {
            return PhoneNumbers.PhoneNumberUtil.GetInstance().IsPossibleNumber(number, regionCode);
        }

        /// <summary>
        /// The library throws NumberParseException when the text cannot be read as a number.
        /// </summary>
        public PhoneNumber Parse(string number, string regionCode)
        {
            return new PhoneNumber(PhoneNumbers.PhoneNumberUtil.GetInstance().Parse(number, regionCode));
        }
    }

    public sealed class PhoneNumber
    {
        private readonly PhoneNumbers.PhoneNumber _number;

        internal PhoneNumber(PhoneNumbers.PhoneNumber number)
        {
            _number = number;
        }

        public bool IsValidNumber
        {
            get { return PhoneNumbers.PhoneNumberUtil.GetInstance().IsValidNumber(_number); }
        }

        public string Format(PhoneNumberUtil.PhoneNumberFormat format)
        {
            return PhoneNumbers.PhoneNumberUtil.GetInstance().Format(_number, (PhoneNumbers.PhoneNumberFormat)format);
        }
    }
}
