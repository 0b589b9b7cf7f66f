/*
 * Provides the internal IResponseHeaderClass implementation, whose constructor records the given
 * key and value object.
 */
using WELNEFEN.Global.Common.Enums;
using Windows.Foundation.Metadata;

using In = System.Runtime.InteropServices.InAttribute;

namespace WELNEFEN.Global.Common.Data
{
    [MarshalingBehavior(MarshalingType.Agile)]
    [Threading(ThreadingModel.Both)]
    [Version(16777216u)]
    [Activatable(typeof(IResponseHeaderFactory), 16777216u)]
    internal sealed partial class ResponseHeaderImpl : IResponseHeaderClass
    {
        /// <summary>
        /// Stores both arguments unchanged, with no null or type check on valueObj.
        /// </summary>
        public ResponseHeaderImpl([In] ReponseHeaderKeyType Key, [In] object valueObj)
        {
            this.Key = Key;
            this.Value = valueObj;
        }
    }
}
