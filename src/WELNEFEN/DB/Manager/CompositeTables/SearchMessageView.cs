/*
 * Declares SearchMessageView as an activatable Windows Runtime class with an extern constructor.
 * It shares ISearchMessageViewClass with SearchMessageViewInternal.
 */
namespace WELNEFEN.DB.Manager.CompositeTables
{[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Activatable(16777216u)]public sealed class SearchMessageView:global::WELNEFEN.DB.Manager.CompositeTables.ISearchMessageViewClass
{
public extern SearchMessageView();
}
}
