/*
 * Writes VCard rows through EntityManager, and each call opens its own stand-alone manager inside
 * a using block, so the connection is disposed when the call ends. SaveVcard routes a record by
 * its Id: zero goes to InsertVcard and any other value goes to UpdateVcard. Every method returns
 * its result as a bool. Any exception is logged through DBLogger and not rethrown, so callers get
 * false both for rejected input and for database errors.
 */
#region NameSpaces
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.DB.Manager.Tables;
#endregion

namespace WELNEFEN.DB.Manager.Query
{
    public sealed class VCardDbOperations
    {
        #region Insert and Delete Operation
        /// <summary>
        /// Save VCard
        /// </summary>
        /// <param name="vCard"></param>
        /// <returns></returns>
        public static bool SaveVcard(VCardRecord vCard)
        {
            // A null record is rejected here, before its Id is read.
            if (vCard == null)
                return false;
            
            // Only an Id of exactly 0 selects insert. A negative Id falls through to UpdateVcard,
            // which rejects any Id <= 0 and returns false.
            if (vCard.Id == 0)
                return InsertVcard(vCard);
            else
                return UpdateVcard(vCard);
        }

        /// <summary>
        /// Update vCard
        /// </summary>
        /// <param name="vCard"></param>
        /// <returns></returns>
        public static bool UpdateVcard(VCardRecord vCard)
        {
            bool nRetValue = false;
            // Besides a positive Id, a positive AttachmentId is required, although the statement
            // built below does not write AttachmentId.
            if ((vCard == null) || (vCard.Id <= 0) || (vCard.AttachmentId <= 0))
                return nRetValue;

            // Values are added to paramList in the same order as their ? placeholders are
            // appended, because positional parameters bind by position. Reordering one side
            // without the other would put values in the wrong columns.
            List<object> paramList = new List<object>();

            StringBuilder sqlQuery = new StringBuilder();

            sqlQuery.Append("UPDATE [VCard]");
            sqlQuery.Append(" SET ");

            sqlQuery.Append(" [ContactName]=? "); paramList.Add(vCard.ContactName);
            sqlQuery.Append(","); 
            sqlQuery.Append(" [VCardType]=? "); paramList.Add(vCard.VCardType);

            // The finished statement reads "UPDATE [VCard] SET [ContactName]=? , [VCardType]=?
            // WHERE Id=?", with ContactName, VCardType and Id bound in that order.
            sqlQuery.Append(" WHERE Id=? "); paramList.Add(vCard.Id);

            var vCardUpdateString = sqlQuery.ToString();
            // totalCount stays -1 if the statement is never executed or if execution throws, and
            // either case leaves the result false.
            int totalCount = -1;
            if (!string.IsNullOrWhiteSpace(vCardUpdateString) && !string.IsNullOrEmpty(vCardUpdateString))
            {
                try
                {
                    using (EntityManager<VCardRecord> entityManager = new EntityManager<VCardRecord>(ConnectionBehavior.StandAlone))
                    {
                        totalCount = entityManager.ExecuteNonQuery(vCardUpdateString, paramList.ToArray());
                    }

                    // A count of zero means no row has this Id, so the update reports false.
                    if (totalCount > 0)
                    {
                        nRetValue = true;
                    }
                }
                catch (Exception ex)
                {
                    DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
                }
            }
            return nRetValue;
        }

        /// <summary>
        /// Insert a new vCard
        /// </summary>
        /// <param name="vCard"></param>
        /// <returns></returns>
        public static bool InsertVcard(VCardRecord vCard)
        {
            bool nRet = false;
            // Insert requires a positive AttachmentId. The record's Id is not checked on this
            // path.
            if ((vCard == null) || (vCard.AttachmentId <= 0))
                return nRet;

            try
            {
                // A null or whitespace-only name is stored as an empty string, and this change is
                // made on the caller's own object.
                if (string.IsNullOrWhiteSpace(vCard.ContactName))
                {
                    vCard.ContactName = "";
                }
                using (EntityManager<VCardRecord> entityManager = new EntityManager<VCardRecord>(ConnectionBehavior.StandAlone))
                {
                    // Success requires Insert to report exactly one affected row.
                    if (entityManager.Insert(vCard) == 1)
                    {
                        nRet = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
            }

            return nRet;
        }

        /// <summary>
        /// Delete Vcard
        /// </summary>
        /// <param name="vCard"></param>
        /// <returns></returns>
        public static bool DeleteVcard(VCardRecord vCard)
        {
            bool nRet = false;
            if (vCard == null)
                return nRet;
            try
            {
                using (EntityManager<VCardRecord> entityManager = new EntityManager<VCardRecord>(ConnectionBehavior.StandAlone))
                {
                    // EntityManager.Delete decides from the record which row to remove, and
                    // success requires exactly one row to be removed.
                    if (entityManager.Delete(vCard) == 1)
                    {
                        nRet = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString());
            }
            return nRet;
        }
        #endregion
    }
}
