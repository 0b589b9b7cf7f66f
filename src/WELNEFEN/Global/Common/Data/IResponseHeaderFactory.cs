/*
 * Declares the Windows Runtime factory interface whose one method builds a ResponseHeader from a
 * key and an untyped value object.
 */
using WELNEFEN.Global.Common.Enums;

using In = System.Runtime.InteropServices.InAttribute;

namespace WELNEFEN.Global.Common.Data
{
    /// <summary>
    /// ExclusiveTo limits this factory to ResponseHeader.
    /// </summary>
    [Windows.Foundation.Metadata.ExclusiveTo(typeof(ResponseHeader))]
    [Windows.Foundation.Metadata.Version(16777216u)]
    [Windows.Foundation.Metadata.Guid(1435479286u, 41020, 22025, 72, 134, 113, 105, 80, 135, 48, 131)]
    interface IResponseHeaderFactory
    {
        /// <summary>
        /// Both arguments are input-only.
        /// </summary>
        ResponseHeader CreateResponseHeader([In] ReponseHeaderKeyType Key, [In] object valueObj);
    }
}
