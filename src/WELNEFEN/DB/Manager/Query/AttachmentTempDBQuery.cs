/*
 * Reads from the temporary attachment store through one parameterless static method. It returns an
 * IVector of Int32 values rather than AttachmentTemp rows, so callers receive only integers and
 * must look up any other data separately.
 */
namespace WELNEFEN.DB.Manager.Query
{
	using global::System;
	using global::Windows.Foundation.Collections;

	[global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
	[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
	[global::Windows.Foundation.Metadata.Version(16777216u)]
	[global::Windows.Foundation.Metadata.Static(typeof(global::WELNEFEN.DB.Manager.Query.IAttachmentTempDBQueryStatic), 16777216u)]
	public sealed class AttachmentTempDBQuery :
		global::WELNEFEN.DB.Manager.Query.IAttachmentTempDBQueryClass,
		global::Windows.Foundation.IStringable
	{
		public static extern global::Windows.Foundation.Collections.IVector<int> GetAttachment();

		extern global::System.String global::Windows.Foundation.IStringable.ToString();
	}
}
