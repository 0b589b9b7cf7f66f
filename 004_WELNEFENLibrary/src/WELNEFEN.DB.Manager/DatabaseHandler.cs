// A user is a row of the Profile table (its Id, FirstName, LastName and avatar).
global using User = WELNEFEN.DB.Manager.Tables.Profile;
using System;
using WELNEFEN.DB.Manager.Query;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;

namespace WELNEFEN.DB.Manager
{
    /// <summary>
    /// Reads the users (profiles) and attachments that the notifications show.
    /// </summary>
    public static class DatabaseHandler
    {
        public static User GetUserById(int userId)
        {
            try
            {
                using (EntityManager<ProfileRecord> manager = new EntityManager<ProfileRecord>(ConnectionBehavior.NonExclusive))
                {
                    return manager.FirstOrDefault("SELECT * FROM [Profile] WHERE [Id] = ?", userId);
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true);
            }
            return null;
        }

        public static AttachmentRecord GetAttachmentById(int attachmentId)
        {
            return AttachmentQuery.GetAttachmentByAttachmentId(attachmentId);
        }
    }
}
