/*
 * Fetches all group messaging invite rows for one MDN with a parameterised SELECT, opening and
 * disposing its own connection on each call.
 */
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>  
    /// Purpose: To get GroupMessagingInvite.    
    /// </summary>
    public sealed class GroupMessagingInviteDbQuery
    {
        #region Public Methods

        /// <summary>
        /// Gets the GroupMessagingInvite by mdn.
        /// </summary>
        /// <param name="mdn">mdn</param>
        /// <returns></returns>
        public static IList<GroupMessagingInviteRecord> GetGroupMessagingInviteByMDN([In] String mdn)
        {
            IList<GroupMessagingInviteRecord> groupMessagingInviteItems = null;
            try
            {
                using (EntityManager<DeviceRecord> entity = new EntityManager<DeviceRecord>(ConnectionBehavior.Default))
                {
                    string query = "SELECT * FROM GroupMessagingInvite WHERE MDN = ?";

                    // ExecuteCommand maps each returned row to a GroupMessagingInviteRecord. The
                    // MDN value is bound to the ? placeholder rather than joined into the query
                    // text.
                    groupMessagingInviteItems = entity.ExecuteCommand<GroupMessagingInviteRecord>(query, mdn);
                }
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown, so a failed query reaches the caller as an
                // exception instead of a null list.
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), Global.Log.LoggerType.ERROR, true);
                throw;
            }
            return groupMessagingInviteItems;
        }
        #endregion
    }
}
