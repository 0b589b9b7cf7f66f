/*
 * Holds the app's per-user settings as static properties of a sealed WinRT class, together with
 * three methods named for provisioning. Every member is static and extern, so no state belongs to
 * an instance; all of it lives in the runtime implementation. The Static attribute binds these
 * members to IUserSettingsStatic, so the two lists must stay in step in name, type and accessors.
 * The class is Agile with ThreadingModel.Both and may be called from any thread, and nothing here
 * serializes concurrent writes to the same setting.
 */
namespace WELNEFEN.DB.Manager.Helper
{
	using global::System;

	[global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
	[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
	[global::Windows.Foundation.Metadata.Version(16777216u)]
	[global::Windows.Foundation.Metadata.Static(typeof(global::WELNEFEN.DB.Manager.Helper.IUserSettingsStatic), 16777216u)]
	public sealed class UserSettings :
		global::WELNEFEN.DB.Manager.Helper.IUserSettingsClass,
		global::Windows.Foundation.IStringable
	{
		/// <summary>
		/// The address-book and web-address-book settings each come as a URL plus a last-update
		/// time, and all four are held as strings.
		/// </summary>
		public static extern string AddressBookLastUpdateDateTime
		{
			get;
			set;
		}

		public static extern string AddressBookServerURL
		{
			get;
			set;
		}

		public static extern bool AutoDownloadAttachments
		{
			get;
			set;
		}

		/// <summary>
		/// An Int32 with no unit stated in its declaration. The auto-reply settings around it mix
		/// string times (AutoreplyLastModifiedTime, AutoReplyModifiedTime) with a DateTime
		/// (AutoReplySetTime).
		/// </summary>
		public static extern int AutoReplyDuration
		{
			get;
			set;
		}

		public static extern string AutoreplyLastModifiedTime
		{
			get;
			set;
		}

		public static extern string AutoReplyModifiedTime
		{
			get;
			set;
		}

		public static extern global::Windows.Foundation.DateTime AutoReplySetTime
		{
			get;
			set;
		}

		public static extern bool AutoUploadAttachments
		{
			get;
			set;
		}

		public static extern string BrowseOffline
		{
			get;
			set;
		}

		public static extern int ClassicTheme
		{
			get;
			set;
		}

		public static extern int ClientMessageIdCounter
		{
			get;
			set;
		}

		public static extern int CurrentTheme
		{
			get;
			set;
		}

		public static extern int DefaultTheme
		{
			get;
			set;
		}

		public static extern string DeviceID
		{
			get;
			set;
		}

		public static extern string DevicePrefix
		{
			get;
			set;
		}

		public static extern string DeviceType
		{
			get;
			set;
		}

		public static extern string EmailAddress
		{
			get;
			set;
		}

		public static extern string EnableSSLKeyValue
		{
			get;
			set;
		}

		public static extern string FeatureSupported
		{
			get;
			set;
		}

		/// <summary>
		/// The non-OTT full-sync window uses DateTime, while the OTT window starting at
		/// OTTFullSyncBeginTime uses Int64. Values cannot be copied between the two sets without a
		/// conversion.
		/// </summary>
		public static extern global::Windows.Foundation.DateTime FullSyncBeginTime
		{
			get;
			set;
		}

		public static extern bool FullSyncDone
		{
			get;
			set;
		}

		public static extern global::Windows.Foundation.DateTime FullSyncEndTime
		{
			get;
			set;
		}

		public static extern string InstalledAppVersion
		{
			get;
			set;
		}

		public static extern bool IsAccessVoilated
		{
			get;
			set;
		}

		public static extern bool IsAppActivated
		{
			get;
			set;
		}

		public static extern bool IsAutoReplyOn
		{
			get;
			set;
		}

		public static extern bool IsBackupDone
		{
			get;
			set;
		}

		public static extern string IsDeviceDisconnected
		{
			get;
			set;
		}

		public static extern bool IsEnableChatOn
		{
			get;
			set;
		}

		public static extern bool IsFolderEncrypted
		{
			get;
			set;
		}

		public static extern bool IsFullSyncStarted
		{
			get;
			set;
		}

		public static extern bool IsIncomingSoundNotificationOn
		{
			get;
			set;
		}

		public static extern bool IsLoginTokenEncrypted
		{
			get;
			set;
		}

		public static extern bool IsMulticoloredOrGray
		{
			get;
			set;
		}

		public static extern bool IsMuteConversationConfigurationOn
		{
			get;
			set;
		}

		public static extern bool IsOTTAutoreplyConfigured
		{
			get;
			set;
		}

		public static extern bool IsOTTProvisioned
		{
			get;
			set;
		}

		public static extern bool IsOutgoingSoundNotificationOn
		{
			get;
			set;
		}

		public static extern bool IsPrimary
		{
			get;
			set;
		}

		public static extern bool IsProvisionRequired
		{
			get;
			set;
		}

		public static extern string IsReceiveMsgSoundOn
		{
			get;
			set;
		}

		public static extern bool IsRestorePeopleAppDone
		{
			get;
			set;
		}

		public static extern bool IsRestoreRequired
		{
			get;
			set;
		}

		public static extern string IsSendMsgSoundOn
		{
			get;
			set;
		}

		public static extern bool IsServerConfigApplied
		{
			get;
			set;
		}

		public static extern bool IsShowMoreInfoInMessageInfo
		{
			get;
			set;
		}

		public static extern bool IsSignatureOn
		{
			get;
			set;
		}

		public static extern bool IsSyncOverWifiOnly
		{
			get;
			set;
		}

		public static extern bool IsToastNotificationOn
		{
			get;
			set;
		}

		public static extern bool IsTypingNotificationOn
		{
			get;
			set;
		}

		public static extern bool IsUIDMappingDone
		{
			get;
			set;
		}

		/// <summary>
		/// The pin count and LastPinGeneratingTime are separate properties, so reading both takes
		/// two calls, and nothing here makes them change together.
		/// </summary>
		public static extern int LastPinGeneratingCount
		{
			get;
			set;
		}

		public static extern string LastPinGeneratingTime
		{
			get;
			set;
		}

		public static extern string LoginToken
		{
			get;
			set;
		}

		public static extern string MDN
		{
			get;
			set;
		}

		public static extern string MDNCountryCode
		{
			get;
			set;
		}

		public static extern int ModeSequence
		{
			get;
			set;
		}

		public static extern int NewMessageCount
		{
			get;
			set;
		}

		public static extern string NickName
		{
			get;
			set;
		}

		public static extern long OTTFullSyncBeginTime
		{
			get;
			set;
		}

		public static extern bool OTTFullSyncDone
		{
			get;
			set;
		}

		public static extern long OTTFullSyncEndTime
		{
			get;
			set;
		}

		/// <summary>
		/// The three media auto-download settings are strings, one each for Wi-Fi, mobile data and
		/// roaming mobile data. SetDefaultOTTMediaDownloadSettings is the only member here named
		/// for their defaults.
		/// </summary>
		public static extern string OttMediaAutoDownloadMobileData
		{
			get;
			set;
		}

		public static extern string OttMediaAutoDownloadMobileDataRoaming
		{
			get;
			set;
		}

		public static extern string OttMediaAutoDownloadWifi
		{
			get;
			set;
		}

		public static extern long OTTSyncAnchor
		{
			get;
			set;
		}

		public static extern string OTTSyncURL
		{
			get;
			set;
		}

		public static extern long PasswordRenewAfterTime
		{
			get;
			set;
		}

		public static extern string ProfileAvatar
		{
			get;
			set;
		}

		public static extern int ProviderType
		{
			get;
			set;
		}

		/// <summary>
		/// Read-only here as in the interface; this class offers no way to assign it.
		/// </summary>
		public static extern string ProvisionSubscriberId
		{
			get;
		}

		public static extern string ProvisionURL
		{
			get;
			set;
		}

		public static extern string PushNotificationURI
		{
			get;
			set;
		}

		public static extern string RecentEmojis
		{
			get;
			set;
		}

		public static extern string RootAttachmentPath
		{
			get;
			set;
		}

		public static extern string SecondaryEmailAddress
		{
			get;
			set;
		}

		public static extern int SecondaryModeSequence
		{
			get;
			set;
		}

		public static extern string SecondaryPhoneNumbers
		{
			get;
			set;
		}

		public static extern bool SendMessageOverTelephonyOnRoaming
		{
			get;
			set;
		}

		public static extern string ServerPort
		{
			get;
			set;
		}

		public static extern string ServerURL
		{
			get;
			set;
		}

		public static extern int Severity
		{
			get;
			set;
		}

		public static extern bool ShowUserMessageForSendingMessageOverTelephony
		{
			get;
			set;
		}

		public static extern string SignatureText
		{
			get;
			set;
		}

		public static extern double SplitterWidth
		{
			get;
			set;
		}

		public static extern string TTL
		{
			get;
			set;
		}

		public static extern string WebAddressBookURL
		{
			get;
			set;
		}

		public static extern string WebAddressLastUpdateTime
		{
			get;
			set;
		}

		/// <summary>
		/// The Boolean it returns is the only outcome this method reports to its caller.
		/// </summary>
		public static extern bool SetAppDefaultValuesAfterProvision(string loginToken, string deviceMDNWithCountryCode, string deviceName, string appInstalledVer);

		public static extern bool SetAppOTTDefaultValuesAfterProvision(string deviceMDNWithCountryCode, string deviceName, string appInstalledVer);

		/// <summary>
		/// Declared here but not on OTTUserSettings, so the OTT media-download defaults are reached
		/// through this class.
		/// </summary>
		public static extern void SetDefaultOTTMediaDownloadSettings();

		/// <summary>
		/// Implemented explicitly, so it is reached only through IStringable, and the text it
		/// returns comes from the runtime implementation.
		/// </summary>
		extern global::System.String global::Windows.Foundation.IStringable.ToString();
	}
}
