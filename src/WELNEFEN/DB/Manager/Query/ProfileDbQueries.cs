/*
 * Reads Profile rows through parameterized SQL: by group membership, all rows, by MDN or email, by
 * substring search and by OTTProfileId. Each method opens its own EntityManager in a using block
 * and takes the result out before the manager is disposed. Every method logs and then rethrows any
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;

namespace WELNEFEN.DB.Manager.Query
{
    public sealed class ProfileDbQueries
    {
        /// <summary>
        /// Selects profiles whose OTTProfileId appears in GroupProfile for the group. Because IN
        /// only tests membership, a profile listed twice for the group still comes back once. An
        /// unknown group gives an empty list.
        /// </summary>
        public static IList<ProfileRecord> GetAllProfilesByOTTGroupId([In]string oTTGroupId)
        {
            IList<ProfileRecord> listProfile = null;

            string query = @"SELECT * 
                                   FROM PROFILE 
                                   WHERE OTTProfileId IN (SELECT DISTINCT OTTProfileId 
                                                          FROM GroupProfile 
                                                          WHERE OTTGroupId = ?)";
            try
            {
                using (EntityManager<ProfileRecord> profileEm = new EntityManager<ProfileRecord>())
                {
                    listProfile = profileEm.ExecuteCommand<ProfileRecord>(query, new object[] { oTTGroupId }).ToList();
                }
            }
            catch (Exception ex)
            {
                SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(),WELNEFEN.Global.Log.LoggerType.ERROR);
                throw;
            }
            return listProfile;
        }
        public static IList<ProfileRecord> GetAllProfiles()
        {
            IList<ProfileRecord> listProfile = null;

            try
            {
                using (EntityManager<ProfileRecord> entitymanager = new EntityManager<ProfileRecord>())
                {
                    listProfile = entitymanager.GetAll().ToList<ProfileRecord>();
                }
            }
            catch (Exception ex)
            {
                SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.ERROR);
                throw;
            }
            return listProfile;
        }
        /// <summary>
        /// The same value is bound to both placeholders, so one input can match either column. When
        /// several rows match, only the first one returned is kept; null means no match.
        /// </summary>
        public static ProfileRecord GetProfileByMdnOrEmail([In]string mdnOrEmail)
        {
            ProfileRecord profile = null;

            string query = @"SELECT * 
                                   FROM PROFILE 
                                   WHERE MDN = ? OR Email = ?";
            try
            {
                using (EntityManager<ProfileRecord> profileEm = new EntityManager<ProfileRecord>())
                {
                    profile = profileEm.ExecuteCommand<ProfileRecord>(query, new object[] { mdnOrEmail, mdnOrEmail }).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.ERROR);
                throw;
            }
            return profile;
        }
        /// <summary>
        /// Matches Name or MDN containing the input anywhere: "55" becomes "%55%" and matches
        /// "0155". Any % or _ in the input acts as a LIKE wildcard. A null input becomes "%%",
        /// which matches every row with a non-null Name or MDN.
        /// </summary>
        public static IList<ProfileRecord> GetProfileBySearchString([In]string searchString)
        {
            List<ProfileRecord> retVal = null;
            
            string query = @"SELECT *
                                    FROM
                                        Profile AS profile
                                    WHERE 
	                                    (profile.[Name] LIKE ? OR profile.[MDN] LIKE ? )";
            try
            {
                using (EntityManager<ProfileRecord> pEM = new EntityManager<ProfileRecord>())
                {
                    retVal = pEM.ExecuteCommand<ProfileRecord>(query, new object[] { "%" + searchString + "%", "%" + searchString + "%" });
                }
            }
            catch (Exception ex)
            {
                SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.ERROR);
                throw;
            }
            return retVal;
        }

        /// <summary>
        /// Returns null when no row has the id.
        /// </summary>
        public static ProfileRecord GetProfileByOTTProfileId([In]string oTTProfileId)
        {
            ProfileRecord profile = null;

            string query = @"SELECT * 
                                   FROM PROFILE 
                                   WHERE OTTProfileId = ?";
            try
            {
                using (EntityManager<ProfileRecord> profileEm = new EntityManager<ProfileRecord>())
                {
                    profile = profileEm.ExecuteCommand<ProfileRecord>(query, new object[] { oTTProfileId }).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                SQLiteWrapper.DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), WELNEFEN.Global.Log.LoggerType.ERROR);
                throw;
            }
            return profile;
        }
    }
}
