using WELNEFEN.Global.Common.Enums;

using In = System.Runtime.InteropServices.InAttribute;

namespace WELNEFEN.Global.Common.Data
{
    [Windows.Foundation.Metadata.ExclusiveTo(typeof(ResponseHeader))]
    [Windows.Foundation.Metadata.Version(16777216u)]
    [Windows.Foundation.Metadata.Guid(1435479286u, (ushort)41020, (ushort)22025, (byte)72, (byte)134, (byte)113, (byte)105, (byte)80, (byte)135, (byte)48, (byte)131)]
    interface IResponseHeaderFactory
    {
        ResponseHeader CreateResponseHeader([In] ReponseHeaderKeyType Key, [In] object valueObj);
    }
}
