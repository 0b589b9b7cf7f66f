/*
 * Holds one row of the GroupProfile table, linking an OTT group id to a profile id with an admin
 * flag; no key is marked.
 */
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("GroupProfile")]
    public sealed class GroupProfileRecord : IGroupProfileClass
    {
        public string OTTGroupId { get; set; }
        public string OTTProfileId { get; set; }
        public bool IsAdmin { get; set; }

    }

}
