/*
 * Saves key/value properties that belong to a VCard. SaveVcardProperty sends Id 0 to an insert and
 * any other id to an update. The update rewrites Key and Value by Id, and the insert reuses a
 * caller's EntityManager when one is passed. Both methods judge success by the returned row count
 * and log errors instead of throwing.
 */
using System;
using WELNEFEN.DB.SQLiteWrapper;
using static WELNEFEN.DB.SQLiteWrapper.DBLogger;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.Global.Log;
using WELNEFEN.Global.Common.Data;
using System.Collections.Generic;
using System.Text;

namespace WELNEFEN.DB.Manager.Query
{
    internal static class VCardPropertyDbOperations
    {
        internal static Boolean SaveVcardProperty(VCardPropertyRecord vCardProperty)
        {
            if (vCardProperty == null)
                return false;
            if (vCardProperty.Id == 0)
            {
                // Passing null makes InsertVCardProperty open and dispose its own EntityManager.
                return InsertVCardProperty(vCardProperty, null);
            }
            else
            {
                return UpdateVCardProperty(vCardProperty);
            }


        }

        internal static Boolean UpdateVCardProperty(VCardPropertyRecord vCardProperty)
        {
            // Declare Variables
            Boolean isUpdate = false;
            
            // Both the property Id and its owning VCardId must be positive; VCardId is checked
            // here even though the statement filters on Id alone.
            if (vCardProperty == null || vCardProperty.Id <= 0 || vCardProperty.VCardId <= 0)
            {
                return isUpdate;
            }

            List<Object> list = new List<Object>();
            StringBuilder qrybuilder = new StringBuilder();
            qrybuilder.Append("UPDATE [VCardProperty]");
            qrybuilder.Append(" SET ");
            // Key and Value are written unconditionally, unlike the Theme updates, which skip
            // blank fields.
            qrybuilder.Append(" [Key]=? ");

            list.Add(vCardProperty.Key);
            qrybuilder.Append(",");
            qrybuilder.Append(" [Value]=? ");

            list.Add(vCardProperty.Value);
            qrybuilder.Append(" WHERE Id=? ");

            list.Add(vCardProperty.Id);


            string qry = qrybuilder.ToString();
            int rowAffected = -1;
            if (!string.IsNullOrWhiteSpace(qry) && !String.IsNullOrEmpty(qry))
            {
                try
                {
                    using (var entity = new EntityManager<VCardPropertyRecord>(ConnectionBehavior.NewSharedConnection))
                    {
                        rowAffected = entity.ExecuteNonQuery(qry, list.ToArray());
                    }

                    // Only a positive affected-row count counts as success, so an Id with no
                    // matching row returns false.
                    if (rowAffected > 0)
                    {
                        isUpdate = true;
                    }
                }
                catch (Exception ex)
                {
                    Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
                }

            }
            return isUpdate;
        }

        internal static Boolean InsertVCardProperty(VCardPropertyRecord vCardProperty,
            EntityManager<VCardPropertyRecord> vCardPropertyEntity)
        {
            // Declare Variables
            Boolean isInsert = false;
            int rowAffected = -1;

            // A property without a positive VCardId is refused before any database access.
            if (vCardProperty == null || vCardProperty.VCardId <= 0)
            {
                return isInsert;
            }


            try
            {
                // A supplied EntityManager is used but not disposed, which leaves its lifetime to
                // the caller.
                if (vCardPropertyEntity != null)
                {
                    rowAffected = vCardPropertyEntity.Insert(vCardProperty);
                }
                else
                {
                    using (var entity = new EntityManager<VCardPropertyRecord>(ConnectionBehavior.NewSharedConnection))
                    {
                        rowAffected = entity.Insert(vCardProperty);
                    }
                }

                // Success requires exactly one inserted row, as reported by Insert.
                if (rowAffected == 1)
                {
                    isInsert = true;
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage("Exception at WELNEFEN.DB.Manager Layer: " + ex.ToString(), LoggerType.Error);
            }
            return isInsert;
        }

        
    }
}
