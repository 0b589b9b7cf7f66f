using WELNEFEN.DB.SQLiteWrapper;
using WELNEFEN.Global.Common;

namespace WELNEFEN.DB.Manager.Tables
{
    [Table("Address")]
    internal sealed class AddressRecord : IAddressClass
    {
    }

}
