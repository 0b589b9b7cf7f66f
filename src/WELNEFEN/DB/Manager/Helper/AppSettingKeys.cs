namespace WELNEFEN.DB.Manager.Helper
{
    internal static class AppSettingKeys
    {
        /// <summary>
        /// Both the getter and the setter of IsMulticoloredOrGray use this key, so they read and
        /// write the same row.
        /// </summary>
        public const string IsMultiColoredOrGray = "ISMULTICOLOREDORGRAY";
    }
}
