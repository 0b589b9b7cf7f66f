/*
 * Reads attachments through static WinRT methods and returns either plain Attachment rows or
 * composite MSBAttachment records. Lookups are keyed by conversation id, message id, OTT message
 * id (a string) or attachment id. The ...FullMSB variants take no conversation id, so they are not
 * narrowed to one conversation. Only GetAttachmentByAttachmentId returns a single object; the
 * other row lookups return an IVector, and the size and count methods return scalars.
 */
namespace WELNEFEN.DB.Manager.Query
{
	using global::System;
	using global::WELNEFEN.DB.Manager.CompositeTables;
	using global::WELNEFEN.DB.Manager.Tables;
	using global::WELNEFEN.Global.Common.Enums;
	using global::Windows.Foundation.Collections;

	[global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
	[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
	[global::Windows.Foundation.Metadata.Version(16777216u)]
	[global::Windows.Foundation.Metadata.Static(typeof(global::WELNEFEN.DB.Manager.Query.IAttachmentDBQueryStatic), 16777216u)]
	public sealed class AttachmentDBQuery :
		global::WELNEFEN.DB.Manager.Query.IAttachmentDBQueryClass,
		global::Windows.Foundation.IStringable
	{
		public static extern global::Windows.Foundation.Collections.IVector<global::WELNEFEN.DB.Manager.CompositeTables.MSBAttachment> GetAllAttachments(int ConversationId);

		public static extern global::WELNEFEN.DB.Manager.Tables.Attachment GetAttachmentByAttachmentId(int attachmentId);

		public static extern global::Windows.Foundation.Collections.IVector<global::WELNEFEN.DB.Manager.Tables.Attachment> GetAttachmentByMessageId(int messageId);

		public static extern global::Windows.Foundation.Collections.IVector<global::WELNEFEN.DB.Manager.Tables.Attachment> GetAttachmentByOTTMessageId(string OTTMessageId);

		/// <summary>
		/// Pairs with GetAttachmentsForOthers below, which adds a ConversationId; both take an
		/// AttachmentType argument.
		/// </summary>
		public static extern global::Windows.Foundation.Collections.IVector<global::WELNEFEN.DB.Manager.CompositeTables.MSBAttachment> GetAttachmentsForOthersFullMSB(global::WELNEFEN.Global.Common.Enums.AttachmentType attachementType);

		public static extern global::Windows.Foundation.Collections.IVector<global::WELNEFEN.DB.Manager.CompositeTables.MSBAttachment> GetAttachmentsForOthers(int ConversationId, global::WELNEFEN.Global.Common.Enums.AttachmentType attachementType);

		public static extern global::Windows.Foundation.Collections.IVector<global::WELNEFEN.DB.Manager.CompositeTables.MSBAttachment> GetAttachmentsForPhotosAndVideosForFullMSB();

		public static extern global::Windows.Foundation.Collections.IVector<global::WELNEFEN.DB.Manager.CompositeTables.MSBAttachment> GetAttachmentsForPhotosAndVideos(int ConversationId);

		/// <summary>
		/// The size comes back as a float, not an integer.
		/// </summary>
		public static extern float GetAttachmentSizeByMessageId(int messageId);

		public static extern global::Windows.Foundation.Collections.IVector<global::WELNEFEN.DB.Manager.CompositeTables.MSBAttachment> GetAttachments(int ConversationId, global::WELNEFEN.Global.Common.Enums.AttachmentType AttachmentType);

		/// <summary>
		/// WinRT metadata needs a distinct name for each overload. GetMessageAttachmentsCount1 and
		/// GetMessageAttachmentsCount2 are those names, and languages without overloading call the
		/// methods by them, so renaming these strings changes the API those callers see.
		/// </summary>
		[global::Windows.Foundation.Metadata.Overload("GetMessageAttachmentsCount1")]
		public static extern int GetMessageAttachmentsCount();

		/// <summary>
		/// Adds a message UID and a forThumbnail flag to the parameterless overload above.
		/// </summary>
		[global::Windows.Foundation.Metadata.Overload("GetMessageAttachmentsCount2")]
		public static extern int GetMessageAttachmentsCount(int messageUID, bool forThumbnail);

		extern global::System.String global::Windows.Foundation.IStringable.ToString();
	}
}
