using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace WELNEFEN.DB.Manager.CompositeTables
{[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Activatable(16777216u)]internal sealed class ConversationPrivacy:global::WELNEFEN.DB.Manager.CompositeTables.IConversationIsPrivateClass
 {
        public ConversationPrivacy()
        {
        }
}
[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Activatable(16777216u)]internal sealed class MessageGroupByType:global::WELNEFEN.DB.Manager.CompositeTables.IMessageGroupByMessageTypeClass
 {
        public MessageGroupByType()
        {
        }
}
[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Activatable(16777216u)]internal sealed class MessageMatchingViewInternal:global::WELNEFEN.DB.Manager.CompositeTables.IMessageMatchingViewClass
 {
        public MessageMatchingViewInternal()
        {
        }
}
[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Activatable(16777216u)]internal sealed partial class AttachmentThumbnail:global::WELNEFEN.DB.Manager.CompositeTables.IMSBAttachmentClass
 {
public global::System.Uri IgnoreProp_ThumbnailPathURI
		{
			get
			{
				return !string.IsNullOrWhiteSpace(ThumbnailPath) ? new  Uri(ThumbnailPath) : null;
			}
		}
public AttachmentThumbnail()
        {
        }
}
[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Activatable(16777216u)]internal sealed class ScalarValues:global::WELNEFEN.DB.Manager.CompositeTables.IScalarValuesClass
 {
        public ScalarValues()
        {
        }
}
[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Activatable(16777216u)]internal sealed class SearchConversationViewInternal:global::WELNEFEN.DB.Manager.CompositeTables.ISearchConversationViewClass
 {
        public SearchConversationViewInternal()
        {
        }
}
[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Activatable(16777216u)][global::Windows.Foundation.Metadata.Activatable(typeof(global::WELNEFEN.DB.Manager.CompositeTables.IGroupByCountOnEmotIconFactory), 16777216u)]internal sealed partial class EmoticonCountItem:global::System.ComponentModel.INotifyPropertyChanged, global::WELNEFEN.DB.Manager.CompositeTables.IGroupByCountOnEmotIconClass
 {
        private int _emoticonCount;

        private string _OTTProfileId = string.Empty;

        private string _SmallEmoticonAssetPath = "";
        public EmoticonCountItem()
        {
        }
public EmoticonCountItem([global::System.Runtime.InteropServices.In] string emoticon, [global::System.Runtime.InteropServices.In] string emoticonImagePath)
		{
			_OTTProfileId = string.Empty;
			_SmallEmoticonAssetPath = "";

            Emoticon = emoticon;
            SmallEmoticonAssetPath = emoticonImagePath;
        }
		public int EmoticonCount
		{
			get
			{
				return _emoticonCount;
			}
		}

		public string OTTProfileId
		{
			get
			{
				return _OTTProfileId;
			}
		}

		public string SmallEmoticonAssetPath
		{
			get
			{
				return _SmallEmoticonAssetPath;
			}
			private set
			{
				_SmallEmoticonAssetPath = value;
				RaisePropertyChanged("SmallEmoticonAssetPath");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void RaisePropertyChanged<T>(Expression<Func<T>> action)
		{
			string propertyName = GetPropertyName(action);
			RaisePropertyChanged(propertyName);
		}

		private static string GetPropertyName<T>(Expression<Func<T>> action)
		{
			return ((MemberExpression)action.Body).Member.Name;
		}

		public void RaisePropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
}
[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Activatable(16777216u)]internal sealed class SearchMessageViewInternal:global::WELNEFEN.DB.Manager.CompositeTables.ISearchMessageViewClass
 {
        public SearchMessageViewInternal()
        {
        }
}
[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Activatable(16777216u)]internal sealed class PayloadHeaderList:global::WELNEFEN.Global.Common.Data.IPayloadHeader, global::WELNEFEN.DB.Manager.CompositeTables.IGetChangedSinceClass
 {
        public PayloadHeaderList()
        {
        }
public global::System.Collections.Generic.IList<global::WELNEFEN.Global.Common.Data.ResponseHeader> Headers { get; set; }
}
}
