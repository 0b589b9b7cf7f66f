namespace WELNEFEN.DB.Manager.Tables
{
    /// <summary>
    /// The row that VCardPropertyDBQuery selects (Select&lt;VCardProperty, VCardPropertyData&gt;).
    /// </summary>
    public sealed class VCardPropertyData
    {
        public int _id { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// The row that WELNEFENContactsDBQuery selects (the contact store ids).
    /// </summary>
    public sealed class WELNEFENContactData
    {
        /// <summary>
        /// Holds only the ContactStoreId column of a WELNEFENContact row.
        /// </summary>
        public string ContactStoreId { get; set; }
    }
}
