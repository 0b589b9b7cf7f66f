// A user is a row of the Profile table (its Id, FirstName, LastName and avatar), or a number without one (see GetUserIdByMdn).
global using User = WELNEFEN.DB.Manager.Tables.Profile;
using System;
using System.Collections.Generic;
using System.Linq;
using WELNEFEN.DB.Manager.Query;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;
using WELNEFEN.Global.Utility.RTComponent;

namespace WELNEFEN.DB.Manager
{
    /// <summary>
    /// Reads the users (profiles) and attachments that the notifications show.
    /// </summary>
    public static class DatabaseHandler
    {
        /// <summary>
        /// A negative id is a number with no profile: -42 reads message 42 and reports its Sender
        /// as both MDN and FirstName. Zero or a positive id reads the Profile row. A miss or any
        /// exception gives null, and exceptions are logged.
        /// </summary>
        public static User GetUserById(int userId)
        {
            try
            {
                using (EntityManager<ProfileRecord> manager = new EntityManager<ProfileRecord>(ConnectionBehavior.NonExclusive))
                {
                    return userId < 0
                        ? manager.FirstOrDefault("SELECT [Sender] AS [MDN], [Sender] AS [FirstName] FROM [Message] WHERE [Id] = ?", -userId)
                        : manager.FirstOrDefault("SELECT * FROM [Profile] WHERE [Id] = ?", userId);
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true);
            }
            return null;
        }

        /// <summary>
        /// The Id of the user with the number: its named profile's (the numbers compared as ComponentUtility parses them),
        /// else minus the Id of the number's first message, a user whom GetUserById names by the number.
        /// </summary>
        public static int GetUserIdByMdn(string mdn)
        {
            try
            {
                string parsedMdn = ComponentUtility.ParsePhoneNumbers(new List<string> { mdn }, "US").FirstOrDefault();
                // A profile with an empty FirstName is skipped, so its number falls through to the
                // message lookup. Every profile's MDN is parsed on each call.
                ProfileRecord profile = ProfileDbQueries.GetAllProfiles().FirstOrDefault(p => !string.IsNullOrEmpty(p.FirstName) && ComponentUtility.ParsePhoneNumbers(new List<string> { p.MDN }, "US").FirstOrDefault() == parsedMdn);
                if (profile != null)
                {
                    return profile.Id;
                }
                using (EntityManager<MessageRecord> manager = new EntityManager<MessageRecord>(ConnectionBehavior.NonExclusive))
                {
                    // The raw mdn, not parsedMdn, must equal Sender exactly. If the earliest
                    // message from that sender has Id 42, this returns -42, which GetUserById
                    // turns back into that sender.
                    return -manager.ExecuteScalar<int>("SELECT MIN([Id]) FROM [Message] WHERE [Sender] = ?", mdn);
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR, true);
            }
            // The result is 0 only when an exception occurs, and GetUserById(0) then looks up
            // Profile row 0.
            return 0;
        }

        public static AttachmentRecord GetAttachmentById(int attachmentId)
        {
            return AttachmentQuery.GetAttachmentByAttachmentId(attachmentId);
        }
    }
}
