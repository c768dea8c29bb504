/*
 * Holds fixed Base64 ciphertexts for live-service settings and web API routes, each returned
 * unchanged by a static getter, plus a routine that turns such a text back into a string with AES.
 * A caller reads a property, then passes its value with a key and an initialization vector to
 * StringFromScrambled. Results are not cached, so each use decrypts again.
 */
using System;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace IxlaNex
{
    /// <summary>
    /// Serves only as a container for the nested static classes; it holds no state.
    /// </summary>
    public static class SelsatoOnlineServiceAddresses
    {
        /// <summary>
        /// Groups the values for the live service; both getters return constant text, so reading
        /// them has no side effects.
        /// </summary>
        public static class Live
        {
            /// <summary>
            /// The getter returns ciphertext, not a usable address; pass it through
            /// StringFromScrambled before use.
            /// </summary>
            public static string RCloudServiceAddress
            {
                get
                {
                    return "mtLRBobTwCJXTrVwe6PkFo7UyVXyEazW1EWwPN5w7a+t1cdelsgXV0wqWXnIZ30N";
                }
            }

            public static string RCloudServiceApplicationKey
            {
                get
                {
                    return "HBcq4/SB62WPuxuTYKma5Pwh5loaMJV3ffwdiOsiYuCNaSApFybhypDCtqIOF9Pi";
                }
            }
        }

        /// <summary>
        /// Each getter returns one Base64 ciphertext for a route or query, and the plain route
        /// appears only after decryption.
        /// </summary>
        public static class WebApiRoutes
        {
            #region Excalibur Routes

            public static string ExcaliburGetFlowEPForFanRoute
            {
                get
                {
                    return "0BJcMDNt7mpb2YtIe4bwNXx+Vy6KxvRVNPMBHT7P7Xg=";
                }
            }

            public static string ExcaliburCalibrationBySerialNumberRoute
            {
                get
                {
                    return "dImIVs8DwBT0ld40lMPUPuauKWD0fYK59OcBU3vXk0l59xYzOHVZ4odHcRDLlcAO";
                }
            }

            public static string ExcaliburGaugeCalibrationBySerialNumberRoute
            {
                get
                {
                    return "TV99JeOEGE25h3N4S8hs2efUGbCQA7FcgiEzb9sVczHhn3ZepRJ5IhhF9xqYSxmt";
                }
            }

            public static string ExcaliburCheckBySerialNumberRoute
            {
                get
                {
                    return "cGb5jeDHrChYd6xo1Hg6TKZlU0XMHwaDGtOyCHTOEMQNUg5pmkQXXCX6KapRn6id";
                }
            }

            public static string ExcaliburGaugeCheckBySerialNumberRoute
            {
                get
                {
                    return "TV99JeOEGE25h3N4S8hs2WNdy47Eps9SPhtBxCAFkZznd/xr/IqHX++r6ERX8/2t";
                }
            }

            public static string AddErrorReportRouteNoPrefix
            {
                get
                {
                    return "6LXONHzfzPzOReGzSubgpAUfXNAL2Po/HdAwUKuypPE=";
                }
            }

            public static string QueryGetTestCountForFlowEPFan
            {
                get
                {
                    return "tDn5gJcphHRuuGk0yP5HR7x8QhB0pOTlMeeI3PpT4QlkfMZ0i0JZEG43BHPOheV4";
                }
            }
            #endregion

            /// <summary>
            /// Sits outside the region above but is read and decrypted the same way as the routes
            /// inside it.
            /// </summary>
            public static string QueryGetTestCountForTechnician
            {
                get
                {
                    return "tDn5gJcphHRuuGk0yP5HR4dI8pEcUFDRggEKQjXuLz5TYK0382cdVVMGrimctxfu";
                }
            }

            public static string QueryGetFactoryDefaultFlowEPFans
            {
                get
                {
                    return "24fu+1KW5TzHtHYT7nnhHuwAvajlu+qqonqpD5V3UA2NzkzKoRglIPwQHxK1KCIF";
                }
            }

            public static string AppVersionsPublished
            {
                get
                {
                    return "KbKrAHcP5MJihuCAn6g2JMR7OO/uMpkJqfEJ1PLXMcs=";
                }
            }

            public static string GetTechnicianLocationsStats
            {
                get
                {
                    return "EVLCFSMKR4BSsdvt24xiCWjGD8AGNMlWuIMBYKrzfxU=";
                }
            }

            public static string AccountLogin
            {
                get
                {
                    return "4upotyoLiz+qG14cMsUiaQ==";
                }
            }
        }

        /// <summary>
        /// Holds a single stateless decryption routine, so concurrent calls share nothing.
        /// </summary>
        public static class Scramble
        {
            /// <summary>
            /// Decrypts Base64 AES text with the default CBC mode and PKCS7 padding; complexKey's
            /// UTF-8 bytes form the key and lesserKey's form the IV, so they must encode to 16, 24
            /// or 32 bytes and exactly 16 bytes.
            /// </summary>
            public static string StringFromScrambled(string complexKey, string lesserKey, string scrambledBase64)
            {
                // An empty argument raises ArgumentNullException just as null does, so callers get
                // the same exception for both.
                if (complexKey == null || complexKey.Length <= 0)
                    throw new ArgumentNullException("complexKey");
                if (lesserKey == null || lesserKey.Length <= 0)
                    throw new ArgumentNullException("lesserKey");
                if (scrambledBase64 == null || scrambledBase64.Length <= 0)
                    throw new ArgumentNullException("scrambledBase64");

                // Declare the string used to hold the decrypted text.
                string plaintext = null;
                // Invalid Base64 throws FormatException here, before any crypto object exists;
                // valid input must decode to a whole number of 16-byte blocks.
                byte[] scrambled = Convert.FromBase64String(scrambledBase64);
                // CreateDecryptor throws CryptographicException when the key or IV byte length is
                // wrong, such as a 20-character ASCII key.
                using (AesCryptoServiceProvider aesCryptoServiceProvider = new AesCryptoServiceProvider())
                {
                    // Create the streams used for decryption.
                    ICryptoTransform decryptor = aesCryptoServiceProvider.CreateDecryptor(Encoding.UTF8.GetBytes(complexKey), Encoding.UTF8.GetBytes(lesserKey));
                    using (MemoryStream msDecrypt = new MemoryStream(scrambled))
                    {
                        // Read mode decrypts lazily as bytes are pulled, so a wrong key or damaged
                        // text usually surfaces as a padding CryptographicException during
                        // ReadToEnd.
                        using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                        {
                            // The reader decodes the plaintext bytes as UTF-8 by default and
                            // honours a byte-order mark if one is present.
                            using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                            {
                                // Read the decrypted bytes from the decrypting stream
                                // and place them in a string.
                                plaintext = srDecrypt.ReadToEnd();
                            }
                        }
                    }
                }
                // ReadToEnd never yields null, so a successful call returns a string, possibly
                // empty.
                return plaintext;
            }
        }

       }
}
