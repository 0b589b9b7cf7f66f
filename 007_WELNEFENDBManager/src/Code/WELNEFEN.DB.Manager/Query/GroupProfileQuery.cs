using WELNEFEN.DB.Manager.Tables;
using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common.Data;
using WELNEFEN.Global.Common.Enums;
using WELNEFEN.Global.Log;

namespace WELNEFEN.DB.Manager.Query
{
    public sealed class GroupProfileQuery
    {
        
    }
}
