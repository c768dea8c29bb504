/*
 * Moves files between the device and Azure Blob Storage through its REST API, using one static
 * HttpClient. Uploads put a SAS token in the URL. Blob listings, which are used to download a
 * folder or to count its files, are signed with Shared Key: HMAC-SHA256 over the canonicalized
 * x-ms- headers and resource. Each blob is then fetched with a plain GET that sends no auth
 * header. Every public entry point returns early when App.IsOnline is false. Most failures are
 * logged and swallowed, and the caller sees only a bool, a count or nothing.
 */
using rCloud.DataManagement;
using rCloudMobile.Droid;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using rCloudMobile.Droid.Services;
using AutoTest.Droid;
using LocalStorageAccess;

namespace rCloud.Services
{
    public static class SelsatoStorageManager
    {
        /// <summary>
        /// Prefixed to messages of exceptions passed to LogAppException, so logs show which class
        /// failed.
        /// </summary>
        const string CLASSNAME = "SelsatoStorageManager";

        
        /// <summary>
        /// Reads the whole local file into memory and then PUTs it as a block blob to
        /// containerUrl/destFileName?sasToken. Returns true only for a success status; a read
        /// failure, an empty file or a failed request returns false.
        /// </summary>
        public static async Task<bool> UploadBlobRestApi(string localFilePath, string destFileName, string containerUrl,string sasToken)
        {
            if (!App.IsOnline) return false;
            bool success = false;
            byte[] content = null;
            int contentLength = 0;

            FileStream readStream = null;
            MemoryStream memStream = null;
            try
            {
                readStream = File.OpenRead(localFilePath);
                memStream = new MemoryStream();
                await readStream.CopyToAsync(memStream);

                byte[] memByteArray = memStream.ToArray();
                if (memByteArray != null && memByteArray.Length > 0)
                {
                    content = memByteArray;
                    contentLength = memByteArray.Length;
                } 
            }
            catch (Exception ex)
            {
                App.LogDebugMessage(ex.Message);
                success = false;
            }
            finally
            {
                readStream?.Dispose();
                memStream?.Dispose();
            }
            
            // A zero-length or unreadable file never reaches the network, so an empty file reports
            // failure.
            if (contentLength > 0)
            {
                // The token is appended raw after "?", so it must be the query string without its
                // own leading "?" and already URL-encoded.
                string uploadEndPoint = containerUrl + "/" + destFileName + "?" + sasToken;

                // The "R" format gives the RFC 1123 form that the x-ms-date header requires, and
                // InvariantCulture keeps the day and month names in English.
                string formattedDate = DateTime.UtcNow.ToString("R", CultureInfo.InvariantCulture);
                
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Put, uploadEndPoint);
                request.Headers.Add("x-ms-date", formattedDate);
                request.Headers.Add("x-ms-version", "2015-04-05");
                request.Headers.Add("x-ms-blob-type", "BlockBlob"); // tells api we're adding a blob

                // set file content into http request content
                request.Content = new ByteArrayContent(content); // Microsoft.Net.Http bcl

                // this is necessary, required by api when file content is added to the request content
                request.Content.Headers.ContentLength = contentLength; // assign content length from retrieval above

                HttpResponseMessage response = null;
                try
                {
                    response = await _storageClient.SendAsync(request);
                    if (response?.IsSuccessStatusCode ?? false)
                    {
                        success = true;
                    }
                }
                catch (Exception ex) 
                {
                    App.LogDebugMessage(ex.Message);
                    success = false;
                }
                finally {
                    // Disposing the request also disposes the ByteArrayContent attached to it.
                    response?.Dispose();
                    request?.Dispose();
                }
            }

            return success;
        }
        
        /// <summary>
        /// Starts every upload at once on the thread pool with no limit on how many run together,
        /// then waits for all of them. Successes are counted with Interlocked because the
        /// increments happen on concurrent tasks; for five files where two fail it returns 3, and
        /// offline it returns 0.
        /// </summary>
        public static async Task<int> UploadFiles(string folderName, List<ICrossFileInfo> files, string blobContainerUrl, string sasToken)
        {
            if (!App.IsOnline) return 0;

            int successCount = 0;
            await Task.WhenAll(files.Select(file =>
            {
                return Task.Run(async () =>
                {
                    // The blob name is folderName/fileName, so each file lands under the given
                    // virtual folder in the container.
                    if (await UploadBlobRestApi(file.Path, folderName + "/" + file.Name, blobContainerUrl, sasToken)) { Interlocked.Increment(ref successCount); }
                });
            }));
            
            return successCount;
        }


