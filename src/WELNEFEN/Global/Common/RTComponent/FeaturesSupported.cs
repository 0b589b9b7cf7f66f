/*
 * Keeps the set of supported features as ushort bit flags, stored as a string in user settings and
 * cached in a static field.
 */
using WELNEFEN.DB.Manager.Helper;
using System;

namespace WELNEFEN.Global.Common.RTComponent
{
    public sealed class FeaturesSupported
    {
        private static ushort _featureSupported = 0;
        public static ushort FeatureSupported
        {
            get
            {
                // Zero means nothing is loaded yet, so the settings are read again on each get
                // until a nonzero value appears.
                if (_featureSupported == 0)
                {
                    string featuresSupportedStr = UserSettingsImpl.FeatureSupported;

                    if (!String.IsNullOrEmpty(featuresSupportedStr))
                    {
                        _featureSupported = Convert.ToUInt16(featuresSupportedStr);
                    }
                }

                return _featureSupported;
            }
            set
            {
                // Merges with the stored value, so the setter adds flags but never clears them.
                _featureSupported = Convert.ToUInt16(UserSettingsImpl.FeatureSupported);
                _featureSupported = Convert.ToUInt16(_featureSupported | value);
                UserSettingsImpl.FeatureSupported = _featureSupported.ToString();
            }
        }

        public static bool CheckIfFeatureSupported(WELNEFEN.Global.Common.Enums.FeaturesSupported _featureEnum)
        {
            // Every bit of the enum value must be set. With flags 5, feature 4 gives true and
            // feature 6 gives false.
            if ((FeatureSupported & Convert.ToUInt16(_featureEnum)) == Convert.ToUInt16(_featureEnum))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
