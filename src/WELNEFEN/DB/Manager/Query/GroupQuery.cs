/*
 * Read-only lookups over the Group and Message tables, each on its own manager opened with
 * ConnectionBehavior.Default and disposed before returning. GetAllGroups logs and rethrows errors.
 * The other three log them and return null, so a null result can mean either no data or a failed
 * query. GetGroupByOTTGroupId can also attach the group's profiles through ProfileDbQueries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Log;

namespace WELNEFEN.DB.Manager.Query
{
    public sealed class GroupQuery
    {
        public static IList<GroupRecord> GetAllGroups()
        {
            IList<GroupRecord> result = null;
            try
            {
                using (EntityManager<GroupRecord> manager = new EntityManager<GroupRecord>(ConnectionBehavior.Default))
                {
                    // ToList builds the list of rows before the manager is disposed.
                    result = manager.GetAll().ToList();
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true);
                throw;
            }

            return result;
        }

        public static MessageRecord? GetLatestMessageFromGroupTabelByOTTGroupId(string ottGroupId)
        {
            MessageRecord? message = null;
            try
            {
                using (var manager = new EntityManager<MessageRecord>(ConnectionBehavior.Default))
                {
                    // Filters the group's messages on OTTMessageId and sorts them newest CreatedOn
                    // first; LIMIT 1 leaves at most one row.
                    string query = "SELECT * FROM Message WHERE OTTGroupId=? AND (OTTMessageId != NULL OR OTTMessageId !='') " +
                                    "ORDER BY Message.CreatedOn DESC LIMIT 1";

                    var list = manager.ExecuteCommand<MessageRecord>(query, ottGroupId);

                    // An empty or null list gives null.
                    message = list?.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true);
            }

            return message;
        }

        public static IList<GroupRecord> GetGroupByName(string GroupName)
        {
            IList<GroupRecord> groupList = null;
            try
            {
                using (EntityManager<MessageRecord> manager = new EntityManager<MessageRecord>(ConnectionBehavior.Default))
                {
                    string query = "SELECT * FROM [GROUP]  WHERE Name LIKE ?";
                    // The name is wrapped in % so LIKE matches it anywhere in Name: "ab" finds
                    // "Cabin" and "Lab". In SQLite, LIKE ignores ASCII case by default.
                    groupList = manager.ExecuteCommand<GroupRecord>(query, "%" + GroupName + "%").ToList();
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true);
            }

            return groupList;
        }

        /// <summary>
        /// The group of an OTT group id, with its profiles when withProfiles is set
        /// </summary>
        public static GroupRecord GetGroupByOTTGroupId(string oTTGroupId, bool withProfiles)
        {
            GroupRecord group = null;
            try
            {
                using (EntityManager<GroupRecord> manager = new EntityManager<GroupRecord>(ConnectionBehavior.Default))
                {
                    group = manager.FirstOrDefault("SELECT * FROM [Group] WHERE [OTTGroupId] = ?", oTTGroupId);
                }
                // Profiles are fetched only after the group manager is disposed, through a
                // separate call, and only when a group was found. With withProfiles false,
                // IgnoreProp_Profiles is left as loaded.
                if (group != null && withProfiles)
                {
                    group.IgnoreProp_Profiles = ProfileDbQueries.GetAllProfilesByOTTGroupId(oTTGroupId);
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true);
            }

            return group;
        }
    }
}
