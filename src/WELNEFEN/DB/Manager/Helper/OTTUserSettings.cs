/*
 * Exposes OTT connection and provisioning settings as static members of a sealed WinRT class whose
 * static interface is IOTTUserSettingsStatic. ThreadingModel.Both together with Agile marshaling
 * lets the class be used from any thread without apartment marshaling. Its two
 * SetApp...AfterProvision methods have the same names and signatures as those on UserSettings.
 */
namespace WELNEFEN.DB.Manager.Helper
{
	using global::System;

	[global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
	[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
	[global::Windows.Foundation.Metadata.Version(16777216u)]
	[global::Windows.Foundation.Metadata.Static(typeof(global::WELNEFEN.DB.Manager.Helper.IOTTUserSettingsStatic), 16777216u)]
	public sealed class OTTUserSettings :
		global::WELNEFEN.DB.Manager.Helper.IOTTUserSettingsClass,
		global::Windows.Foundation.IStringable
	{
		public static extern string MqttSSLProtocolType
		{
			get;
			set;
		}

		public static extern global::Windows.Foundation.DateTime NextProvisionRetryDate
		{
			get;
			set;
		}

		public static extern int OTTActiveDeviceHeader
		{
			get;
			set;
		}

		public static extern string OTTAddressBookURI
		{
			get;
			set;
		}

		public static extern string OTTAPIBrokerHostURI
		{
			get;
			set;
		}

		public static extern string OTTBrokerHostName
		{
			get;
			set;
		}

		/// <summary>
		/// Held as Int32, unlike ServerPort in UserSettings, which is a String.
		/// </summary>
		public static extern int OTTBrokerHostPort
		{
			get;
			set;
		}

		public static extern long OTTDefaultImageMaxSize
		{
			get;
			set;
		}

		public static extern bool OTTIsBrokerChannelSecured
		{
			get;
			set;
		}

		/// <summary>
		/// OTTPinLongCodes and OTTSmsLongCodes have no setter, so the list itself cannot be
		/// replaced through this class. Only the IVector's own methods can change its contents.
		/// </summary>
		public static extern global::Windows.Foundation.Collections.IVector<string> OTTPinLongCodes
		{
			get;
		}

		public static extern global::Windows.Foundation.Collections.IVector<string> OTTSmsLongCodes
		{
			get;
		}

		public static extern bool SetAppDefaultValuesAfterProvision(string loginToken, string deviceMDNWithCountryCode, string deviceName, string appInstalledVer);

		public static extern bool SetAppOTTDefaultValuesAfterProvision(string deviceMDNWithCountryCode, string deviceName, string appInstalledVer);

		extern global::System.String global::Windows.Foundation.IStringable.ToString();
	}
}
