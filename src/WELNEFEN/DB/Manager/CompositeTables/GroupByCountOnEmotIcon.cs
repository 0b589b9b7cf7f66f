namespace WELNEFEN.DB.Manager.CompositeTables
{[global::Windows.Foundation.Metadata.ExclusiveTo(typeof(GroupByCountOnEmotIcon))][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Guid(2508123292u, 57282, 22810, 99, 72, 94, 254, 87, 110, 121, 119)]internal interface IGroupByCountOnEmotIconClass
{
/// <summary>
/// Raises the PropertyChanged event.
/// </summary>
/// <param name="propertyName">Name of the property.</param>
void RaisePropertyChanged([global::System.Runtime.InteropServices.In] string propertyName);
}
/// <summary>Provides access to the constructor for the <see cref="GroupByCountOnEmotIcon" /> class.</summary>
[global::Windows.Foundation.Metadata.ExclusiveTo(typeof(GroupByCountOnEmotIcon))][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Guid(2945369402u, 13190, 22554, 68, 205, 52, 23, 55, 216, 4, 60)]internal interface IGroupByCountOnEmotIconFactory
{
/// <summary>Creates an instance of the <see cref="GroupByCountOnEmotIcon" /> class.</summary>
/// <returns>Returns the created instance.</returns>
global::WELNEFEN.DB.Manager.CompositeTables.GroupByCountOnEmotIcon CreateGroupByCountOnEmotIcon([global::System.Runtime.InteropServices.In] string emoticon, [global::System.Runtime.InteropServices.In] string emoticonImagePath);
}
/// <summary>
/// Both Activatable attributes apply, so instances come either from the empty constructor or from
/// IGroupByCountOnEmotIconFactory with an emoticon and image path. Agile marshaling and the Both
/// threading model let an instance be created and used from any thread without a proxy.
/// </summary>
[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Activatable(16777216u)][global::Windows.Foundation.Metadata.Activatable(typeof(global::WELNEFEN.DB.Manager.CompositeTables.IGroupByCountOnEmotIconFactory), 16777216u)]public sealed class GroupByCountOnEmotIcon:global::System.ComponentModel.INotifyPropertyChanged, global::WELNEFEN.DB.Manager.CompositeTables.IGroupByCountOnEmotIconClass
{
/// <summary>Creates an empty instance of the <see cref="GroupByCountOnEmotIcon" /> class.</summary>
public extern GroupByCountOnEmotIcon();

/// <summary>Creates an instance of the <see cref="GroupByCountOnEmotIcon" /> class using the specified emoticon and icon path.</summary>
/// <param name="emoticon">The emoticon.</param>
/// <param name="emoticonImagePath">The asset path of the emoticon icon.</param>
public extern GroupByCountOnEmotIcon([global::System.Runtime.InteropServices.In] string emoticon, [global::System.Runtime.InteropServices.In] string emoticonImagePath);

/// <summary>
/// Listeners learn of changes only when RaisePropertyChanged is called. By INotifyPropertyChanged
/// convention, a null or empty name tells them that all properties changed.
/// </summary>
public extern event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

//------------------------------------
//     method: IGroupByCountOnEmotIconClass
//------------------------------------

/// <summary>
/// Raises the PropertyChanged event.
/// </summary>
/// <param name="propertyName">Name of the property.</param>
public extern void RaisePropertyChanged([global::System.Runtime.InteropServices.In] string propertyName);
}
}
