using System;
using System.Linq;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using static WELNEFEN.DB.SQLiteWrapper.SqliteQueryBuilder;
using static Logging.Log;
using Logging;

namespace WELNEFEN.DB.Manager.Query
{
    /// <summary>
    /// VCardDBOperation file is used to provide methods to write or update or remove CRUD operations
    /// related to only VCard
    /// </summary>
    public sealed class VCardDBOperation
    {
        /// <summary>
        /// InsertVcard method is used to Insert Vcard into DataBase
        /// </summary>
        /// <param name="vCard">vCard object</param>
        /// <returns>true for success else false</returns>
        public static bool InsertVcard(VCard vCard)
        {
            try
            {
                // A null card returns false without opening the database.
                if (vCard == null)
                {
                    return false;
                }
                // Each call opens its own SqliteDataAccess on LocalConstants.DB_NAME. Any
                // exception is logged at debug level and reported as false.
                SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
                SqliteDataAccess.Insert(vCard);
                return true;
            }
            catch (Exception exp)
            {
                Log.Debug("Insert VCard Details to db: Failed due to " + exp.Message);
            }
            return false;
        }

        /// <summary>
        /// DeleteVcard method id used to delete Vcard from DataBase.
        /// Delete the values in VCARD and VCARDPROPERTY table for a particular vcard object
        /// </summary>
        /// <param name="vCard">vCard object</param>
        /// <returns>true for success else false</returns>
        public static bool DeleteVcard(VCard vCard)
        {
            try
            {
                if (vCard == null)
                {
                    return false;
                }
                SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
                // The TransactionState is created on the same access object before BeginTrans.
                // IsSuccess() is checked after CommitTrans, and a false result there returns false
                // even though no exception was thrown.
                TransactionState transactionState = new TransactionState(SqliteDataAccess);
                Log.Debug("Transaction DeleteVcard Starts");
                SqliteDataAccess.BeginTrans();
                // Property rows that reference this card's Id are deleted before the card row,
                // inside the same transaction.
                string deletePropertiesQuery = SqliteLinqQuery.VCardPropertyTable.Where(i => i.VCardID == vCard.Id).Delete().ToString();
                SqliteDataAccess.Execute(deletePropertiesQuery);
                SqliteDataAccess.Delete(vCard);
                SqliteDataAccess.CommitTrans();
                if (transactionState.IsSuccess() == false)
                {
                    Log.Debug("Delete VCard Details to db: Failed due to transaction state");
                    return false;
                }
                Log.Debug("Transaction DeleteVcard Ends");
                return true;
            }
            catch (Exception exp)
            {
            }
            // Exceptions in the transactional methods are swallowed and reported only through this
            // false result.
            return false;
        }

        /// <summary>
        /// UpdateVcard method is used to Update Vcard details into DataBase
        /// </summary>
        /// <param name="vCard">vCard object</param>
        /// <returns>true for success else false</returns>
        public static bool UpdateVcard(VCard vCard)
        {
            try
            {
                if (vCard == null)
                {
                    return false;
                }
                SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
                TransactionState transactionState = new TransactionState(SqliteDataAccess);
                Log.Debug("Transaction UpdateVcard Starts");
                SqliteDataAccess.BeginTrans();
                SqliteDataAccess.Update(vCard);
                SqliteDataAccess.CommitTrans();
                if (transactionState.IsSuccess() == false)
                {
                    Log.Debug("Update VCard Details to db: Failed due to transaction state");
                    return false;
                }
                Log.Debug("Transaction UpdateVcard Ends");
                return true;
            }
            catch (Exception exp)
            {
            }
            return false;
        }

        /// <summary>
        /// SaveVcard method is used to Save Vcard
        /// </summary>
        /// <param name="vCard">vCard object</param>
        /// <returns>true for success else false</returns>
        public static bool SaveVcard(VCard vCard)
        {
            try
            {
                if (vCard == null)
                {
                    return false;
                }
                SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
                TransactionState transactionState = new TransactionState(SqliteDataAccess);
                Log.Debug("Transaction SaveVcard Starts");
                SqliteDataAccess.BeginTrans();
                SqliteDataAccess.Save<VCard>(vCard);
                SqliteDataAccess.CommitTrans();
                if (transactionState.IsSuccess() == false)
                {
                    Log.Debug("Save VCard Details to db: Failed due to transaction state");
                    return false;
                }
                Log.Debug("Transaction SaveVcard Ends");
                return true;
            }
            catch (Exception exp)
            {
            }
            return false;
        }
    }
}
