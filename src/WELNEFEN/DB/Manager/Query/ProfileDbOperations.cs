/*
 * Writes to the Profile table: insert, UpdatedOn refresh, full-field update, avatar path update
 * and delete, all keyed by OTTProfileId. Internal overloads take an optional EntityManager and run
 * on it when given, so the statement joins the caller's connection; otherwise they open and
 * dispose their own. The public overloads always work on a fresh manager. Error handling differs:
 * most methods log and rethrow, InsertProfile keeps SQLite errors to itself, and the avatar update
 * does no logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Log;

namespace WELNEFEN.DB.Manager.Query
{
    public sealed class ProfileDbOperations
    {
        /// <summary>
        /// Returns true once Insert returns without throwing. A SQLiteException whose Message is
        /// exactly "Constraint" also yields true, so a row rejected by a table constraint counts as
        /// present. Any other SQLiteException is logged and yields false without rethrowing.
        /// </summary>
        internal static bool InsertProfile(ProfileRecord profile, EntityManager<ProfileRecord> exitingEntity)
        {
            bool isInserted = false;
            try
            {
                if (exitingEntity == null)
                {
                    using (EntityManager<ProfileRecord> em = new EntityManager<ProfileRecord>())
                    {
                        em.Insert(profile);
                        isInserted = true;
                        return isInserted;
                    }
                }

                //using the passed entity manager object to execute the query 
                exitingEntity.Insert(profile);
                isInserted = true;
            }
           
            catch (SQLiteException sqlEx)
            {
                if (sqlEx.Message == "Constraint")
                {
                    isInserted = true;
                }  
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + sqlEx.ToString(), LoggerType.ERROR);
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR);
                throw;
            }
            return isInserted;
        }
        /// <summary>
        /// Returns true only if at least one row with the id had UpdatedOn set. Binding order is
        /// UpdatedOn first, then OTTProfileId.
        /// </summary>
        internal static bool UpdateProfileByOTTProfileId(DateTimeOffset updatedOn, string oTTProfileId, EntityManager<ProfileRecord> exitingEntity)
        {
            bool isUpdated = false;
            string strSql = @"UPDATE [Profile] SET [UpdatedOn] = ? WHERE OTTProfileId=?;";
            try
            {
                if (exitingEntity == null)
                {
                    using (EntityManager<ProfileRecord> em = new EntityManager<ProfileRecord>())
                    {
                        if (em.ExecuteNonQuery(strSql, new object[] { updatedOn, oTTProfileId }) > 0)
                        {
                            isUpdated = true;
                        }
                        return isUpdated;
                    }
                }

                //using the passed entity manager object to execute the query
                if (exitingEntity.ExecuteNonQuery(strSql, new object[] { updatedOn, oTTProfileId }) > 0)
                {
                    isUpdated = true;
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR);
                isUpdated = false;
                throw;
            }
            return isUpdated;
        }
        /// <summary>
        /// Returns whatever MessageDbOperation.InsertOrUpdateProfile returns, using a manager that
        /// lives only for this call.
        /// </summary>
        public static bool UpdateProfileByOTTProfileId([In]ProfileRecord profile)
        {
            bool isUpdated = false;

            using (EntityManager<ProfileRecord> em = new EntityManager<ProfileRecord>())
            {
                isUpdated = MessageDbOperation.InsertOrUpdateProfile(em, profile); //if the profile doesn't exists that will be inserted.
            }
            return isUpdated;
        }
        public static bool UpdateProfileAvatarFilePathByOTTProfileId([In]string OTTProfileId, [In]string avatarNewFilePath)
        {
            return ProfileDbOperations.UpdateProfileAvatarFilePathByOTTProfileId(null, OTTProfileId, avatarNewFilePath);
        }
        /// <summary>
        /// Binds the new path first and the id second, and returns true only when a row changed.
        /// There is no try/catch here, so exceptions reach the caller without being logged.
        /// </summary>
        internal static bool UpdateProfileAvatarFilePathByOTTProfileId(EntityManager<ProfileRecord> exitingEntity, string OTTProfileId, string avatarNewFilePath)
        {
            bool isUpdated = false;
            string updateQuery = @"UPDATE Profile SET AvatarPath=? WHERE OTTProfileId=?";

            if (exitingEntity == null)
            {
                using (EntityManager<ProfileRecord> em = new EntityManager<ProfileRecord>())
                {
                    if (em.ExecuteNonQuery(updateQuery, new object[] { avatarNewFilePath, OTTProfileId }) > 0)
                    {
                        isUpdated = true;
                    }
                }
            }
            else
            {
                if(exitingEntity.ExecuteNonQuery(updateQuery, new object[] { avatarNewFilePath, OTTProfileId }) > 0)
                {
                    isUpdated = true;
                }
            }
            return isUpdated;
        }
        /// <summary>
        /// Overwrites ten columns of the matching row with the record's values, null ones included,
        /// and leaves OTTProfileId and AvatarPath untouched. Returns false for a null record, a
        /// null or empty id, or no matching row.
        /// </summary>
        internal static bool UpdateProfileByOTTProfileId(ProfileRecord profile, EntityManager<ProfileRecord> existingEntity)
        {
            if (profile == null)
            {
                return false;
            }

            // Each placeholder is appended together with its arg entry, so their order always
            // lines up. With an id there are eleven values: ten for SET and one for WHERE.
            StringBuilder sqlString = new StringBuilder();
            List<object> arg = new List<object>();
            bool isWhereranFlag = false;
            int noOfEffectedRows = 0;

            sqlString.Append("UPDATE [Profile]");
            sqlString.Append(" SET ");

            sqlString.Append(" [MDN]=? ");
            arg.Add(profile.MDN);

            sqlString.Append(", [Email]=? ");
            arg.Add(profile.Email);

            sqlString.Append(", [Name]=? ");
            arg.Add(profile.Name);

            sqlString.Append(", [Version]=? ");
            arg.Add(profile.Version);

            sqlString.Append(", [IsAvatarAvailable]=? ");
            arg.Add(profile.IsAvatarAvailable);

            sqlString.Append(", [AvatarURL]=? ");
            arg.Add(profile.AvatarURL);

            sqlString.Append(", [CreatedOn]=? ");
            arg.Add(profile.CreatedOn);

            sqlString.Append(", [UpdatedOn]=? ");
            arg.Add(profile.UpdatedOn);

            sqlString.Append(", [IsActive]=? ");
            arg.Add(profile.IsActive);

            sqlString.Append(", [IsProvision]=? ");
            arg.Add(profile.IsProvision);

            isWhereranFlag = true; 

            // A null or empty OTTProfileId leaves the statement without a WHERE clause.
            if (!String.IsNullOrEmpty(profile.OTTProfileId))
            {
                sqlString.Append(" WHERE OTTProfileId=? ");
                arg.Add(profile.OTTProfileId);
            }

            string updateQuery = sqlString.ToString();
            // Without WHERE the statement would rewrite every Profile row, so it is not run:
            // noOfEffectedRows stays 0 and false is returned. Values are bound as parameters, so
            // only the clause text can contain WHERE.
            if (!String.IsNullOrWhiteSpace(updateQuery) && updateQuery.Contains("WHERE") && isWhereranFlag)
            {
                try
                {
                    if (existingEntity != null)
                    {
                        noOfEffectedRows = existingEntity.ExecuteNonQuery(updateQuery, arg.ToArray());
                    }
                    else
                    {
                        using (EntityManager<ProfileRecord> db = new EntityManager<ProfileRecord>())
                        {
                            noOfEffectedRows = db.ExecuteNonQuery(updateQuery, arg.ToArray());
                        }
                    }

                }
                catch (Exception ex)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR);
                    throw;
                }
            }

            if (noOfEffectedRows > 0)
            {
                return true;
            }
            return false;
        }
   
        /// <summary>
        /// Returns true whenever the DELETE runs, even when no row had the id.
        /// </summary>
        internal static bool DeleteProfileByOTTProfileId(string oTTProfileId, EntityManager<ProfileRecord> exitingEntity)
        {
            bool isDeleted = false;
            string strSql = @"DELETE FROM [Profile] WHERE OTTProfileId=? ;";
            try
            {
                if (exitingEntity == null)
                {
                    using (EntityManager<ProfileRecord> em = new EntityManager<ProfileRecord>())
                    {
                        em.ExecuteNonQuery(strSql, new object[] { oTTProfileId });
                        isDeleted = true;
                        return isDeleted;
                    }
                }

                //using the passed entity manager object to execute the query
                exitingEntity.ExecuteNonQuery(strSql, new object[] { oTTProfileId });
                isDeleted = true;
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.ERROR);
                throw;
            }
            return isDeleted;
        }

    }
}
