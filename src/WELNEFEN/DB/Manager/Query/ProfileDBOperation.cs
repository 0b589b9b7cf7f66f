using DataBaseManagerUtilities;
using System;
using System.Linq;
using System.Text;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using static WELNEFEN.DB.SQLiteWrapper.SqliteQueryBuilder;
using static Logging.Log;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// ProfileDBOperation class is used to provide methods to write or update or remove CRUD operations
    /// related to only Profile
    /// </summary>
    public sealed class ProfileDBOperation
    {
        /// <summary>
        /// UpdateProfileByOTTProfileId method is used to update Profile by OTTProfileId
        /// </summary>
        /// <param name="profile">Profile object</param>
        /// <returns>true or false for success or failure transaction</returns>
        public static bool UpdateProfileByOTTProfileId(Profile profile)
        {
            // Each call builds its own SqliteDataAccess on the local database, so the update is
            // not part of any caller's transaction.
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // Every listed column is overwritten from the argument on each row with the same
            // OTTProfileId. The builder renders the statement to SQL text through ToString.
            var profileNewData = SqliteLinqQuery.ProfileTable.Update(io => new Profile
            {
                OTTProfileId = profile.OTTProfileId,
                Type = profile.Type,
                State = profile.State,
                OTTGroupId = profile.OTTGroupId,
                Attributes = profile.Attributes,
                Privileges = profile.Privileges,
                Features = profile.Features,
                ProfileMDN = profile.ProfileMDN,
                Encoding = profile.Encoding,
                Language = profile.Language,
                IMSI = profile.IMSI,
                FirstName = profile.FirstName,
                LastName = profile.LastName,
                Signature = profile.Signature,
                AvatarFilePath = profile.AvatarFilePath,
            }).Where(io => io.OTTProfileId == profile.OTTProfileId).ToString();
            return SqliteDataAccess.Execute(profileNewData) == DataBaseManagerConstants.SUCCESS_CODE;
        }

        /// <summary>
        /// UpdateProfileAvatarFilePathByOTTProfileId method is used to update AvatarFilePath by OTTProfileId
        /// </summary>
        /// <param name="OTTProfileId">OTTProfileId</param>
        /// <param name="avatarNewFilePath">avatarNewFilePath</param>
        /// <returns>true or false for success or failure transaction</returns>
        public static bool UpdateProfileAvatarFilePathByOTTProfileId(string OTTProfileId, string avatarNewFilePath)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // Only AvatarFilePath is set; all other columns keep their current values.
            var profileNewData = SqliteLinqQuery.ProfileTable.Update(io => new Profile
            {
                AvatarFilePath = avatarNewFilePath,
            }).Where(io => io.OTTProfileId == OTTProfileId).ToString();
            return SqliteDataAccess.Execute(profileNewData) == DataBaseManagerConstants.SUCCESS_CODE;
        }
    }
}
