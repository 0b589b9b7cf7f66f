// The data layer's logic names these tables XRecord; the projection's classes hold them under their own names.
global using SettingsRecord = WELNEFEN.DB.Manager.Tables.Settings;
global using ProfileRecord = WELNEFEN.DB.Manager.Tables.Profile;
global using ThemeRecord = WELNEFEN.DB.Manager.Tables.Theme;
global using ThemeRecipientRecord = WELNEFEN.DB.Manager.Tables.ThemeRecipient;
global using VCardRecord = WELNEFEN.DB.Manager.Tables.VCard;
global using VCardPropertyRecord = WELNEFEN.DB.Manager.Tables.VCardProperty;
global using VCardQueueRecord = WELNEFEN.DB.Manager.Tables.VCardQueue;
global using LinkPreviewRecord = WELNEFEN.DB.Manager.Tables.LinkPreview;
global using LinkQueueRecord = WELNEFEN.DB.Manager.Tables.LinkQueue;
global using EnrollmentInfoRecord = WELNEFEN.DB.Manager.Tables.EnrollmentInfo;
global using WELNEFENContactRecord = WELNEFEN.DB.Manager.Tables.WELNEFENContact;
global using SyncSnapshotRecord = WELNEFEN.DB.Manager.Tables.SyncSnapshot;
global using OttSyncSnapshotRecord = WELNEFEN.DB.Manager.Tables.OTTSyncSnapshot;
