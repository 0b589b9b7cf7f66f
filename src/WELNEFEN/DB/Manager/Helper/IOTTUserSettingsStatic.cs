/*
 * Declares the static members of OTTUserSettings as a Windows Runtime interface exclusive to that
 * class: settable scalar properties, two get-only string vectors, and two methods that apply
 * default values after provisioning and return a bool.
 */
namespace WELNEFEN.DB.Manager.Helper
{/// <summary>Provides access to the static members of the <see cref="WELNEFEN.DB.Manager.Helper.OTTUserSettings" /> class.</summary>
[global::Windows.Foundation.Metadata.ExclusiveTo(typeof(OTTUserSettings))][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Guid(2620295738u, 30369, 20928, 80, 28, 241, 135, 139, 172, 242, 56)]internal interface IOTTUserSettingsStatic
{
string MqttSSLProtocolType { get; [param: global::System.Runtime.InteropServices.In]set; }
/// <summary>
/// Uses the Windows Runtime DateTime struct, not System.DateTime.
/// </summary>
global::Windows.Foundation.DateTime NextProvisionRetryDate { get; [param: global::System.Runtime.InteropServices.In]set; }
int OTTActiveDeviceHeader { get; [param: global::System.Runtime.InteropServices.In]set; }
string OTTAddressBookURI { get; [param: global::System.Runtime.InteropServices.In]set; }
string OTTAPIBrokerHostURI { get; [param: global::System.Runtime.InteropServices.In]set; }
string OTTBrokerHostName { get; [param: global::System.Runtime.InteropServices.In]set; }
int OTTBrokerHostPort { get; [param: global::System.Runtime.InteropServices.In]set; }
long OTTDefaultImageMaxSize { get; [param: global::System.Runtime.InteropServices.In]set; }
bool OTTIsBrokerChannelSecured { get; [param: global::System.Runtime.InteropServices.In]set; }
/// <summary>
/// Get-only, so callers change the vector's contents in place rather than replacing it; the same
/// holds for OTTSmsLongCodes.
/// </summary>
global::Windows.Foundation.Collections.IVector<string> OTTPinLongCodes { get; }
global::Windows.Foundation.Collections.IVector<string> OTTSmsLongCodes { get; }
/// <summary>
/// Takes the same arguments as SetAppOTTDefaultValuesAfterProvision, plus a leading login token.
/// </summary>
bool SetAppDefaultValuesAfterProvision([global::System.Runtime.InteropServices.In] string loginToken, [global::System.Runtime.InteropServices.In] string deviceMDNWithCountryCode, [global::System.Runtime.InteropServices.In] string deviceName, [global::System.Runtime.InteropServices.In] string appInstalledVer);
bool SetAppOTTDefaultValuesAfterProvision([global::System.Runtime.InteropServices.In] string deviceMDNWithCountryCode, [global::System.Runtime.InteropServices.In] string deviceName, [global::System.Runtime.InteropServices.In] string appInstalledVer);
}
}
