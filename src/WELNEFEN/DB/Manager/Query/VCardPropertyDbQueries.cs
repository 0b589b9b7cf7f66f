/*
 * Reads all VCardProperty rows whose VCardId matches the given id, through a short-lived
 * shared-connection EntityManager. An error is logged and an empty list is returned.
 */
using System;
using WELNEFEN.DB.SQLiteWrapper;
using static WELNEFEN.DB.SQLiteWrapper.DBLogger;
using WELNEFEN.DB.Manager.Tables;
using System.Collections.Generic;
using WELNEFEN.Global.Log;
using System.Linq;
using WELNEFEN.Global.Common.Data;

namespace WELNEFEN.DB.Manager.Query
{
    internal static class VCardPropertyDbQueries
    {
        #region API Declaration

        // Declare APIs
        public static IList<VCardPropertyRecord> GetVcardPropertiesFor(int VcardId)
        {
            IList<VCardPropertyRecord> result = new List<VCardPropertyRecord>();

            try
            {
                string commandString = "SELECT * from VCardProperty WHERE[VCardProperty].[VCardId]=? ";

                using (var entity = new EntityManager<VCardPropertyRecord>(ConnectionBehavior.NewSharedConnection))
                {
                    // ToList copies the rows into a List while the EntityManager is still open,
                    // before the using block disposes it.
                    result = entity.ExecuteCommand<VCardPropertyRecord>(commandString, VcardId).ToList();
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }
            return result;
        }
        
        #endregion
    }
}