        public static Task DownloadFolderFiles(string storeContainer, string containerFolder, string localDestinationPath)
        {
            return DownloadFilesRestApi(storeContainer, containerFolder, localDestinationPath);
        }

        /// <summary>
        /// Shared by every request in this class; no per-call client is created or disposed.
        /// </summary>
        static HttpClient _storageClient = new HttpClient();
        /// <summary>
        /// First lists the blobs whose names start with containerFolder, using a Shared Key signed
        /// request, then downloads each one and writes it under localDestinationPath, replacing any
        /// existing file. Only the blobs in this single listing response are handled, because no
        /// continuation marker is followed.
        /// </summary>
        static async Task DownloadFilesRestApi(string storeContainer, string containerFolder, string localDestinationPath)
        {
            if (!App.IsOnline) return;

            var fileNames = new List<string>();

            // get storage host string
            string storageHost = App.GetResourceString("SelsatoStorageHost");

            // date utc
            string dateUtcNow = DateTime.UtcNow.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
            // end point
            string url = storageHost + "/" + storeContainer + "?comp=list&prefix=" + containerFolder + "&restype=container";

            // set http request
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            // The x-ms- headers must be added before signing, because GetCanonicalizedHeaders
            // reads them from the request; a header added later would be sent but not signed, and
            // the server would reject the signature.
            request.Headers.Add("x-ms-date", dateUtcNow);
            request.Headers.Add("x-ms-version", "2015-04-05");

            // add authorization header, this uses the key
            string signature = GetAuthHeaderSignature(request, storeContainer, containerFolder, dateUtcNow);
            // The account name after SharedKey must match the one used in
            // GetCanonicalizedResource. Signing runs before the try, so a bad key or host resource
            // throws to the caller.
            request.Headers.Add("Authorization", "SharedKey examplestore:" + signature);

            HttpResponseMessage response = null;
            HttpResponseMessage fileResponse = null;
            StreamReader reader = null;
            try
            {
                // do the request
                response = await _storageClient.SendAsync(request);
                // A failed listing leaves fileNames empty, so nothing is downloaded and no error
                // is logged.
                if (response.IsSuccessStatusCode)
                {
                    Stream xmlStream = await response.Content.ReadAsStreamAsync();
                    using (reader = new StreamReader(xmlStream))
                    {
                        // A response without a Blobs element throws here; the outer catch logs the
                        // exception and no files are downloaded.
                        var doc = XElement.Parse(reader.ReadToEnd());
                        foreach (var element in doc.Element("Blobs").Elements("Blob")){
                            fileNames.Add(element.Element("Name").Value);
                        }
                    }
                }

                foreach (var fileName in fileNames)
                {
                    fileResponse = null;
                    string fileEndPoint = storageHost + "/" + storeContainer + "/" + fileName;

                    try
                    {
                        // do the request
                        fileResponse = await _storageClient.GetAsync(new Uri(fileEndPoint));
                    }
                    catch (Exception ex) 
                    {
                        App.LogDebugMessage("SelsatoStorageManager.DownloadFilesRestApi - Exception: " + ex.Message);
                    }

                    // Drops everything up to and including the first '/': "reports/a/b.pdf"
                    // becomes "a/b.pdf". A name with no '/' gives IndexOf -1, so it is kept whole.
                    string localDestinationFileName = fileName.Substring(fileName.IndexOf('/') + 1);
                    string localDestinationFilePath = Path.Combine(localDestinationPath, localDestinationFileName);

                    // Rejects names that resolve outside the destination, such as "x/../../f", and
                    // does so before anything is deleted.
                    if (!IsPathInsideFolder(localDestinationPath, localDestinationFilePath))
                    {
                        App.LogDebugMessage("SelsatoStorageManager.DownloadFilesRestApi - skipped blob outside destination folder: " + fileName);
                        continue;
                    }

                    // The old file is deleted before the download result is checked, so a failed
                    // or empty download leaves no file. It also matters because File.OpenWrite
                    // does not truncate: without the delete, a shorter new file would keep
                    // trailing bytes of the old one.
                    if (File.Exists(localDestinationFilePath))
                    {
                        File.Delete(localDestinationFilePath);
                    }

                    if (fileResponse != null && fileResponse.IsSuccessStatusCode)
                    {
                        byte[] file = await fileResponse.Content.ReadAsByteArrayAsync();
                        if(file != null && file.Length > 0)
                        {
                            // write to local storage
                            Stream writeStream = null;
                            try
                            {
                                // Throws if a subfolder in the remaining blob path does not exist
                                // locally; the catch logs this and moves on to the next blob.
                                writeStream = File.OpenWrite(localDestinationFilePath);
                                await writeStream.WriteAsync(file, 0, file.Length);
                                await writeStream.FlushAsync();
                            }
                            catch (Exception ex)
                            {
                                App.LogDebugMessage("SelsatoStorageManager.DownloadFilesRestApi - Exception: " + ex.Message);
                            }
                            finally
                            {
                                writeStream?.Dispose();
                            }

                            writeStream = null;
                        }
                    }



                }
            }
            catch (Exception ex)
            {
                // Any exception not caught inside the loop stops all remaining downloads; the log
                // records the container and folder.
                App.LogAppException(new Exception(CLASSNAME + ".DownloadFilesRestApi(storeContainer: " + storeContainer + ", containerFolder: " + containerFolder + ") EXCEPTION", ex));
            }
            finally
            {
                response?.Dispose();
                fileResponse?.Dispose();
                reader?.Dispose();
            }
        }


