namespace WELNEFEN.DB.Manager.Query
{[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Static(typeof(IOTTSyncSnapshotDBQueryStatic), 16777216u)]internal sealed class OTTSyncSnapshotDBQueryProjection:IOTTSyncSnapshotDBQueryClass
 {
}
}
