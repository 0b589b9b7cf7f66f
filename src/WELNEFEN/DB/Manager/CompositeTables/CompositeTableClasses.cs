/*
 * Holds plain row records for composite database query results: each class has a parameterless
 * constructor and read/write properties that can be filled one column at a time. The Windows
 * Runtime metadata attributes mark every class as activatable, agile and callable from any thread.
 * Two classes add behavior. AttachmentThumbnail builds a Uri from its stored thumbnail path each
 * time it is read. EmoticonCountItem implements INotifyPropertyChanged but raises the event by
 * itself only when its asset path is set. No class keeps static state or needs calls in a set
 * order.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using WELNEFEN.Global.Common.Enums;

namespace WELNEFEN.DB.Manager.CompositeTables
{[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Activatable(16777216u)]internal sealed class ConversationPrivacy:global::WELNEFEN.DB.Manager.CompositeTables.IConversationIsPrivateClass
 {
        public ConversationPrivacy()
        {
        }

        public int Id { get; set; }
        /// <summary>
        /// Stored as an int, not a bool, so whatever integer is assigned is kept as-is.
        /// </summary>
        public int IsPrivateGroup { get; set; }
}
/// <summary>
/// Pairs a MessageType value with an int count; both stay at the enum's zero value and 0 until
/// assigned.
/// </summary>
[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Activatable(16777216u)]internal sealed class MessageGroupByType:global::WELNEFEN.DB.Manager.CompositeTables.IMessageGroupByMessageTypeClass
 {
        public MessageGroupByType()
        {
        }

        public MessageType MessageType { get; set; }
        public int MessageTypeCount { get; set; }
}
/// <summary>
/// One property per column; unassigned DateTimeOffset properties such as CreatedOn and DeletedDate
/// stay at DateTimeOffset.MinValue, and unassigned strings stay null.
/// </summary>
[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Activatable(16777216u)]internal sealed class MessageMatchingViewInternal:global::WELNEFEN.DB.Manager.CompositeTables.IMessageMatchingViewClass
 {
        public MessageMatchingViewInternal()
        {
        }

        public int MessageId { get; set; }
        public int ConversationId { get; set; }
        public MessageType MessageType { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
        public string Body { get; set; }
        public DateTimeOffset DeletedDate { get; set; }
        public bool IsRead { get; set; }
        public MessageStatusType StatusType { get; set; }
        public int Priority { get; set; }
        public int MessageBoxType { get; set; }
        public bool IsLocked { get; set; }
        public int ErrorCode { get; set; }
        public string Sender { get; set; }
        public string Subject { get; set; }
        public int Size { get; set; }
        public string FailureCause { get; set; }
        public MessageSourceType SourceType { get; set; }
        public int ContentEncodingType { get; set; }
        public bool IsFromSecondary { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsSavedToStore { get; set; }
        public bool IsIncoming { get; set; }
        public bool IsSpamReported { get; set; }
        public string ToAddress { get; set; }
        public string LocalMessageId { get; set; }
        public int UID { get; set; }
        public string WELNEFENMessageId { get; set; }
        public string WELNEFENMessageDumpKey { get; set; }
        public string WifiStoreDumpKey { get; set; }
        public string Hash { get; set; }
        public bool IsMatched { get; set; }
        public int MessageDumpedType { get; set; }
}
[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Activatable(16777216u)]public sealed partial class AttachmentThumbnail:global::WELNEFEN.DB.Manager.CompositeTables.IMSBAttachmentClass
 {
/// <summary>
/// Computed on every read from ThumbnailPath, with no caching, so changing the path changes the
/// next Uri returned.
/// </summary>
public global::System.Uri IgnoreProp_ThumbnailPathURI
		{
			get
			{
				// Null, empty or whitespace-only paths give null instead of throwing. Any other
				// text goes to the single-argument Uri constructor, which accepts only absolute
				// URIs and throws UriFormatException on a relative path such as "thumbs/a.png".
				return !string.IsNullOrWhiteSpace(ThumbnailPath) ? new  Uri(ThumbnailPath) : null;
			}
		}
public AttachmentThumbnail()
        {
        }

        public int AttachmentId { get; set; }
        public AttachmentType AttachmentType { get; set; }
        public int MessageId { get; set; }
        public string ThumbnailPath { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string MIMEHeader { get; set; }
        public string Sender { get; set; }
        public DateTimeOffset Date { get; set; }
        public MessageStatusType StatusType { get; set; }
        public int ConversationId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string LinkText { get; set; }
        public string FavouriteIconPath { get; set; }
}
/// <summary>
/// Declares no properties, only the constructor.
/// </summary>
[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Activatable(16777216u)]internal sealed class ScalarValues:global::WELNEFEN.DB.Manager.CompositeTables.IScalarValuesClass
 {
        public ScalarValues()
        {
        }
}
/// <summary>
/// Like ScalarValues, this class carries no data members.
/// </summary>
[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Activatable(16777216u)]internal sealed class SearchConversationViewInternal:global::WELNEFEN.DB.Manager.CompositeTables.ISearchConversationViewClass
 {
        public SearchConversationViewInternal()
        {
        }
}
[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Activatable(16777216u)][global::Windows.Foundation.Metadata.Activatable(typeof(global::WELNEFEN.DB.Manager.CompositeTables.IGroupByCountOnEmotIconFactory), 16777216u)]public sealed partial class EmoticonCountItem:global::System.ComponentModel.INotifyPropertyChanged, global::WELNEFEN.DB.Manager.CompositeTables.IGroupByCountOnEmotIconClass
 {
        private int _emoticonCount;

        /// <summary>
        /// Starts empty rather than null, but the public setter of OTTProfileId still accepts null.
        /// </summary>
        private string _OTTProfileId = string.Empty;

        private string _SmallEmoticonAssetPath = "";
        public EmoticonCountItem()
        {
        }
/// <summary>
/// Takes the emoticon text and the image path used for SmallEmoticonAssetPath, which can only be
/// set here.
/// </summary>
public EmoticonCountItem([global::System.Runtime.InteropServices.In] string emoticon, [global::System.Runtime.InteropServices.In] string emoticonImagePath)
		{
			// Sets the same values as the field initializers, so both constructors start from an
			// empty profile id and asset path.
			_OTTProfileId = string.Empty;
			_SmallEmoticonAssetPath = "";

            Emoticon = emoticon;
            // Goes through the private setter and so raises PropertyChanged. During construction
            // no handler can be attached yet, so the null check in RaisePropertyChanged makes this
            // a no-op.
            SmallEmoticonAssetPath = emoticonImagePath;
        }
		public string Emoticon { get; set; }

		/// <summary>
		/// Setting this does not raise PropertyChanged, so bound views refresh only if a caller
		/// then invokes RaisePropertyChanged("EmoticonCount").
		/// </summary>
		public int EmoticonCount
		{
			get
			{
				return _emoticonCount;
			}
			set
			{
				_emoticonCount = value;
			}
		}

		/// <summary>
		/// Like EmoticonCount, this property raises no change notification by itself.
		/// </summary>
		public string OTTProfileId
		{
			get
			{
				return _OTTProfileId;
			}
			set
			{
				_OTTProfileId = value;
			}
		}

		public string SmallEmoticonAssetPath
		{
			get
			{
				return _SmallEmoticonAssetPath;
			}
			// Private, so after construction the asset path cannot change from outside the class.
			private set
			{
				_SmallEmoticonAssetPath = value;
				// The property name is passed as a literal, so renaming the property means
				// changing this string as well.
				RaisePropertyChanged("SmallEmoticonAssetPath");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Resolves a property-access lambda, for example () =&gt; EmoticonCount, to its name and
		/// raises the event with that name.
		/// </summary>
		private void RaisePropertyChanged<T>(Expression<Func<T>> action)
		{
			string propertyName = GetPropertyName(action);
			RaisePropertyChanged(propertyName);
		}

		private static string GetPropertyName<T>(Expression<Func<T>> action)
		{
			// The lambda body must be a direct member access. A body with a conversion, for
			// example a boxed int when T is object, is a UnaryExpression, and the cast throws
			// InvalidCastException.
			return ((MemberExpression)action.Body).Member.Name;
		}

		/// <summary>
		/// Public, so code that changes EmoticonCount or OTTProfileId can notify listeners by name.
		/// </summary>
		public void RaisePropertyChanged(string propertyName)
		{
			// With no subscribers the event field is null, so raising the event then does nothing.
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
}
[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Activatable(16777216u)]public sealed class SearchMessageViewInternal:global::WELNEFEN.DB.Manager.CompositeTables.ISearchMessageViewClass
 {
        public SearchMessageViewInternal()
        {
        }

        public int Id { get; set; }
        public int ConversationId { get; set; }
        public string Body { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
        public string Subject { get; set; }
        public string DisplayConversationId { get; set; }
}
/// <summary>
/// The constructor does not create a list, so Headers is null until assigned.
/// </summary>
[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Activatable(16777216u)]internal sealed class PayloadHeaderList:global::WELNEFEN.Global.Common.Data.IPayloadHeader, global::WELNEFEN.DB.Manager.CompositeTables.IGetChangedSinceClass
 {
        public PayloadHeaderList()
        {
        }
public global::System.Collections.Generic.IList<global::WELNEFEN.Global.Common.Data.ResponseHeader> Headers { get; set; }
}
}
