/*
 * Sends an error report to the mobile service client registered in SimpleIoc; a null report is
 * logged and returns false without any call.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using rCloudServiceClient;
using rCloudServiceClient.DataModel;

namespace rCloud.Common
{
    /// <summary>
    /// Used to log errors to the rCloudAPI
    /// </summary>
    public static class ErrorReporter
    {
        private const string CLASSNAME = nameof(ErrorReporter);
        /// <summary>
        /// The client is looked up on every access rather than cached, so it must be registered
        /// before LogErrorAsync runs.
        /// </summary>
        private static IRcloudMobileServiceClient azureService => SimpleIoc.Default.GetService(typeof(IRcloudMobileServiceClient)) as IRcloudMobileServiceClient;

        public static async Task<bool> LogErrorAsync(ErrorReport errorReport)
        {
            if (errorReport == null)
            {
                rCloudMobile.Droid.App.LogDebugMessage("ErrorReporter.LogError - error is null");
                return false;
            }

            return await azureService.AddErrorReportAsync(errorReport);
        }
    }
}
