using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json.Linq;
using PrivoMex;

namespace rCloudServiceClient.Handlers
{
    /// <summary>
    /// Sync handler of the local store: sends each queued table operation and logs it and the push result.
    /// </summary>
    public class MobileSyncHandler : IMobileServiceSyncHandler
    {
        private readonly IDebugLogger _log;

        public MobileSyncHandler(IDebugLogger log)
        {
            _log = log;
        }

        public async Task<JObject> ExecuteTableOperationAsync(IMobileServiceTableOperation operation)
        {
            _log?.LogDebugMessage($"{nameof(MobileSyncHandler)}.ExecuteTableOperationAsync - {operation.Kind} {operation.Table.TableName} {operation.ItemId}");
            return await operation.ExecuteAsync().ConfigureAwait(false);
        }

        public Task OnPushCompleteAsync(MobileServicePushCompletionResult result)
        {
            _log?.LogDebugMessage($"{nameof(MobileSyncHandler)}.OnPushCompleteAsync - Status: {result.Status}, errors: {result.Errors.Count}");
            return Task.CompletedTask;
        }
    }
}
