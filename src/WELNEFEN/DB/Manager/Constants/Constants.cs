using WELNEFEN.DB.SQLiteWrapper;

namespace WELNEFEN.DB.Manager.Constants
{
    public static class LocalConstants
    {
        /// <summary>
        /// A const is copied into every assembly that uses it, so those assemblies keep the old
        /// name until they are rebuilt.
        /// </summary>
        public const string DB_NAME = ConnectionManager.DBFileName;
    }

    public static class DataBaseManagerConstants
    {
        public const int SUCCESS_CODE = 0;
        public const int FAILURE_CODE = -1;

        // keys of the Settings table, as UserSettingsImpl writes them
        public const string Installed_App_Version = "INSTALLEDAPPVERSION";
        public const string FeaturesSupported = "FEATURESSUPPORTED";
        public const string IsLoginTokenEncrypted = "ISLOGINTOKENENCRYPTED";
    }
}
