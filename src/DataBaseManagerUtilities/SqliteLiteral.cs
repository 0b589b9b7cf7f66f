using System;
using System.Globalization;
using WELNEFEN.DB.SQLiteWrapper;

namespace DataBaseManagerUtilities
{
    /// <summary>
    /// A value as an SQLite literal, in the form the store keeps it (as sqlite-net binds it on
    /// ConnectionManager's connections: DateTime as text, DateTimeOffset and TimeSpan as ticks).
    /// </summary>
    public static class SqliteLiteral
    {
        /// <summary>
        /// Taken from a connection string on the same database file with ticks storage off.
        /// DateTime literals then use the same text format those connections write.
        /// </summary>
        private static readonly string DateTimeFormat = new SQLite.SQLiteConnectionString(ConnectionManager.DBFileName, false).DateTimeStringFormat;

        public static string ToSql(object value)
        {
            if (value == null)
            {
                return "NULL";
            }
            if (value is string text)
            {
                return Quote(text);
            }
            if (value is bool flag)
            {
                return flag ? "1" : "0";
            }
            if (value is Enum)
            {
                // Enums marked StoreAsText become their quoted name. Others become their integer,
                // e.g. value 3 gives 3.
                if (value.GetType().IsDefined(typeof(SQLite.StoreAsTextAttribute), false))
                {
                    return Quote(value.ToString());
                }
                return Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            }
            if (value is DateTime dateTime)
            {
                return Quote(dateTime.ToString(DateTimeFormat, CultureInfo.InvariantCulture));
            }
            if (value is DateTimeOffset dateTimeOffset)
            {
                // UtcTicks, so one instant written with different offsets gives the same literal.
                return dateTimeOffset.UtcTicks.ToString(CultureInfo.InvariantCulture);
            }
            if (value is TimeSpan timeSpan)
            {
                return timeSpan.Ticks.ToString(CultureInfo.InvariantCulture);
            }
            if (value is byte[] bytes)
            {
                // Blob literal in uppercase hex: bytes 0x0A, 0xFF give X'0AFF'.
                return "X'" + Convert.ToHexString(bytes) + "'";
            }
            if (value is float single)
            {
                // "R" round-trips the value. The invariant culture keeps '.' as the decimal point.
                return single.ToString("R", CultureInfo.InvariantCulture);
            }
            if (value is double number)
            {
                return number.ToString("R", CultureInfo.InvariantCulture);
            }
            // A char is excluded so it is quoted as text rather than written as its code number.
            if (value is decimal || value.GetType().IsPrimitive && !(value is char))
            {
                return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            }
            return Quote(value.ToString());
        }

        private static string Quote(string text)
        {
            // Single quotes are doubled: it's becomes 'it''s'.
            return "'" + text.Replace("'", "''") + "'";
        }
    }
}
