namespace WELNEFEN.DB.Manager
{[global::Windows.Foundation.Metadata.Guid(3563778777u, 18249, 22952, 106, 27, 218, 239, 144, 253, 187, 191)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.ExclusiveTo(typeof(VMADBConstants))]internal interface IVMADBConstantsStatic
{
/// <summary>
/// ExclusiveTo ties this interface to VMADBConstants alone. Every member returns a string, even
/// ones named like flags such as GetEnableSSL.
/// </summary>
string GetAddressBookLastUpdateDateTime();
string GetBrowseOffline();
Windows.Foundation.Collections.IVector<string> GetBrushNames();
Windows.Foundation.Collections.IVector<string> GetColorNames();
string GetDefaultRedBrush();
string GetEnableSSL();
string GetFullSyncBeginTime();
string GetFullSyncDone();
string GetFullSyncEndTime();
string GetIsDeviceDisconnected();
string GetIsNotificationOn();
string GetIsReceiveMsgSoundOn();
string GetIsSendMsgSoundOn();
string GetIsSignatureOn();
string GetModSequence();
string GetSecondayModSequence();
string GetSignatureText();
}[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Static(typeof(global::WELNEFEN.DB.Manager.IVMADBConstantsStatic), 16777216u)]public sealed class VMADBConstants:global::WELNEFEN.DB.Manager.IVMADBConstantsClass
{
/// <summary>
/// VMADBConstants declares no Activatable attribute, so WinRT exposes only these static members and
/// no instance can be activated.
/// </summary>
public static extern string GetAddressBookLastUpdateDateTime();

public static extern string GetBrowseOffline();

public static extern Windows.Foundation.Collections.IVector<string> GetBrushNames();

public static extern Windows.Foundation.Collections.IVector<string> GetColorNames();

public static extern string GetDefaultRedBrush();

public static extern string GetEnableSSL();

public static extern string GetFullSyncBeginTime();

public static extern string GetFullSyncDone();

public static extern string GetFullSyncEndTime();

public static extern string GetIsDeviceDisconnected();

public static extern string GetIsNotificationOn();

public static extern string GetIsReceiveMsgSoundOn();

public static extern string GetIsSendMsgSoundOn();

public static extern string GetIsSignatureOn();

public static extern string GetModSequence();

public static extern string GetSecondayModSequence();

public static extern string GetSignatureText();
}
/// <summary>Provides access to the static members of the <see cref="WELNEFEN.DB.Manager.VMADBManager" /> class.</summary>
[global::Windows.Foundation.Metadata.Guid(1369641857u, 46751, 21868, 78, 243, 103, 243, 111, 81, 240, 22)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.ExclusiveTo(typeof(VMADBManager))]internal interface IVMADBManagerStatic
{
/// <summary>
/// The result arrives through IAsyncOperation&lt;bool&gt; and must be awaited before the bool is
/// available.
/// </summary>
Windows.Foundation.IAsyncOperation<bool> CheckPreInstallationConditionsAsync();
/// <summary>
/// CreateSchema and DeleteAllDataFromAllTables are synchronous and return bool, so the calling
/// thread waits until each one finishes.
/// </summary>
bool CreateSchema();
bool DeleteAllDataFromAllTables();
/// <summary>Call this function to get the saved MDN.</summary>
/// <returns>Returns an AsyncOperation containing a string value representing the saved MDN.</returns>
Windows.Foundation.IAsyncOperation<string> GetSavedMDNAsync();
/// <summary>Determine whether the database exists.</summary>
/// <returns>Returns a Boolean value representing the result. 
///    true if the database exists. 
///    false if the database does not exist.</returns>
bool IsDatabaseExists();
}[global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)][global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)][global::Windows.Foundation.Metadata.Version(16777216u)][global::Windows.Foundation.Metadata.Activatable(16777216u)][global::Windows.Foundation.Metadata.Static(typeof(global::WELNEFEN.DB.Manager.IVMADBManagerStatic), 16777216u)]public sealed class VMADBManager:global::WELNEFEN.DB.Manager.IVMADBManagerClass
{
/// <summary>
/// VMADBManager is activatable with no arguments, and its statics are routed through
/// IVMADBManagerStatic.
/// </summary>
public extern VMADBManager();

public static extern global::Windows.Foundation.IAsyncOperation<bool> CheckPreInstallationConditionsAsync();

public static extern bool CreateSchema();

public static extern bool DeleteAllDataFromAllTables();

/// <summary>Call this function to get the saved MDN.</summary>
/// <returns>Returns an AsyncOperation containing a string value representing the saved MDN.</returns>
public static extern global::Windows.Foundation.IAsyncOperation<string> GetSavedMDNAsync();

/// <summary>Determine whether the database exists.</summary>
/// <returns>Returns a Boolean value representing the result. 
///    true if the database exists. 
///    false if the database does not exist.</returns>
public static extern bool IsDatabaseExists();
}
}
