using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace WELNEFEN.DB.SQLiteWrapper
{
    /// <summary>
    /// How an EntityManager gets its connection. Every behaviour opens a connection of its own
    /// to the store (closed on Dispose); sharing a caller's connection is the constructor that takes one.
    /// </summary>
    public enum ConnectionBehavior
    {
        Default,
        DEFAULT = Default,
        NonExclusive,
        Direct,
        StandAlone,
        NewSharedConnection,
        SeparateConnection,
        DefaultSharedConnection,
        CreateNewPerOperation,
        ReadOnly,
        New
    }

    /// <summary>
    /// The table T of the store, on a connection of its own or on a caller's (then in the caller's transaction).
    /// </summary>
    public sealed class EntityManager<T> : IDisposable where T : new()
    {
        private SQLiteConnection _connection;
        private readonly bool _ownsConnection;

        public EntityManager() : this(ConnectionBehavior.Default)
        {
        }

        public EntityManager(ConnectionBehavior behavior)
        {
            _connection = ConnectionManager.GetConnection();
            _ownsConnection = true;
        }

        public EntityManager(SQLiteConnection connection)
        {
            _connection = connection;
            _ownsConnection = false;
        }

        /// <summary>
        /// The number of rows a statement changed; for a SELECT (a count) its first value.
        /// </summary>
        public int ExecuteNonQuery(string query, params object[] args)
        {
            // Only text that begins with SELECT after leading spaces takes the scalar path; a WITH
            // query goes to Execute.
            if (query.TrimStart().StartsWith("SELECT", StringComparison.OrdinalIgnoreCase))
            {
                return _connection.ExecuteScalar<int>(query, args);
            }
            return _connection.Execute(query, args);
        }

        public List<T> ExecuteCommand(string query, params object[] args)
        {
            return _connection.Query<T>(query, args);
        }

        public List<TResult> ExecuteCommand<TResult>(string query, params object[] args) where TResult : new()
        {
            return _connection.Query<TResult>(query, args);
        }

        public TResult ExecuteScalar<TResult>(string query, params object[] args)
        {
            return _connection.ExecuteScalar<TResult>(query, args);
        }

        public T FirstOrDefault(string query, params object[] args)
        {
            // All matching rows are read before the first is taken; put LIMIT 1 in the query to
            // read only one.
            return _connection.Query<T>(query, args).FirstOrDefault();
        }

        public int Insert(T entity)
        {
            // Returns the number of rows inserted; an auto-increment key is written back into
            // entity.
            return _connection.Insert(entity);
        }

        public int Update(T entity)
        {
            return _connection.Update(entity);
        }

        public int Delete(T entity)
        {
            return _connection.Delete(entity);
        }

        public List<T> GetAll()
        {
            return _connection.Table<T>().ToList();
        }

        public T GetEntity(Expression<Func<T, bool>> predicate)
        {
            // sqlite-net turns the predicate into SQL; an expression it cannot translate throws.
            return _connection.Table<T>().Where(predicate).FirstOrDefault();
        }

        public void BeginTransaction()
        {
            _connection.BeginTransaction();
        }

        public void CommitTransaction()
        {
            _connection.Commit();
        }

        public void Commit()
        {
            _connection.Commit();
        }

        /// <summary>
        /// A borrowed connection stays open for its owner. Any call after Dispose meets a null
        /// connection; a second Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_ownsConnection && _connection != null)
            {
                _connection.Dispose();
            }
            _connection = null;
        }
    }
}
