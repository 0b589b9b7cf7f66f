using WELNEFEN.DB.Manager.Query;

namespace WELNEFEN.DB.Manager.Tables
{
    public sealed partial class VCard
    {
        /// <summary>
        /// Saves this vCard (in the caller's open transaction, if any)
        /// </summary>
        public bool Save()
        {
            // Returns VCardDBOperation.SaveVcard's result unchanged. Nothing is added here.
            return VCardDBOperation.SaveVcard(this);
        }
    }
}