        /// <summary>
        /// Downloads a single blob from storeHost/container/folder/fileName to
        /// destFolderPath/destFileName, but only when that local file does not exist yet, so an
        /// existing file is never refreshed. Errors from writing the file are not caught here and
        /// reach the caller.
        /// </summary>
        public static async Task CheckDownloadFile(string storeHost, string container, string folder, string destFolderPath, string fileName, string destFileName)
        {
            // Returns silently when offline or when any required argument is null or empty; folder
            // is not checked.
            if (!App.IsOnline || string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(storeHost) || string.IsNullOrEmpty(container)
                || string.IsNullOrEmpty(destFileName) || string.IsNullOrEmpty(destFolderPath)) return;
            
            string destinationFileFullPath = Path.Combine(destFolderPath, destFileName);
            if (!File.Exists(destinationFileFullPath))
            {
                string fileUrl = string.Format("{0}/{1}/{2}/{3}", storeHost, container, folder, fileName);

                HttpResponseMessage fileResponse;
                try
                {
                    // do the request
                    fileResponse = await _storageClient.GetAsync(new Uri(fileUrl));
                }
                catch (Exception ex)
                {
                    App.LogDebugMessage("SelsatoStorageManager.CheckDownloadFile - Exception: " + ex.Message);
                    fileResponse = null;
                }


                // Any response typed application/xml, success or not, is treated as a storage
                // error body: its message is logged and nothing is saved.
                if (fileResponse != null && fileResponse.Content.Headers.ContentType?.MediaType == "application/xml")
                {
                    var stream = await fileResponse.Content.ReadAsStreamAsync();
                    XDocument xml;
                    
                    using (var reader = XmlReader.Create(stream))
                    {
                        xml = XDocument.Load(reader);
                    }
                    // Takes the first Message element found under any Error element; if there is
                    // none, the value is null and nothing is logged.
                    string errorMessage = xml.Descendants("Error")?.Descendants("Message").FirstOrDefault()?.Value;
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        App.LogDebugMessage("SelsatoStorageManager.CheckDownloadFile - fileUrl: " + fileUrl + " ERROR: " + errorMessage);
                    }
                    return;
                }

                // Other non-success statuses are dropped without logging, and empty bodies are not
                // written.
                if (fileResponse != null && fileResponse.IsSuccessStatusCode)
                {
                    byte[] fileContent = await fileResponse.Content.ReadAsByteArrayAsync();
                    if (fileContent != null && fileContent.Length > 0)
                    {
                        // write to local storage
                        using (var writeStream = File.OpenWrite(destinationFileFullPath))
                        {
                            await writeStream.WriteAsync(fileContent, 0, fileContent.Length);
                            await writeStream.FlushAsync();
                        }
                    }
                }
            }
        }

        #region used by DownloadFilesRestApi

        /// <summary>
        /// Resolves both paths to absolute form and appends a trailing separator to the base, so
        /// "/data/out" does not count as containing "/data/outside/x". The length check stops the
        /// folder itself from counting as inside. An empty folder path means the current directory,
        /// and the comparison is ordinal and case-sensitive.
        /// </summary>
        private static bool IsPathInsideFolder(string folderPath, string filePath)
        {
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(folderPath) ? "." : folderPath);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(filePath);
            return fullPath.StartsWith(basePath, StringComparison.Ordinal) && fullPath.Length > basePath.Length;
        }

        private static string GetAuthHeaderSignature(HttpRequestMessage request, string container, string folder, string formattedDate)
        {
            // Builds the Shared Key string to sign: the verb, then twelve newlines for the eleven
            // standard headers left empty, then the canonicalized headers and resource. The verb
            // is fixed to GET, so the signature fits only GET requests.
            string stringToSign = string.Format("{0}\n\n\n\n\n\n\n\n\n\n\n\n{1}{2}",
                    "GET",
                    GetCanonicalizedHeaders(request),
                    GetCanonicalizedResource(request.RequestUri, "examplestore", container));

            var encoding = new System.Text.UTF8Encoding();
            byte[] signatureBytes = encoding.GetBytes(stringToSign); //convert to byte array

            var apiKey = App.GetResourceString("SelsatoStorageKey");

            // The key resource must be valid base64, or FromBase64String throws a FormatException.
            // The resulting HMAC-SHA256 hash is returned base64-encoded.
            HMACSHA256 sha = new HMACSHA256(Convert.FromBase64String(apiKey)); // convert key from string to byte[], used by encrypt
            byte[] signatureHashBytes = sha.ComputeHash(signatureBytes); // sign/encrypt
            string signature = Convert.ToBase64String(signatureHashBytes); // convert back to string

            return signature;
        }

        /// <summary>
        /// Collects the request's x-ms- headers in lowercase and sorts them, then writes each as
        /// name:value with one line per header. With the two headers set by the callers this gives
        /// "x-ms-date:&lt;date&gt;\nx-ms-version:2015-04-05\n".
        /// </summary>
        private static string GetCanonicalizedHeaders(HttpRequestMessage request)
        {
            var headers = new List<string>();
            var builder = new StringBuilder();

            // collect the ones for token from request header
            var headerList = request.Headers.Select(h => h.Key);
            foreach (var name in headerList)
            {
                if (name.ToLowerInvariant().StartsWith("x-ms-", StringComparison.Ordinal))
                {
                    headers.Add(name.ToLowerInvariant());
                }
            }

            // should be: "x-ms-date" and "x-ms-version"
            headers.Sort();

            foreach (var item in headers)
            {
                var headerBuilder = new StringBuilder(item);
                var seperator = ":";

                // add the header, concat header + ":" + values
                foreach (var headerValue in request.Headers.GetValues(item))
                {
                    // Line breaks inside a value are removed so that each header stays on one line
                    // of the string to sign.
                    string trimmedValue = headerValue.Replace("\r\n", string.Empty);
                    headerBuilder.Append(seperator).Append(trimmedValue);
                    // group separator
                    seperator = ",";
                }

                builder.Append(headerBuilder.ToString());
                builder.Append("\n");
            }

            return builder.ToString();
        }

        /// <summary>
        /// Starts with "/account/container", then adds each query parameter on its own line as
        /// lowercase name:values, sorted by name. For
        /// "?comp=list&amp;prefix=f1&amp;restype=container" and container "c" this gives
        /// "/examplestore/c\ncomp:list\nprefix:f1\nrestype:container".
        /// </summary>
        private static string GetCanonicalizedResource(Uri address, string accountName, string containerName)
        {
            var parsedString = new StringBuilder();
            var builder = new StringBuilder("/");
            builder.Append(accountName);
            builder.Append("/");
            builder.Append(containerName); //...replaces file path
            parsedString.Append(builder.ToString());


            //...from ms docs
            //The query component of the URI can be double-decoded by the server when parsing the URI. For more information, see 
            //Windows Azure Storage Services REST API Reference. You should guard against double-encoded URIs in your signing 
            //code if you are manually creating shared access signatures. 


            // Retrieve all the query parameters.
            var queryParameters = ParseQueryString(address);


            // sort the query names/values
            var finalQueryParameters = new NameValueCollection(); ;

            foreach (var queryName in queryParameters.Keys)
            {
                // The collection keeps one value per name, so sorting and joining here yields just
                // that value.
                var queryValues = new List<string>(queryParameters.GetValues(queryName));
                queryValues.Sort();

                var queryValueStr = new StringBuilder();
                foreach (var queryValue in queryValues)
                {
                    if (queryValueStr.Length > 0)
                        queryValueStr.Append(",");

                    queryValueStr.Append(queryValue.ToString());
                }

                // Names that differ only in case map to the same lowercase key, so Add throws an
                // ArgumentException for the second one.
                finalQueryParameters.Add((queryName == null) ? queryName : queryName.ToLowerInvariant(), queryValueStr.ToString());
            }

            var queryNames = new List<string>(finalQueryParameters.AllKeys);
            queryNames.Sort();
            // builds the final query after sort and appending to collection above
            foreach (var queryName in queryNames)
            {
                var queryBuilder = new StringBuilder(string.Empty);
                queryBuilder.Append(queryName);
                queryBuilder.Append(":");
                queryBuilder.Append(finalQueryParameters[queryName]);

                parsedString.Append("\n");
                parsedString.Append(queryBuilder.ToString());
            }

            return parsedString.ToString();
        }

        /// <summary>
        /// Splits the text after '?' on '&amp;' and then '=', keeps only pieces with exactly one
        /// '=', and unescapes both sides. A value containing '=' is dropped, and a repeated name
        /// makes ToDictionary throw. An empty query yields an empty collection.
        /// </summary>
        private static NameValueCollection ParseQueryString(Uri uri)
        {
            var queryStrings = uri.Query.Substring(uri.Query.IndexOf('?') + 1).Split('&');
            var nameValueCollection = new NameValueCollection();

            foreach (var kvp in queryStrings
                .Select(o => o.Split('='))
                .Where(items => items.Count() == 2)
                .ToDictionary(pair => Uri.UnescapeDataString(pair[0]), pair => Uri.UnescapeDataString(pair[1])))
            {
                nameValueCollection.Add(kvp.Key, kvp.Value);
            }

            return nameValueCollection;
        }




        #endregion //used by DownloadFilesRestApi

        /// <summary>
        /// Gives the same result as GetFolderFilesCountRestApiAsync, which it calls directly.
        /// </summary>
        public static Task<int> GetFolderFilesCountAsync(string storeContainer, string containerFolder)
        {
            return GetFolderFilesCountRestApiAsync(storeContainer, containerFolder);
        }

        /// <summary>
        /// Sends the same signed listing request as DownloadFilesRestApi and counts the Blob
        /// elements in one response page. It returns -1 when offline but 0 after a failed request
        /// or error, so a failure cannot be told apart from an empty folder.
        /// </summary>
        static async Task<int> GetFolderFilesCountRestApiAsync(string storeContainer, string containerFolder)
        {
            if (!App.IsOnline) return -1;

            int fileCount = 0;

            // get storage host string
            string storageHost = App.GetResourceString("SelsatoStorageHost");

            // date utc
            string dateUtcNow = DateTime.UtcNow.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
            // end point
            string url = storageHost + "/" + storeContainer + "?comp=list&prefix=" + containerFolder + "&restype=container";

            // set http request
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Add("x-ms-date", dateUtcNow);
            request.Headers.Add("x-ms-version", "2015-04-05");

            // add authorization header, this uses the key
            string signature = GetAuthHeaderSignature(request, storeContainer, containerFolder, dateUtcNow);
            request.Headers.Add("Authorization", "SharedKey examplestore:" + signature);

            HttpResponseMessage response = null;
            HttpResponseMessage fileResponse = null;
            StreamReader reader = null;
            try
            {
                // do the request
                response = await _storageClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    Stream xmlStream = await response.Content.ReadAsStreamAsync();
                    using (reader = new StreamReader(xmlStream))
                    {
                        var doc = XElement.Parse(reader.ReadToEnd());
                        foreach (var element in doc.Element("Blobs").Elements("Blob"))
                        {
                            fileCount++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                App.LogAppException(new Exception(CLASSNAME + ".GetFolderFilesCountRestApiAsync(storeContainer:" + storeContainer + ", containerFolder:" + containerFolder + ") EXCEPTION", ex));
            }
            finally
            {
                response?.Dispose();
                fileResponse?.Dispose();
                reader?.Dispose();
            }


            return fileCount;
        }


    }
}
