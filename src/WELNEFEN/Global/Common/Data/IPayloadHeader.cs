/*
 * Declares a Windows Runtime interface exposing a readable and replaceable list of ResponseHeader
 * entries.
 */
using Windows.Foundation.Collections;
using Windows.Foundation.Metadata;

namespace WELNEFEN.Global.Common.Data
{
    [Guid(1239623639u, 33708, 21633, 90, 160, 134, 243, 39, 43, 192, 166)]
    [Version(16777216u)]
    public interface IPayloadHeader
    {
        /// <summary>
        /// The setter's value is marked In, so it only flows inward.
        /// </summary>
        System.Collections.Generic.IList<ResponseHeader> Headers { get; [param: System.Runtime.InteropServices.In] set; }

    }
}
