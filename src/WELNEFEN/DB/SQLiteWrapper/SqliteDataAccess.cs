using System;
using System.Collections.Generic;
using System.Linq;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.Global.Log;

namespace WELNEFEN.DB.SQLiteWrapper
{
    /// <summary>
    /// The store as the query and operation classes use it: rows, SQL text and transactions.
    /// Works on the store's file through ConnectionManager, as EntityManager does. Outside a
    /// transaction every call opens and closes a connection of its own; between BeginTrans and
    /// CommitTrans/RollbackTrans the calls share one connection and its transaction.
    /// The writes answer DataBaseManagerConstants.SUCCESS_CODE or FAILURE_CODE.
    /// </summary>
    public sealed class SqliteDataAccess
    {
        private readonly string _dbName;
        private SQLiteConnection _transactionConnection;
        private bool _joinedTransaction;

        /// <summary>
        /// The open transaction of this thread: a SqliteDataAccess made while it is open works in it.
        /// </summary>
        [ThreadStatic]
        private static SQLiteConnection ambientTransactionConnection;

        /// <summary>
        /// True when a call in the open transaction of this thread failed, whichever instance made it.
        /// </summary>
        [ThreadStatic]
        private static bool ambientTransactionFailed;

        /// <summary>
        /// The table classes whose table has been given their columns in this process.
        /// </summary>
        private static readonly HashSet<Type> preparedTables = new HashSet<Type>();

        /// <param name="dbName">the store's file name (LocalConstants.DB_NAME)</param>
        public SqliteDataAccess(string dbName)
        {
            _dbName = dbName;
        }

        /// <summary>
        /// True when the last transaction of this instance was committed with all the transaction's calls done.
        /// </summary>
        internal bool IsTransactionCommitted { get; private set; }

        /// <summary>
        /// The rows of a SELECT as T; a T without columns (int, string, ...) is read from the first column.
        /// An empty list when the query fails.
        /// </summary>
        public List<T> Query<T>(string sql, params object[] args)
        {
            List<T> rows = Run(connection =>
            {
                if (IsScalar(typeof(T)))
                {
                    // Scalar types are read from the first column of each row, e.g. SELECT
                    // COUNT(*) read as int.
                    return connection.QueryScalars<T>(sql, args);
                }
                // A query over a mapping yields objects, hence the Cast.
                return connection.Query(connection.GetMapping(typeof(T)), sql, args).Cast<T>().ToList();
            }, "Query: " + sql, typeof(T));
            // Run gives null on failure; the empty list spares callers a null check.
            return rows ?? new List<T>();
        }

        public int Insert<T>(T obj)
        {
            return ToCode(Run(connection => (int?)connection.Insert(obj), "Insert " + typeof(T).Name, typeof(T)), true);
        }

        public int Insert<T>(IList<T> objects)
        {
            // With runInTransaction false, outside a transaction of this class each row commits
            // alone, so a failure midway leaves the earlier rows in place. Any row count, zero
            // included, is success.
            return ToCode(Run(connection => (int?)connection.InsertAll(objects, typeof(T), false), "Insert all " + typeof(T).Name, typeof(T)), false);
        }

        /// <summary>
        /// Updates the row of obj's primary key; FAILURE_CODE when there is no such row.
        /// </summary>
        public int Update<T>(T obj)
        {
            return ToCode(Run(connection => (int?)connection.Update(obj), "Update " + typeof(T).Name, typeof(T)), true);
        }

        /// <summary>
        /// Deletes the row of obj's primary key; FAILURE_CODE when there is no such row.
        /// </summary>
        public int Delete<T>(T obj)
        {
            return ToCode(Run(connection => (int?)connection.Delete(obj), "Delete " + typeof(T).Name, typeof(T)), true);
        }

        public int DeleteAll<T>()
        {
            return ToCode(Run(connection => (int?)connection.DeleteAll(connection.GetMapping(typeof(T))), "Delete all " + typeof(T).Name, typeof(T)), false);
        }

        /// <summary>
        /// Inserts obj or replaces the row it collides with (same primary key or unique column).
        /// A new row of an auto-increment key gets its key from the store.
        /// </summary>
        public int Save<T>(T obj)
        {
            return ToCode(Run(connection => (int?)InsertOrReplace(connection, obj), "Save " + typeof(T).Name, typeof(T)), true);
        }

