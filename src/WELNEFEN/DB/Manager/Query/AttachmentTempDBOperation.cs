/*
 * Writes to the temporary attachment store, whose row type is AttachmentTemp rather than
 * Attachment. One static method inserts a row and the other deletes by message id, and both return
 * a Boolean. This keeps temporary rows apart from the Attachment rows handled by
 * AttachmentDBOperation.
 */
namespace WELNEFEN.DB.Manager.Query
{
	using global::System;
	using global::WELNEFEN.DB.Manager.Tables;

	[global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
	[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
	[global::Windows.Foundation.Metadata.Version(16777216u)]
	[global::Windows.Foundation.Metadata.Static(typeof(global::WELNEFEN.DB.Manager.Query.IAttachmentTempDBOperationStatic), 16777216u)]
	public sealed class AttachmentTempDBOperation :
		global::WELNEFEN.DB.Manager.Query.IAttachmentTempDBOperationClass,
		global::Windows.Foundation.IStringable
	{
		public static extern bool DeleteAttachmentForMessageId(int MessageId);

		public static extern bool InsertAttachment(global::WELNEFEN.DB.Manager.Tables.AttachmentTemp attachmentTemp);

		extern global::System.String global::Windows.Foundation.IStringable.ToString();
	}
}
