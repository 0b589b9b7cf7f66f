/*
 * Static entry point that passes both version strings unchanged to SchemaUpdater.SchemaUpdate and
 * returns its progress-reporting async operation.
 */
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Log.LogManager;
using WELNEFEN.Global.Common;
using Windows.Foundation;

namespace WELNEFEN.DB.Manager.SchemaChange
{
    public sealed class SchemaChange
    {
        public static IAsyncOperationWithProgress<bool, int> SchemaUpdate(string dbAppVersion, string installedAppVersion)
        {
            return SchemaUpdater.SchemaUpdate(dbAppVersion, installedAppVersion);
        }
    }
}
