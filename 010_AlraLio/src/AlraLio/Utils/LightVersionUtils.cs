using System;
using Tools;

namespace AlraLio.Utils
{
    public static class LightVersionUtils
    {
        /// <summary>
        /// True when the full (Pro) edition is not unlocked by the licence.
        /// </summary>
        public static bool IsLightVersion()
        {
            return !LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.TESEO_SUITE_PRO);
        }
    }
}
