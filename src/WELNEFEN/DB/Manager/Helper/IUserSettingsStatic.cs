/*
 * Declares the static members that WinRT metadata attaches to UserSettings. The ExclusiveTo
 * attribute ties this interface to that one class, and UserSettings names it back through its
 * Static attribute. Calls to UserSettings' static properties and methods therefore go through this
 * interface on the class's activation factory. It holds read/write settings typed as String,
 * Boolean, Int32, Int64, Double and Windows.Foundation.DateTime, plus three methods named for
 * provisioning. UserSettings declares the same members in the same order, so any member added,
 * removed or retyped here has to change there too.
 */
namespace WELNEFEN.DB.Manager.Helper
{
	using global::System;
	using global::System.Runtime.InteropServices;

	/// <summary>
	/// The Guid is the identifier callers use to ask for this interface. Changing it makes this a
	/// different interface to every caller built against the current identifier.
	/// </summary>
	[Guid("32F23CAF-EFF4-5D2C-7756-C2D42CCB046F")]
	[global::Windows.Foundation.Metadata.Version(16777216u)]
	[global::Windows.Foundation.Metadata.ExclusiveTo(typeof(global::WELNEFEN.DB.Manager.Helper.UserSettings))]
	internal interface IUserSettingsStatic
	{
		/// <summary>
		/// Time-like settings in this interface use three representations: String here and on
		/// several other ...Time members, Windows.Foundation.DateTime on AutoReplySetTime and the
		/// FullSync pair, and Int64 on the OTTFullSync pair, OTTSyncAnchor and
		/// PasswordRenewAfterTime. Conversions therefore have to be chosen per member.
		/// </summary>
		global::System.String AddressBookLastUpdateDateTime
		{
			get;
			set;
		}

		global::System.String AddressBookServerURL
		{
			get;
			set;
		}

		global::System.Boolean AutoDownloadAttachments
		{
			get;
			set;
		}

		global::System.Int32 AutoReplyDuration
		{
			get;
			set;
		}

		global::System.String AutoreplyLastModifiedTime
		{
			get;
			set;
		}

		global::System.String AutoReplyModifiedTime
		{
			get;
			set;
		}

		global::Windows.Foundation.DateTime AutoReplySetTime
		{
			get;
			set;
		}

		global::System.Boolean AutoUploadAttachments
		{
			get;
			set;
		}

		global::System.String BrowseOffline
		{
			get;
			set;
		}

		global::System.Int32 ClassicTheme
		{
			get;
			set;
		}

		/// <summary>
		/// Exposed only as a plain get/set pair; the interface has no operation that reads and
		/// advances the counter in one call.
		/// </summary>
		global::System.Int32 ClientMessageIdCounter
		{
			get;
			set;
		}

		/// <summary>
		/// CurrentTheme, ClassicTheme and DefaultTheme are plain Int32 values, and no enum type
		/// limits which numbers they may hold.
		/// </summary>
		global::System.Int32 CurrentTheme
		{
			get;
			set;
		}

		global::System.Int32 DefaultTheme
		{
			get;
			set;
		}

		global::System.String DeviceID
		{
			get;
			set;
		}

		global::System.String DevicePrefix
		{
			get;
			set;
		}

		global::System.String DeviceType
		{
			get;
			set;
		}

		global::System.String EmailAddress
		{
			get;
			set;
		}

		global::System.String EnableSSLKeyValue
		{
			get;
			set;
		}

		global::System.String FeatureSupported
		{
			get;
			set;
		}

		global::Windows.Foundation.DateTime FullSyncBeginTime
		{
			get;
			set;
		}

		global::System.Boolean FullSyncDone
		{
			get;
			set;
		}

		global::Windows.Foundation.DateTime FullSyncEndTime
		{
			get;
			set;
		}

		global::System.String InstalledAppVersion
		{
			get;
			set;
		}

		global::System.Boolean IsAccessVoilated
		{
			get;
			set;
		}

		global::System.Boolean IsAppActivated
		{
			get;
			set;
		}

		global::System.Boolean IsAutoReplyOn
		{
			get;
			set;
		}

		global::System.Boolean IsBackupDone
		{
			get;
			set;
		}

		/// <summary>
		/// Typed as String despite its Is prefix, like IsReceiveMsgSoundOn and IsSendMsgSoundOn, so
		/// callers read and write text here rather than a Boolean.
		/// </summary>
		global::System.String IsDeviceDisconnected
		{
			get;
			set;
		}

		global::System.Boolean IsEnableChatOn
		{
			get;
			set;
		}

		global::System.Boolean IsFolderEncrypted
		{
			get;
			set;
		}

		global::System.Boolean IsFullSyncStarted
		{
			get;
			set;
		}

		global::System.Boolean IsIncomingSoundNotificationOn
		{
			get;
			set;
		}

		global::System.Boolean IsLoginTokenEncrypted
		{
			get;
			set;
		}

		global::System.Boolean IsMulticoloredOrGray
		{
			get;
			set;
		}

		global::System.Boolean IsMuteConversationConfigurationOn
		{
			get;
			set;
		}

		global::System.Boolean IsOTTAutoreplyConfigured
		{
			get;
			set;
		}

		global::System.Boolean IsOTTProvisioned
		{
			get;
			set;
		}

		global::System.Boolean IsOutgoingSoundNotificationOn
		{
			get;
			set;
		}

