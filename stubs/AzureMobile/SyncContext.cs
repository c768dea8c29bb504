// Stand-in for Microsoft.WindowsAzure.MobileServices.Sync: the sync context (local store, queued
// operations pushed to /tables/{Entity}, incremental pulls by query id) and the sync handler hooks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices.SQLiteStore;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    public interface IMobileServiceSyncContext
    {
        IMobileServiceLocalStore Store { get; }
        bool IsInitialized { get; }
        long PendingOperations { get; }
        Task InitializeAsync(IMobileServiceLocalStore store, IMobileServiceSyncHandler handler);
        Task PushAsync(CancellationToken cancellationToken = default(CancellationToken));
    }

    public interface IMobileServiceSyncHandler
    {
        Task<JObject> ExecuteTableOperationAsync(IMobileServiceTableOperation operation);
        Task OnPushCompleteAsync(MobileServicePushCompletionResult result);
    }

    public interface IMobileServiceTableOperation
    {
        MobileServiceTableOperationKind Kind { get; }
        IMobileServiceTable Table { get; }
        string ItemId { get; }
        JObject Item { get; }
        /// <summary>Sends the operation to the service and returns the item it stored (null for a delete).</summary>
        Task<JObject> ExecuteAsync();
    }

    internal sealed class MobileServiceSyncContext : IMobileServiceSyncContext
    {
        private const int PageSize = 50;
        private readonly MobileServiceClient _client;
        private readonly SemaphoreSlim _pushLock = new SemaphoreSlim(1, 1);
        private IMobileServiceSyncHandler _handler;

        public MobileServiceSyncContext(MobileServiceClient client) { _client = client; }

        internal MobileServiceSQLiteStore Store { get; private set; }
        IMobileServiceLocalStore IMobileServiceSyncContext.Store => Store;
        public bool IsInitialized => Store != null;
        public long PendingOperations => Store?.CountOperations() ?? 0;

        public Task InitializeAsync(IMobileServiceLocalStore store, IMobileServiceSyncHandler handler)
        {
            var sqliteStore = store as MobileServiceSQLiteStore ?? throw new ArgumentException("Unsupported local store.", nameof(store));
            sqliteStore.Open();
            Store = sqliteStore;
            _handler = handler;
            return Task.CompletedTask;
        }

        internal MobileServiceSQLiteStore RequireStore() =>
            Store ?? throw new InvalidOperationException("SyncContext is not yet initialized.");

        private sealed class TableOperation : IMobileServiceTableOperation
        {
            private readonly MobileServiceClient _client;
            public TableOperation(MobileServiceClient client, MobileServiceSQLiteStore.OperationRow row, string table)
            {
                _client = client;
                Kind = (MobileServiceTableOperationKind)row.kind;
                Table = new NamedTable(table);
                ItemId = row.itemId;
                Item = MobileServiceSQLiteStore.ParseObject(row.item);
            }
            public MobileServiceTableOperationKind Kind { get; }
            public IMobileServiceTable Table { get; }
            public string ItemId { get; }
            public JObject Item { get; }
            internal CancellationToken Token;

            public async Task<JObject> ExecuteAsync()
            {
                var path = "tables/" + Table.TableName;
                var version = Item.Value<string>("version");
                var headers = version == null ? null : new Dictionary<string, string> { ["If-Match"] = "\"" + version + "\"" };
                switch (Kind)
                {
                    case MobileServiceTableOperationKind.Insert:
                        return (JObject)await _client.SendAsync(HttpMethod.Post, path, Item, null, Token).ConfigureAwait(false);
                    case MobileServiceTableOperationKind.Update:
                        return (JObject)await _client.SendAsync(HttpMethod.Patch, path + "/" + Uri.EscapeDataString(ItemId), Item, headers, Token).ConfigureAwait(false);
                    default:
                        await _client.SendAsync(HttpMethod.Delete, path + "/" + Uri.EscapeDataString(ItemId), null, headers, Token).ConfigureAwait(false);
                        return null;
                }
            }
        }

        private sealed class NamedTable : IMobileServiceTable
        {
            public NamedTable(string name) { TableName = name; }
            public string TableName { get; }
        }

        /// <summary>Sends the queued operations in order. Refused ones stay queued and are reported together;
        /// a network or authentication failure stops the push.</summary>
        public async Task PushAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            var store = RequireStore();
            await _pushLock.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                var errors = new List<MobileServiceTableOperationError>();
                var status = MobileServicePushStatus.Complete;
                Exception inner = null;
                foreach (var row in store.Operations())
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    var operation = new TableOperation(_client, row, row.tableName) { Token = cancellationToken };
                    try
                    {
                        var stored = _handler != null ? await _handler.ExecuteTableOperationAsync(operation).ConfigureAwait(false)
                                                      : await operation.ExecuteAsync().ConfigureAwait(false);
                        store.RemoveOperation(row.seq);
                        if (stored != null && operation.Kind != MobileServiceTableOperationKind.Delete)
                            store.Upsert(row.tableName, stored);
                    }
                    catch (MobileServiceInvalidOperationException ex) when (ex.Response?.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        status = MobileServicePushStatus.CancelledByAuthenticationError;
                        inner = ex;
                        break;
                    }
                    catch (MobileServiceInvalidOperationException ex)
                    {
                        var raw = await ex.Response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        JObject result = null;
                        try { result = MobileServiceClient.Parse(raw) as JObject; } catch (Newtonsoft.Json.JsonException) { }
                        errors.Add(new MobileServiceTableOperationError(this, row.seq, operation.Kind, ex.Response.StatusCode,
                            row.tableName, operation.Item, raw, result));
                    }
                    catch (HttpRequestException ex)
                    {
                        status = MobileServicePushStatus.CancelledByNetworkError;
                        inner = ex;
                        break;
                    }
                }
                if (errors.Count > 0 && status == MobileServicePushStatus.Complete)
                    status = MobileServicePushStatus.CancelledByOperation;
                var pushResult = new MobileServicePushCompletionResult { Status = status, Errors = errors.AsReadOnly() };
                if (_handler != null) await _handler.OnPushCompleteAsync(pushResult).ConfigureAwait(false);
                if (status != MobileServicePushStatus.Complete)
                    throw new MobileServicePushFailedException(pushResult, inner);
            }
            finally
            {
                _pushLock.Release();
            }
        }

        /// <summary>Pulls the rows matching the query into the local table; with a query id, only rows
        /// changed since that query's last pull (its position is kept per table and query id).</summary>
        internal async Task PullAsync(string table, QueryDescription query, string queryId, bool pushOtherTables, CancellationToken cancellationToken)
        {
            var store = RequireStore();
            if (store.HasOperations(pushOtherTables ? null : table))
                await PushAsync(cancellationToken).ConfigureAwait(false);
            var token = queryId == null ? null : store.GetDeltaToken(table, queryId);
            var since = token == null ? (DateTimeOffset?)null : DateTimeOffset.Parse(token, CultureInfo.InvariantCulture);
            var pull = query.Clone();
            pull.Orderings.Clear();
            pull.Skip = pull.Take = null;
            pull.IncludeTotalCount = false;
            var newest = since;
            for (int skip = 0; ; skip += PageSize)
            {
                var filter = since == null ? null : "(updatedAt ge " + ODataWriter.Literal(since.Value) + ")";
                var path = "tables/" + table + "?" + pull.ToODataQuery(filter, skip, PageSize) + "&$orderby=updatedAt&__includeDeleted=true";
                var reply = await _client.SendAsync(HttpMethod.Get, path, null, null, cancellationToken).ConfigureAwait(false);
                var rows = (reply as JArray) ?? (JArray)reply?["results"] ?? new JArray();
                foreach (JObject item in rows)
                {
                    var id = item.Value<string>("id");
                    if (store.HasOperations(table, id)) continue;   // a local change waits to be pushed
                    if (item.Value<bool?>("deleted") == true) store.Delete(table, id);
                    else store.Upsert(table, item);
                    var updatedAt = item.Value<string>("updatedAt");
                    if (updatedAt != null)
                    {
                        var stamp = DateTimeOffset.Parse(updatedAt, CultureInfo.InvariantCulture);
                        if (newest == null || stamp > newest) newest = stamp;
                    }
                }
                if (rows.Count < PageSize) break;
            }
            if (queryId != null && newest != null)
                store.SetDeltaToken(table, queryId, newest.Value.ToString("o", CultureInfo.InvariantCulture));
        }
    }
}
