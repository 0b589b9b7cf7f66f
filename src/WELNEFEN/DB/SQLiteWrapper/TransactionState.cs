namespace WELNEFEN.DB.SQLiteWrapper
{
    /// <summary>
    /// Watches the transaction of a SqliteDataAccess: made before BeginTrans, asked after CommitTrans.
    /// </summary>
    public sealed class TransactionState
    {
        private readonly SqliteDataAccess _dataAccess;

        public TransactionState(SqliteDataAccess dataAccess)
        {
            _dataAccess = dataAccess;
        }

        /// <summary>
        /// True when the transaction was committed, i.e. every call in it succeeded.
        /// </summary>
        public bool IsSuccess()
        {
            // A null data access counts as not committed, so this returns false instead of
            // throwing.
            return _dataAccess != null && _dataAccess.IsTransactionCommitted;
        }
    }
}
