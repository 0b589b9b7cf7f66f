/*
 * Adds group messaging invite rows and changes the action type of the invites for one MDN. Each
 * method opens and disposes its own connection with ConnectionBehavior.Default. Errors are logged
 * and then rethrown, so a false return never means a database failure: it means the input was
 * refused or no row matched.
 */
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using System;
using WELNEFEN.Global.Common.Enums;
using System.Runtime.InteropServices;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>  
    /// Purpose: To insert,Update,Delete GroupMessaging Invite
    /// </summary>
    public sealed class GroupMessagingInviteDbOperations
    {

        /// <summary>
        /// Inserts the groupMessagingInvite.
        /// </summary>
        /// <param name="groupMessagingInvite">The group messaging invite.</param>
        /// <returns></returns> 
        public static bool InsertGroupMessagingInvite([In] GroupMessagingInviteRecord groupMessagingInvite)
        {
            bool result = false;
            // A null invite, or one with an empty MDN, is refused without opening a connection,
            // since invites are later found and updated by MDN.
            if (groupMessagingInvite == null)
            {
                return result;
            }
            if (string.IsNullOrEmpty(groupMessagingInvite.MDN))
            {
                return result;
            }

            try
            {
                using (EntityManager<GroupMessagingInviteRecord> entity = new EntityManager<GroupMessagingInviteRecord>(ConnectionBehavior.Default))
                {
                    // True once the insert returns. Any exception skips the assignment and leaves
                    // through the rethrow in the catch.
                    entity.Insert(groupMessagingInvite);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.ERROR, true);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Updates the group messaging invite by mdn.
        /// </summary>
        /// <param name="groupMessagingInviteActionType">The group messaging invite action type.</param>
        /// <param name="mdn">The mdn.</param>
        /// <returns></returns>
        public static bool UpdateGroupMessagingInviteByMDN([In] GroupMessagingInviteActionType groupMessagingInviteActionType, [In] String mdn)
        {
            bool result = false;
            string query = "UPDATE [GroupMessagingInvite] SET [ActionType] = ? WHERE MDN=?;";
            try
            {
                using (EntityManager<DeviceRecord> entity = new EntityManager<DeviceRecord>(ConnectionBehavior.Default))
                {
                    // Every invite row with this MDN gets the same action type. The result is true
                    // only when at least one row changed, so an unknown MDN gives false.
                    if (entity.ExecuteNonQuery(query, groupMessagingInviteActionType, mdn) > 0)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.ERROR, true);
                result = false;
                throw;
            }
            return result;
        }

    }
}
