using Windows.Foundation.Metadata;

namespace WELNEFEN.Global.Common.Data
{
    /// <summary>
    /// Empty interface that only ResponseHeader may implement.
    /// </summary>
    [ExclusiveTo(typeof(ResponseHeader))]
    [Version(16777216u)]
    internal interface IResponseHeaderClass
    {
    }
}
