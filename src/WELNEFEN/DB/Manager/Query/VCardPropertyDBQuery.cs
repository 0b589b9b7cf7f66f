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
    /// VCardPropertyDBQuery file is used to provide methods to write READ/GET queries based on CRUD operations
    /// related to only VCardProperty
    /// </summary>
    public static class VCardPropertyDBQuery
    {
        /// <summary>
        /// GetVcardPropertiesFor method is used to get props of VCARDPROPERTY with less columns for
        /// Vcard Id
        /// </summary>
        /// <param name="VcardId"></param>
        /// <returns>List of VCardProperty object</returns>
        public static IList<VCardProperty> GetVcardPropertiesFor(int VcardId)
        {
            try
            {
                SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
                // Only properties named "N" for the given card are selected, projected to their Id
                // and name.
                string VcardPropQuery = SqliteLinqQuery.VCardPropertyTable.Select<VCardProperty, VCardPropertyData>(i =>
                new
                {
                    _id = i.Id,
                    name = i.Name,
                  }).Where(i => i.VCardID == VcardId && i.Name == "N").ToString();

                return SqliteDataAccess.Query<VCardProperty>(VcardPropQuery);

            }
            catch (Exception exp)
            {
            }
            // Exceptions are swallowed and null is returned, so callers must handle null as well
            // as an empty list.
            return null;
        }
    }
}
