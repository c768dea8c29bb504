/*
 * Turns the firmware version reply of a gauge into a version text, then into one integer that can
 * be compared. GetVersionString picks a parser by marker text in the reply: "DM32X" first, then
 * "solo", and otherwise the plain DM32 layout. Each parser catches its own exceptions, logs them
 * and returns a fixed default text. GetDM32VersionNumeric folds major, minor and build into one
 * number. It caches that number per input string in a static dictionary guarded by a lock, so all
 * threads share one cache.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DM32SDKBase
{
    public sealed class DM32FirmwareHelpers
    {
        /// <summary>
        /// Maps each exact input string to its number and is never cleared; a failed parse is
        /// stored too, as 100000.
        /// </summary>
        private static readonly Dictionary<string, int> _versions = new Dictionary<string, int>();

        private static readonly object _versionsLocker = new object();

        private static readonly char[] alpha = { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K',
            'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z' };

        /// <summary>
        /// Matching is case-sensitive, and the reply must not be null, since Contains is called on
        /// it directly.
        /// </summary>
        public static string GetVersionString(string opcodeResponseString)
        {
            if (opcodeResponseString.Contains("DM32X"))
                return GetDM32XVersionString(opcodeResponseString);
            if (opcodeResponseString.Contains("solo"))
                return GetSoloVersionString(opcodeResponseString);
            return GetDM32VersionString(opcodeResponseString);
        }

        private static string GetDM32VersionString(string opcodeResponseString)
        {
            var version = "1.0.0";

            try
            {
                var versionIndex = opcodeResponseString.IndexOf("Version", StringComparison.Ordinal);
                var startVersion = (versionIndex + "Version".Length) + 1;
                var buildIndex = opcodeResponseString.IndexOf("Build", StringComparison.Ordinal);

                if (versionIndex > -1)
                {
                    var strVersion = String.Empty;
                    var strBuild = String.Empty;

                    // Without "Build", the version runs up to the next space. If no space follows,
                    // IndexOf gives -1, Substring throws and the default "1.0.0" is kept.
                    if (buildIndex < 0)
                    {
                        var endVersion = opcodeResponseString.IndexOf(" ", startVersion);
                        strVersion = opcodeResponseString.Substring(startVersion, endVersion - startVersion);
                        strBuild = "Unknown";
                    }
                    else
                    {
                        // The version is the text between the two markers with its spaces removed.
                        // The build runs from after "Build " up to the next space. For "Version 3
                        // Build 7 " this gives "3" and "7", and so "3.0 Build 7". A build with no
                        // space after it makes the length negative, and the default is returned.
                        strVersion = opcodeResponseString.Substring(startVersion, buildIndex - startVersion).Replace(" ", "");
                        var startIndex = buildIndex + "Build".Length + 1;
                        var length = opcodeResponseString.IndexOf(' ', buildIndex + "Build".Length + 1) - startIndex;
                        strBuild = opcodeResponseString.Substring(startIndex, length);
                    }

                    // A bare major number gains ".0" so that the later split finds a minor part.
                    if (!strVersion.Contains(".")) strVersion += ".0";

                    version = strVersion + " Build " + strBuild;
                }
            }
            catch (Exception ex)
            {
                DM32ManagerBase.Logger.LogDebugMessage("DM32FirmwareHelpers.GetVersionString - EXCEPTION: " +
                    ex.Message);
            }

            return version;
        }

        private static string GetDM32XVersionString(string opcodeResponseString)
        {
            var version = "1.0.0";

            try
            {
                // Takes the text from one character past the lower-case "version" up to the first
                // '|', then drops spaces: "DM32X version 2.1 |" gives "2.1". With no '|' the
                // length is negative and "1.0.0" is returned.
                var x = opcodeResponseString.IndexOf("version", StringComparison.Ordinal) + "version".Length + 1;
                var y = opcodeResponseString.IndexOf('|') - x;
                version = opcodeResponseString.Substring(x, y).Replace(" ", "");
            }
            catch (Exception ex)
            {
                DM32ManagerBase.Logger.LogDebugMessage("DM32FirmwareHelpers.GetDM32XVersionString - EXCEPTION: " + ex.Message);
            }

            return version;
        }

        private static string GetSoloVersionString(string opcodeResponseString)
        {
            var version = "0.0";

            try
            {
                var versionIndex = opcodeResponseString.IndexOf("Version", StringComparison.Ordinal);
                var startVersion = (versionIndex + "Version".Length) + 1;
            }
            catch (Exception ex)
            {
                DM32ManagerBase.Logger.LogDebugMessage("DM32FirmwareHelpers.GetSoloVersionString - EXCEPTION: " + ex.Message);
            }

            return version;
        }

        /// <summary>
        /// Null or empty input is treated as "1.0.0", which encodes as 100000.
        /// </summary>
        public static int GetDM32VersionNumeric(string versionString)
        {
            if (String.IsNullOrEmpty(versionString)) versionString = "1.0.0";

            var output = 0;

            lock (_versionsLocker)
            {
                if (_versions.ContainsKey(versionString))
                {
                    output = _versions[versionString]; // Version already cached, return.
                }

                else
                {
                    var tempVersion = versionString;

                    if (versionString.Contains("Version"))
                    {
                        tempVersion = GetVersionString(versionString);
                    }

                    // Tested on the parsed string, so any " Build " it holds, including the one
                    // added for a reply without a build marker, is turned into a dot. For example,
                    // "3.4 Build 12" becomes "3.4.12".
                    if (tempVersion.Contains("Build"))
                    {
                        tempVersion = tempVersion.Replace(" Build ", ".");
                    }

                    try
                    {
                        // Parts after the third are ignored. Fewer than three parts, or a major or
                        // minor that is not a number, ends in the catch below with 100000.
                        var temp = tempVersion.Split('.');

                        var major = Convert.ToInt32(temp[0]);
                        var minor = Convert.ToInt32(temp[1]);
                        var build = 0;
                        var buildString = temp[2];

                        if (buildString.Contains("Unknown"))
                        {
                            buildString = "0";
                        }

                        // A letter suffix on the build is cut off, in either case: "12B1" and
                        // "12b1" both give 12.
                        var charIndex = buildString.ToUpperInvariant().IndexOfAny(alpha);

                        // With no letter in the build, every non-digit is stripped, so "7)" reads
                        // as 7. A build that strips to nothing, or one that starts with a letter
                        // and is cut to an empty string, makes Convert.ToInt32 throw and yields
                        // 100000.
                        if (charIndex < 0)
                        {
                            build = Convert.ToInt32(Regex.Replace(buildString, @"[^0-9]", ""));
                        }

                        else
                        {
                            build = Convert.ToInt32(buildString.Substring(0, charIndex));
                        }

                        // Major weighs 100000 and minor 1000, so "3.0.7" gives 300007. The numbers
                        // keep their order only while minor stays below 100 and build below 1000.
                        output = (major * 100000) + (minor * 1000) + build;
                    }

                    catch
                    {
                        output = 100000;
                    }

                    try
                    {
                        // The key is the original input, not the parsed text, so a full reply and
                        // its parsed form are cached under separate keys.
                        _versions.Add(versionString, output);
                    }
                    catch (IndexOutOfRangeException) { }
                    catch (ArgumentException) { }
                }
            }

            return output;
        }
    }
}
