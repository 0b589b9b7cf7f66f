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
    /// VCardDBQuery file is used to provide methods to write READ/GET queries based on CRUD operations
    /// related to only VCard
    /// </summary>
    public sealed class VCardDBQuery
    {
        /// <summary>
        /// GetVCardForId method is used to get VCard by Id
        /// </summary>
        /// <param name="Id">Id is VCard Id</param>
        /// <returns>VCard object</returns>
        public static VCard GetVCardForId(int Id)
        {
            // Any exception from opening or querying is caught and turned into null, so callers
            // cannot tell a failure from a missing Id.
            try
            {
                SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
                string VCardQuery = SqliteLinqQuery.VCardTable.Where(i => i.Id == Id).ToString();
                IList<VCard> VCardList = SqliteDataAccess.Query<VCard>(VCardQuery);
                // Only the first matching row is returned.
                if (VCardList != null && VCardList.Count() > 0)
                {
                    return VCardList[0];
                }
            }
            catch (Exception exp)
            {
            }
            return null;
        }

        /// <summary>
        /// GetVCardForAttachmentId method is used to get a VCard object for AttachmentId
        /// </summary>
        /// <param name="attachmentId"></param>
        /// <returns>VCard obect</returns>
        public static VCard GetVCardForAttachmentId(int attachmentId)
        {
            try
            {
                SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
                // Several VCards may match one attachment. Only the first is returned, and an
                // exception gives null, the same as no match.
                string VCardQuery = SqliteLinqQuery.VCardTable.Where(i => i.AttachmentId == attachmentId).ToString();
                IList<VCard> VCardList = SqliteDataAccess.Query<VCard>(VCardQuery);
                if (VCardList != null && VCardList.Count() > 0)
                {
                    return VCardList[0];
                }
            }
            catch (Exception exp)
            {
            }
            return null;
        }

        /// <summary>
        /// IsVCardExist method is used to check whether vcard for Attachid is exist or not
        /// </summary>
        /// <param name="attachmentId"></param>
        /// <returns>bool (true or false)</returns>
        public static bool IsVCardExist(int attachmentId)
        {
            // Runs the same query as GetVCardForAttachmentId. A query failure returns false, as if
            // no VCard existed.
            try
            {
                SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
                string VCardQuery = SqliteLinqQuery.VCardTable.Where(i => i.AttachmentId == attachmentId).ToString();
                IList<VCard> VCardList = SqliteDataAccess.Query<VCard>(VCardQuery);
                if (VCardList != null && VCardList.Count() > 0)
                {
                    return true;
                }
            }
            catch (Exception exp)
            {
            }
            return false;
        }
    }
}