        public int Save<T>(IList<T> objects)
        {
            return ToCode(Run(connection =>
            {
                int rows = 0;
                // All rows or none; inside an open transaction sqlite-net makes this a savepoint
                // of it. An empty list succeeds with 0 rows.
                connection.RunInTransaction(() =>
                {
                    foreach (T obj in objects)
                    {
                        rows += InsertOrReplace(connection, obj);
                    }
                });
                return (int?)rows;
            }, "Save all " + typeof(T).Name, typeof(T)), false);
        }

        /// <summary>
        /// Runs an SQL statement; SUCCESS_CODE when it ran, whatever number of rows it touched.
        /// </summary>
        public int Execute(string sql)
        {
            // DDL changes no rows, so a count of 0 is not read as failure.
            return ToCode(Run(connection => (int?)connection.Execute(sql), "Execute: " + sql), false);
        }

        public int ExecuteDMLQuery(string sql)
        {
            return Execute(sql);
        }

        public void BeginTrans()
        {
            // A second BeginTrans on the same instance would lose the open connection, so it is
            // only logged.
            if (_transactionConnection != null)
            {
                DBLogger.Log.LogMessage("SqliteDataAccess(" + _dbName + "): BeginTrans inside a transaction, ignored", LoggerType.DB);
                return;
            }
            IsTransactionCommitted = false;
            // Another instance on this thread holds a transaction: this instance joins it, so that
            // all calls stay in one transaction.
            if (ambientTransactionConnection != null)
            {
                _transactionConnection = ambientTransactionConnection;
                _joinedTransaction = true;
                return;
            }
            // The failure flag belongs to the outermost transaction, so only its start clears it.
            ambientTransactionFailed = false;
            SQLiteConnection connection = ConnectionManager.GetConnection();
            try
            {
                connection.BeginTransaction();
            }
            catch (Exception ex)
            {
                connection.Dispose();
                DBLogger.Log.LogMessage("SqliteDataAccess(" + _dbName + "): BeginTrans failed: " + ex.Message, LoggerType.Error);
                throw;
            }
            _transactionConnection = connection;
            // Set only once BeginTransaction has succeeded, so a failed start leaves no
            // transaction for other instances to join.
            ambientTransactionConnection = connection;
        }

        /// <summary>
        /// Leaves a transaction that this instance joined: the outer one commits or rolls back.
        /// </summary>
        private bool LeaveJoinedTransaction(bool committed)
        {
            if (!_joinedTransaction)
            {
                return false;
            }
            _joinedTransaction = false;
            _transactionConnection = null;
            // Reflects only the failures so far; the outer instance still decides whether the
            // transaction commits.
            IsTransactionCommitted = committed && !ambientTransactionFailed;
            return true;
        }

        /// <summary>
        /// Commits the transaction; rolls it back instead when one of its calls failed.
        /// </summary>
        public void CommitTrans()
        {
            SQLiteConnection connection = _transactionConnection;
            if (connection == null || LeaveJoinedTransaction(true))
            {
                return;
            }
            // Cleared before committing, so that even if Commit throws the thread holds no
            // transaction and later calls open connections of their own.
            _transactionConnection = null;
            ambientTransactionConnection = null;
            try
            {
                if (ambientTransactionFailed)
                {
                    DBLogger.Log.LogMessage("SqliteDataAccess(" + _dbName + "): a call of the transaction failed, rolled back", LoggerType.Error);
                    // A failed call of any instance in the transaction, joined ones included,
                    // rolls the whole transaction back.
                    connection.Rollback();
                }
                else
                {
                    connection.Commit();
                    IsTransactionCommitted = true;
                }
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("SqliteDataAccess(" + _dbName + "): CommitTrans failed: " + ex.Message, LoggerType.Error);
                connection.Rollback();
            }
            finally
            {
                connection.Dispose();
            }
        }

        public void RollbackTrans()
        {
            SQLiteConnection connection = _transactionConnection;
            if (connection == null || LeaveJoinedTransaction(false))
            {
                return;
            }
            _transactionConnection = null;
            ambientTransactionConnection = null;
            IsTransactionCommitted = false;
            try
            {
                connection.Rollback();
            }
            catch (Exception ex)
            {
                DBLogger.Log.LogMessage("SqliteDataAccess(" + _dbName + "): RollbackTrans failed: " + ex.Message, LoggerType.Error);
            }
            finally
            {
                connection.Dispose();
            }
        }

