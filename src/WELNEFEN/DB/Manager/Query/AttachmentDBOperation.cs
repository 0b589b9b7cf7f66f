/*
 * Writes attachment rows through static methods. They insert an Attachment, update one matched by
 * its attachment id, or change only the AttachmentType of the row with a given id, and each
 * reports its outcome as a Boolean. AttachmentDBQuery returns the same Attachment type.
 */
namespace WELNEFEN.DB.Manager.Query
{
	using global::System;
	using global::WELNEFEN.DB.Manager.Tables;
	using global::WELNEFEN.Global.Common.Enums;
	using global::Windows.Foundation.Collections;

	[global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
	[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
	[global::Windows.Foundation.Metadata.Version(16777216u)]
	[global::Windows.Foundation.Metadata.Static(typeof(global::WELNEFEN.DB.Manager.Query.IAttachmentDBOperationStatic), 16777216u)]
	public sealed class AttachmentDBOperation :
		global::WELNEFEN.DB.Manager.Query.IAttachmentDBOperationClass,
		global::Windows.Foundation.IStringable
	{
		public static extern bool InsertAttachment(global::WELNEFEN.DB.Manager.Tables.Attachment attachment);

		public static extern bool UpdateAttachmentByAttachmentId(global::WELNEFEN.DB.Manager.Tables.Attachment attachment);

		/// <summary>
		/// Takes the new type first and the attachment id second, the reverse of the order in the
		/// method name.
		/// </summary>
		public static extern bool UpdateAttachmentTypeByAttachmentId(global::WELNEFEN.Global.Common.Enums.AttachmentType type, int attachmentId);

		extern global::System.String global::Windows.Foundation.IStringable.ToString();
	}
}
