/*
 * Writes GroupProfile rows: it inserts a record, sets IsAdmin for a profile/group pair, and
 * deletes that pair. Each method takes an optional EntityManager. When one is passed, the
 * statement runs on it, so the caller can group several writes on its connection. When it is null,
 * a manager with ConnectionBehavior.Default is opened and disposed around the single statement.
 * All three methods log an exception and rethrow it, so failures reach the caller instead of
 * becoming a false result.
 */
using System;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Log;

namespace WELNEFEN.DB.Manager.Query
{
    public sealed class GroupProfileOperation
    {
        /// <summary>
        /// Returns true whenever Insert completes without throwing. The count that Insert returns
        /// is not checked, so this method never returns false; failure shows up only as an
        /// exception.
        /// </summary>
        internal static bool InsertGroupProfile(GroupProfileRecord groupProfile, EntityManager<GroupProfileRecord> exitingEntity)
        {
            bool nRetStatus = false;

            try
            {
                if (exitingEntity == null)
                {
                    using (EntityManager<GroupProfileRecord> manager = new EntityManager<GroupProfileRecord>(ConnectionBehavior.Default))
                    {
                        manager.Insert(groupProfile);
                        nRetStatus = true;
                    }
                }
                else
                {
                    exitingEntity.Insert(groupProfile);
                    nRetStatus = true;
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true);
                throw;
            }
            return nRetStatus;
        }

        internal static bool UpdateGroupProfileByOTTProfileIdAndOTTGroupId(GroupProfileRecord groupProfile, EntityManager<GroupProfileRecord> exitingEntity)
        {
            bool bStatus = false;

            if (groupProfile == null)
            {
                return false;
            }

            // Placeholders are bound in order: IsAdmin, then OTTProfileId, then OTTGroupId,
            // matching the argument order in both calls below.
            string strSQL = "UPDATE [GroupProfile] SET [IsAdmin] = ? WHERE OTTProfileId=? AND OTTGroupId=?;";
            try
            {
                if (exitingEntity == null)
                {
                    using (EntityManager<GroupProfileRecord> manager = new EntityManager<GroupProfileRecord>(ConnectionBehavior.Default))
                    {
                        // True only if at least one row changed; a pair that has no row yields
                        // false, not an exception.
                        if (manager.ExecuteNonQuery(strSQL, groupProfile.IsAdmin, groupProfile.OTTProfileId, groupProfile.OTTGroupId) > 0)
                        {
                            bStatus = true;
                        }
                    }
                }
                else
                {
                    if (exitingEntity.ExecuteNonQuery(strSQL, groupProfile.IsAdmin, groupProfile.OTTProfileId, groupProfile.OTTGroupId) > 0)
                    {
                        bStatus = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true);
                bStatus = false;
                throw;
            }

            return bStatus;
        }

        /// <summary>
        /// Despite the name, both ids must match: with profile "p1" and group "g1" only the p1/g1
        /// row is removed, and p1's rows in other groups stay. Returns false when no row matched.
        /// </summary>
        internal static bool DeleteGroupProfileByOTTProfileId(string oTTProfileId, string oTTGroupId, EntityManager<GroupProfileRecord> exitingEntity)
        {
            bool nRetStatus = false;

            string strSQL = "DELETE FROM [GroupProfile] WHERE OTTProfileId=? AND OTTGroupId=? ;";
            try
            {
                if (exitingEntity == null)
                {
                    using (EntityManager<GroupProfileRecord> manager = new EntityManager<GroupProfileRecord>(ConnectionBehavior.Default))
                    {
                        if (manager.ExecuteNonQuery(strSQL, oTTProfileId, oTTGroupId) > 0)
                        {
                            nRetStatus = true;
                        }
                    }
                }
                else
                {
                    if (exitingEntity.ExecuteNonQuery(strSQL, oTTProfileId, oTTGroupId) > 0)
                    {
                        nRetStatus = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true);
                throw;
            }

            return nRetStatus;
        }
    }
}