		global::System.Boolean IsPrimary
		{
			get;
			set;
		}

		global::System.Boolean IsProvisionRequired
		{
			get;
			set;
		}

		global::System.String IsReceiveMsgSoundOn
		{
			get;
			set;
		}

		global::System.Boolean IsRestorePeopleAppDone
		{
			get;
			set;
		}

		global::System.Boolean IsRestoreRequired
		{
			get;
			set;
		}

		global::System.String IsSendMsgSoundOn
		{
			get;
			set;
		}

		global::System.Boolean IsServerConfigApplied
		{
			get;
			set;
		}

		global::System.Boolean IsShowMoreInfoInMessageInfo
		{
			get;
			set;
		}

		global::System.Boolean IsSignatureOn
		{
			get;
			set;
		}

		global::System.Boolean IsSyncOverWifiOnly
		{
			get;
			set;
		}

		global::System.Boolean IsToastNotificationOn
		{
			get;
			set;
		}

		global::System.Boolean IsTypingNotificationOn
		{
			get;
			set;
		}

		global::System.Boolean IsUIDMappingDone
		{
			get;
			set;
		}

		global::System.Int32 LastPinGeneratingCount
		{
			get;
			set;
		}

		global::System.String LastPinGeneratingTime
		{
			get;
			set;
		}

		global::System.String LoginToken
		{
			get;
			set;
		}

		global::System.String MDN
		{
			get;
			set;
		}

		global::System.String MDNCountryCode
		{
			get;
			set;
		}

		global::System.Int32 ModeSequence
		{
			get;
			set;
		}

		global::System.Int32 NewMessageCount
		{
			get;
			set;
		}

		global::System.String NickName
		{
			get;
			set;
		}

		global::System.Int64 OTTFullSyncBeginTime
		{
			get;
			set;
		}

		global::System.Boolean OTTFullSyncDone
		{
			get;
			set;
		}

		global::System.Int64 OTTFullSyncEndTime
		{
			get;
			set;
		}

		global::System.String OttMediaAutoDownloadMobileData
		{
			get;
			set;
		}

		global::System.String OttMediaAutoDownloadMobileDataRoaming
		{
			get;
			set;
		}

		global::System.String OttMediaAutoDownloadWifi
		{
			get;
			set;
		}

		/// <summary>
		/// Held as Int64, the same type as the OTTFullSync begin and end times.
		/// </summary>
		global::System.Int64 OTTSyncAnchor
		{
			get;
			set;
		}

		global::System.String OTTSyncURL
		{
			get;
			set;
		}

		global::System.Int64 PasswordRenewAfterTime
		{
			get;
			set;
		}

		global::System.String ProfileAvatar
		{
			get;
			set;
		}

		global::System.Int32 ProviderType
		{
			get;
			set;
		}

		/// <summary>
		/// The only property in this interface with a getter and no setter, so its value cannot be
		/// assigned through UserSettings.
		/// </summary>
		global::System.String ProvisionSubscriberId
		{
			get;
		}

		global::System.String ProvisionURL
		{
			get;
			set;
		}

		global::System.String PushNotificationURI
		{
			get;
			set;
		}

		global::System.String RecentEmojis
		{
			get;
			set;
		}

		global::System.String RootAttachmentPath
		{
			get;
			set;
		}

		global::System.String SecondaryEmailAddress
		{
			get;
			set;
		}

		global::System.Int32 SecondaryModeSequence
		{
			get;
			set;
		}

		global::System.String SecondaryPhoneNumbers
		{
			get;
			set;
		}

		global::System.Boolean SendMessageOverTelephonyOnRoaming
		{
			get;
			set;
		}

		/// <summary>
		/// Typed as String rather than Int32, so any numeric port has to be converted by the
		/// caller.
		/// </summary>
		global::System.String ServerPort
		{
			get;
			set;
		}

		global::System.String ServerURL
		{
			get;
			set;
		}

		global::System.Int32 Severity
		{
			get;
			set;
		}

		global::System.Boolean ShowUserMessageForSendingMessageOverTelephony
		{
			get;
			set;
		}

		global::System.String SignatureText
		{
			get;
			set;
		}

		/// <summary>
		/// The only Double member in the interface.
		/// </summary>
		global::System.Double SplitterWidth
		{
			get;
			set;
		}

		global::System.String TTL
		{
			get;
			set;
		}

		global::System.String WebAddressBookURL
		{
			get;
			set;
		}

		global::System.String WebAddressLastUpdateTime
		{
			get;
			set;
		}

		/// <summary>
		/// Takes a login token, the device MDN with country code, the device name and the installed
		/// app version, and reports its outcome only as a Boolean. The OTT variant below takes the
		/// same arguments except the login token.
		/// </summary>
		global::System.Boolean SetAppDefaultValuesAfterProvision(global::System.String loginToken, global::System.String deviceMDNWithCountryCode, global::System.String deviceName, global::System.String appInstalledVer);

		global::System.Boolean SetAppOTTDefaultValuesAfterProvision(global::System.String deviceMDNWithCountryCode, global::System.String deviceName, global::System.String appInstalledVer);

		/// <summary>
		/// Takes no arguments and returns void, so unlike the two methods above it gives callers no
		/// success flag.
		/// </summary>
		void SetDefaultOTTMediaDownloadSettings();
	}
}