        /// <summary>
        /// Runs work on the transaction's connection or on a connection of its own; null when it failed
        /// (the failure is logged and, inside a transaction, makes CommitTrans roll back).
        /// </summary>
        private TResult Run<TResult>(Func<SQLiteConnection, TResult> work, string what, Type table = null)
        {
            // This instance's transaction comes first, then the thread's. With neither, the call
            // opens and closes a connection of its own.
            SQLiteConnection connection = _transactionConnection ?? ambientTransactionConnection;
            bool ownsConnection = connection == null;
            try
            {
                if (ownsConnection)
                {
                    connection = ConnectionManager.GetConnection();
                }
                // Inside the try, so a failing table preparation counts as a failed call too.
                PrepareTable(connection, table);
                // Only the work is retried on Busy or Locked, not the table preparation.
                return RetryMethodOperation.RetryMethod(() => work(connection));
            }
            catch (Exception ex)
            {
                if (!ownsConnection)
                {
                    // Only a call in a transaction marks it failed; a call on its own connection
                    // has nothing to roll back.
                    ambientTransactionFailed = true;
                }
                DBLogger.Log.LogMessage("SqliteDataAccess(" + _dbName + "): " + what + " failed: " + ex.Message, LoggerType.Error);
                // This is null for int? and for lists, which ToCode and Query read as failure.
                return default(TResult);
            }
            finally
            {
                if (ownsConnection && connection != null)
                {
                    connection.Dispose();
                }
            }
        }

        /// <summary>
        /// SUCCESS_CODE when the call ran (and, for a call on one row, touched it), else FAILURE_CODE.
        /// </summary>
        private int ToCode(int? rows, bool oneRow)
        {
            if (rows == null)
            {
                return DataBaseManagerConstants.FAILURE_CODE;
            }
            // An Update or Delete of a key with no row touches 0 rows. That is a failure, and
            // inside a transaction it makes CommitTrans roll back.
            if (oneRow && rows.Value == 0)
            {
                if ((_transactionConnection ?? ambientTransactionConnection) != null)
                {
                    ambientTransactionFailed = true;
                }
                return DataBaseManagerConstants.FAILURE_CODE;
            }
            return DataBaseManagerConstants.SUCCESS_CODE;
        }

        /// <summary>
        /// Gives the table of a table class the columns of that class (sqlite-net creates a missing table
        /// and adds missing columns), once a process: the projection's classes share the tables of the Records.
        /// </summary>
        private static void PrepareTable(SQLiteConnection connection, Type table)
        {
            if (table == null || !Attribute.IsDefined(table, typeof(TableAttribute)))
            {
                return;
            }
            lock (preparedTables)
            {
                if (!preparedTables.Contains(table))
                {
                    // The type is added only after CreateTable has returned, so a failed attempt
                    // is made again on the next call.
                    connection.CreateTable(table);
                    preparedTables.Add(table);
                }
            }
        }

        private static int InsertOrReplace(SQLiteConnection connection, object obj)
        {
            SQLite.TableMapping map = connection.GetMapping(obj.GetType());
            SQLite.TableMapping.Column pk = map.PK;
            // A key the caller set, a key that is not auto-increment, or no key at all:
            // sqlite-net's InsertOrReplace, matched on the primary key.
            if (pk == null || !pk.IsAutoInc || !IsDefaultKey(pk.GetValue(obj)))
            {
                return connection.InsertOrReplace(obj);
            }
            // a new row: the key is the store's to give, the other unique columns decide what is replaced
            SQLite.TableMapping.Column[] columns = map.InsertColumns;
            // InsertColumns leaves out the auto-increment key. Example: Id 0, with a unique column
            // equal to row 17's, replaces row 17 with a row of a new key, say 18.
            string sql = "INSERT OR REPLACE INTO [" + map.TableName + "] (" + string.Join(", ", columns.Select(c => "[" + c.Name + "]")) + ") VALUES (" + string.Join(", ", columns.Select(c => "?")) + ")";
            int rows = connection.Execute(sql, columns.Select(c => c.GetValue(obj)).ToArray());
            // This is the row id of the insert just run; obj's key becomes it, 18 in the example.
            map.SetAutoIncPK(obj, SQLite3.LastInsertRowid(connection.Handle));
            return rows;
        }

        private static bool IsDefaultKey(object key)
        {
            // A key of 0 (or null) marks a row not yet inserted; Convert reads int and long keys
            // alike.
            return key == null || Convert.ToInt64(key) == 0;
        }

        private static bool IsScalar(Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            // These types have no columns to map; any other type is read as a row of mapped
            // columns.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime)
                || t == typeof(DateTimeOffset) || t == typeof(TimeSpan) || t == typeof(Guid) || t == typeof(byte[]);
        }
    }
}
