/*
 * Reads GroupProfile rows on short-lived connections: one row for a profile/group pair, or every
 * row of a profile. Neither method catches exceptions, so database errors reach the caller.
 */
using System.Collections.Generic;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Log;

namespace WELNEFEN.DB.Manager.Query
{
    public sealed class GroupProfileQuery
    {
        internal static GroupProfileRecord GetGroupProfileByOTTProfileIdAndOTTGroupId(string oTTProfileId, string oTTGroupId)
        {
            using (EntityManager<GroupProfileRecord> manager = new EntityManager<GroupProfileRecord>(ConnectionBehavior.Default))
            {
                // Returns null when no row has both ids.
                return manager.FirstOrDefault("SELECT * FROM [GroupProfile] WHERE [OTTProfileId] = ? AND [OTTGroupId] = ?", oTTProfileId, oTTGroupId);
            }
        }

        internal static IList<GroupProfileRecord> GetGroupProfilesByProfileId(string oTTProfileId)
        {
            using (EntityManager<GroupProfileRecord> manager = new EntityManager<GroupProfileRecord>(ConnectionBehavior.Default))
            {
                // Lists the profile's rows across all of its groups.
                return manager.ExecuteCommand("SELECT * FROM [GroupProfile] WHERE [OTTProfileId] = ?", oTTProfileId);
            }
        }
    }
}
