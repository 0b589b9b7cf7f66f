using System.Collections.Generic;
using WELNEFEN.DB.Manager.Constants;
using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.Global.Common.Enums;
using Windows.Foundation.Collections;

namespace WELNEFEN.DB.SQLiteWrapper.Query
{
    /// <summary>
    /// The reads of the WELNEFENMedia table that WELNEFENMediaDBQuery makes (the SQL of MediaQueries).
    /// </summary>
    public sealed class WELNEFENMediaQuery
    {
        /// <summary>
        /// Each call makes a SqliteDataAccess, which uses its own connection or the thread's open
        /// transaction. A failed read gives an empty list.
        /// </summary>
        public IList<WELNEFENMedia> GetById(int id)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            return SqliteDataAccess.Query<WELNEFENMedia>("SELECT * FROM [WELNEFENMedia] WHERE [Id] = ?", id);
        }

        public IVector<WELNEFENMedia> GetByNotificationId(string notificationId, AttachmentType attachmentType)
        {
            SqliteDataAccess SqliteDataAccess = new SqliteDataAccess(LocalConstants.DB_NAME);
            // The rows are copied into an observable vector.
            return SqliteDataAccess.Query<WELNEFENMedia>("SELECT * FROM [WELNEFENMedia] WHERE [NotificationId] = ? AND [AttachmentType] = ?", notificationId, attachmentType).ToWELNEFENObservableVector();
        }
    }
}
