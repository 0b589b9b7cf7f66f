/*
 * Declares the ResponseHeader runtime class, built from a key and a value object through
 * IResponseHeaderFactory and giving a string form through IStringable.
 */
using WELNEFEN.Global.Common.Enums;

using In = System.Runtime.InteropServices.InAttribute;

using Windows.Foundation.Metadata;

namespace WELNEFEN.Global.Common.Data
{
    /// <summary>
    /// Activatable ties the public constructor to IResponseHeaderFactory.
    /// </summary>
    [Activatable(typeof(IResponseHeaderFactory), 16777216u)]
    [MarshalingBehavior(MarshalingType.Agile)]
    [Threading(ThreadingModel.Both)]
    [Version(16777216u)]
    public sealed class ResponseHeader : Windows.Foundation.IStringable, WELNEFEN.Global.Common.Data.IResponseHeaderClass
    {
        public extern ResponseHeader([In] WELNEFEN.Global.Common.Enums.ReponseHeaderKeyType Key, [In] object valueObj);
        /// <summary>
        /// This is an explicit implementation, so the string form is reached through IStringable.
        /// </summary>
        extern string Windows.Foundation.IStringable.ToString();
    }
}
