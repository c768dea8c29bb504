// Stand-in for Microsoft.WindowsAzure.MobileServices.Sync.IMobileServiceSyncTable<T>: a table held in
// the local store; changes are queued for the next push, PullAsync fills it from the service.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    public interface IMobileServiceSyncTable<T> : IMobileServiceTableQuery<T>
    {
        string TableName { get; }
        IMobileServiceTableQuery<T> CreateQuery();
        Task<T> LookupAsync(string id);
        Task InsertAsync(T instance);
        Task UpdateAsync(T instance);
        Task DeleteAsync(T instance);
        Task PullAsync<U>(string queryId, IMobileServiceTableQuery<U> query, CancellationToken cancellationToken = default(CancellationToken));
        Task PullAsync<U>(string queryId, IMobileServiceTableQuery<U> query, bool pushOtherTables, CancellationToken cancellationToken);
    }

    internal sealed class MobileServiceSyncTable<T> : IMobileServiceSyncTable<T>
    {
        private readonly MobileServiceSyncContext _context;

        public MobileServiceSyncTable(MobileServiceSyncContext context) { _context = context; }

        public string TableName => typeof(T).Name;

        public IMobileServiceTableQuery<T> CreateQuery() =>
            new MobileServiceTableQuery<T>(new QueryDescription { EntityType = typeof(T) }, RunLocalAsync);

        private Task<(List<object>, long)> RunLocalAsync(QueryDescription query)
        {
            var rows = _context.RequireStore().ReadAll(TableName).Select(ToEntity);
            return Task.FromResult(query.Apply(rows));
        }

        private static object ToEntity(JObject row) => row.ToObject(typeof(T), SystemPropertyResolver.Serializer);

        private static JObject ToRow(T instance) => JObject.FromObject(instance, SystemPropertyResolver.Serializer);

        public Task<T> LookupAsync(string id)
        {
            var row = _context.RequireStore().Lookup(TableName, id);
            return Task.FromResult(row == null ? default(T) : (T)ToEntity(row));
        }

        /// <summary>Stores a new item (given a new id when it has none) and queues its insert.</summary>
        public Task InsertAsync(T instance)
        {
            var store = _context.RequireStore();
            var idProperty = SystemPropertyResolver.IdProperty(typeof(T));
            if (string.IsNullOrEmpty(idProperty.GetValue(instance) as string))
                idProperty.SetValue(instance, Guid.NewGuid().ToString());
            var row = ToRow(instance);
            var id = row.Value<string>("id");
            if (store.Lookup(TableName, id) != null)
                throw new MobileServiceLocalStoreException($"An item with id '{id}' already exists in table '{TableName}'.", null);
            store.Enqueue(TableName, id, MobileServiceTableOperationKind.Insert, row);
            store.Upsert(TableName, row);
            return Task.CompletedTask;
        }

        public Task UpdateAsync(T instance)
        {
            var store = _context.RequireStore();
            var row = ToRow(instance);
            var id = row.Value<string>("id") ?? throw new ArgumentException("The item has no id.", nameof(instance));
            store.Enqueue(TableName, id, MobileServiceTableOperationKind.Update, row);
            store.Upsert(TableName, row);
            return Task.CompletedTask;
        }

        public Task DeleteAsync(T instance)
        {
            var store = _context.RequireStore();
            var row = ToRow(instance);
            var id = row.Value<string>("id") ?? throw new ArgumentException("The item has no id.", nameof(instance));
            store.Enqueue(TableName, id, MobileServiceTableOperationKind.Delete, row);
            store.Delete(TableName, id);
            return Task.CompletedTask;
        }

        public Task PullAsync<U>(string queryId, IMobileServiceTableQuery<U> query, CancellationToken cancellationToken = default(CancellationToken))
            => PullAsync(queryId, query, true, cancellationToken);

        public Task PullAsync<U>(string queryId, IMobileServiceTableQuery<U> query, bool pushOtherTables, CancellationToken cancellationToken)
            => _context.PullAsync(TableName, ((MobileServiceTableQuery<U>)query).Description, queryId, pushOtherTables, cancellationToken);

        public IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate) => CreateQuery().Where(predicate);
        public IMobileServiceTableQuery<U> Select<U>(Expression<Func<T, U>> selector) => CreateQuery().Select(selector);
        public IMobileServiceTableQuery<T> OrderBy<TKey>(Expression<Func<T, TKey>> keySelector) => CreateQuery().OrderBy(keySelector);
        public IMobileServiceTableQuery<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> keySelector) => CreateQuery().OrderByDescending(keySelector);
        public IMobileServiceTableQuery<T> Skip(int count) => CreateQuery().Skip(count);
        public IMobileServiceTableQuery<T> Take(int count) => CreateQuery().Take(count);
        public IMobileServiceTableQuery<T> IncludeTotalCount() => CreateQuery().IncludeTotalCount();
        public Task<List<T>> ToListAsync() => CreateQuery().ToListAsync();
        public Task<IEnumerable<T>> ToEnumerableAsync() => CreateQuery().ToEnumerableAsync();
    }
}
