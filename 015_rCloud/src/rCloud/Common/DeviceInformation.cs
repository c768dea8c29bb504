/*
 * Builds a "brand model: release" string from Android Build data on first access, caches it in a
 * static field and cuts it to 50 characters.
 */
using Android.OS;
using Android.Runtime;
using System;

namespace rCloud.Common
{
    public static class DeviceInformation
    {
        private static string _osVersion;
        public static string ModelAndOSVersion
        {
            get
            {
                // If building the string throws, the field stays empty and the next read tries
                // again.
                if (string.IsNullOrEmpty(_osVersion))
                {
                    try
                    {
                        _osVersion = $"{Build.Brand} {Build.Model}: {Build.VERSION.Release}";
                        if (_osVersion.Length > 50)
                        {
                            _osVersion = _osVersion.Substring(0, 50);
                        }
                    }
                    catch (Exception) { }                    
                }
                return _osVersion;
            }
        }
    }
}
