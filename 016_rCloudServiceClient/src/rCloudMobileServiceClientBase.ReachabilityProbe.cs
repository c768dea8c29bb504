/*
 * Checks whether the service is reachable by sending a HEAD request to RCLOUDAPPURL plus "/api/Ed"
 * and racing it against a timer. It returns true only for a 200 OK reply; timeouts and errors are
 * logged and turned into false.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using rCloudServiceClient.DataModel;

namespace rCloudServiceClient
{
    public partial class rCloudMobileServiceClientBase : IRcloudMobileServiceClient, IDisposable
    {
        /// <summary>
        /// Never throws to the caller, because every exception, including the timeout below, is
        /// caught and turned into false.
        /// </summary>
        private async Task<bool> DoHTTPWebRequestAsync(int msTimeOut, string id)
        {
            CancellationTokenSource tokenSource = null;
            HttpWebResponse response = null;
            bool connected = false;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(new Uri(RCLOUDAPPURL + "/api/Ed"));
                request.Method = "HEAD";
                tokenSource = new CancellationTokenSource();
                // Cancelling this token aborts the still-pending request, so a timed-out probe
                // does not keep its connection open.
                tokenSource.Token.Register(request.Abort);

                var task = request.GetResponseAsync();
                // WhenAny returns the delay when the wait runs out first. For example, with msTimeOut
                // 5000 and no reply after 5 seconds.
                if (await Task.WhenAny(task, Task.Delay(msTimeOut)).ConfigureAwait(continueOnCapturedContext: false) != task)
                {
                    // A reply that arrives after the timeout is disposed once it completes
                    // successfully, so it is not left undisposed.
                    task.ContinueWith(t => t.Result.Dispose(), TaskContinuationOptions.OnlyOnRanToCompletion);
                    tokenSource.Cancel();
                    // Caught by the handler below, which logs the message and leaves connected
                    // false.
                    throw new System.Exception("The network request timed out. Please check your network connection.");
                }
                else
                {
                    response = (HttpWebResponse)await task.ConfigureAwait(continueOnCapturedContext: false);

                    if (response != null)
                        if (response.StatusCode == HttpStatusCode.OK)
                            connected = true;
                }
            }
            catch (Exception ex)
            {
                connected = false;
                LogDebugMessage("$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$ rCloudMobileServiceClientBase.DoHTTPWebRquestAsync exception: " + ex.Message);
            }
            finally
            {
                // Runs on every path; the null checks cover failures that happen before the
                // response or token source was assigned.
                response?.Dispose();
                tokenSource?.Dispose();
            }
            return connected;
        }

        private void LogDebugMessage(string message) { _debugLogger.LogDebugMessage(message); }
    }
}
