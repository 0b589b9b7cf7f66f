using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;

namespace WELNEFEN.Global.Common.Data
{
    [Guid(1239623639u, (ushort)33708, (ushort)21633, (byte)90, (byte)160, (byte)134, (byte)243, (byte)39, (byte)43, (byte)192, (byte)166)]
    [Version(16777216u)]
    public interface IPayloadHeader
    {
        System.Collections.Generic.IList<ResponseHeader> Headers { get; [param: System.Runtime.InteropServices.In] set; }

    }
}
