using DataBaseManagerUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using static WELNEFEN.DB.SQLiteWrapper.SqliteQueryBuilder;
using static Logging.Log;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// ProfileDBQuery file is used to provide methods to write READ/GET queries based on CRUD operations
    /// related to only Profile
    /// </summary>
    public sealed class ProfileDBQuery
    {
        /// <summary>
        /// GetAllProfilesByOTTGroupId method is used to fetch all profiles from database based on OTTGroupId
        /// </summary>
        /// <param name="oTTGroupId"></param>
        /// <returns>IList of Profile object</returns>
        public static IList<Profile> GetAllProfilesByOTTGroupId(String oTTGroupId)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // The builder renders the filter to SQL text, and a new SqliteDataAccess runs it on
            // each call.
            String FetchAllMessagesQuery = SqliteLinqQuery.ProfileTable.Where(i => i.OTTGroupId == oTTGroupId).ToString();
            return SqliteDataAccess.Query<Profile>(FetchAllMessagesQuery);
        }

        /// <summary>
        /// GetAllProfiles method is used to fetch all profiles from database
        /// </summary>
        /// <returns>List of Profile object</returns>
        public static IList<Profile> GetAllProfiles()
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            String FetchAllMessagesQuery = SqliteLinqQuery.ProfileTable.ToString();
            // Reads the whole table, with no filter or limit.
            return SqliteDataAccess.Query<Profile>(FetchAllMessagesQuery);
        }

        /// <summary>
        /// GetProfileByMdnOrEmail method is used to get a Profile by MdnOrEmail
        /// </summary>
        /// <param name="mdnOrEmail">mdnOrEmail is mobile number or Email id</param>
        /// <returns>Profile object</returns>
        public static Profile GetProfileByMdnOrEmail(String mdnOrEmail)
        {
            Profile profile = null;
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // Matches the input against either MDN or Email. When several rows match, the first
            // one returned wins, and the query sets no order.
            String SQLiteQuery = SqliteLinqQuery.ProfileTable.Where(i => i.ProfileMDN == mdnOrEmail || i.Email == mdnOrEmail).ToString();
            IList<Profile> Profiles = SqliteDataAccess.Query<Profile>(SQLiteQuery);
            // Null is returned when the query yields null or no rows.
            if (Profiles != null && Profiles.Count() > 0)
            {
                profile = Profiles[0];
            }
            return profile;
        }

        /// <summary>
        /// GetProfileBySearchString method is used to get a Profile by search string
        /// </summary>
        /// <param name="searchString">searchString is search string input from user</param>
        /// <returns>Profile object</returns>
        public static IList<Profile> GetProfileBySearchString(String searchString)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // Prefix match on ProfileMDN only; Email is not searched here.
            String SQLiteQuery = SqliteLinqQuery.ProfileTable.Where(e => e.ProfileMDN.StartsWith(searchString)).ToString();
            return SqliteDataAccess.Query<Profile>(SQLiteQuery);
        }

        /// <summary>
        /// GetProfileByOTTProfileId is use to fetch profile details based on OTTProfileId
        /// </summary>
        /// <param name="oTTProfileId"></param>
        /// <returns>Profile Object</returns>
        public static Profile GetProfileByOTTProfileId(String oTTProfileId)
        {
            Profile profile = null;
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            string Profilequery = SqliteLinqQuery.ProfileTable.Where(e => e.OTTProfileId == oTTProfileId).ToString();
            IList<Profile> Profiles = SqliteDataAccess.Query<Profile>(Profilequery);

            // Returns the first match, or null when there is none.
            if (Profiles != null && Profiles.Count() > 0)
            {
                profile = Profiles[0];
            }
            return profile;
        }
    }
}
