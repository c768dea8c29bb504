// Stand-in for Microsoft.WindowsAzure.MobileServices.SQLiteStore.MobileServiceSQLiteStore: the local
// store in one SQLite file (sqlite-net): a table of JSON rows per entity, the queue of pending
// operations and the incremental-pull positions.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
    public interface IMobileServiceLocalStore : IDisposable
    {
    }
}

namespace Microsoft.WindowsAzure.MobileServices.SQLiteStore
{
    public class MobileServiceSQLiteStore : IMobileServiceLocalStore
    {
        internal sealed class ItemRow { public string id { get; set; } public string json { get; set; } }
        internal sealed class OperationRow
        {
            public long seq { get; set; }
            public string tableName { get; set; }
            public string itemId { get; set; }
            public int kind { get; set; }
            public string item { get; set; }
        }

        private readonly string _path;
        private readonly HashSet<string> _tables = new HashSet<string>();
        private readonly object _lock = new object();
        private SQLiteConnection _db;

        public MobileServiceSQLiteStore(string fileName)
        {
            _path = fileName ?? throw new ArgumentNullException(nameof(fileName));
        }

        public void DefineTable<T>()
        {
            _tables.Add(typeof(T).Name);
        }

        internal void Open()
        {
            lock (_lock)
            {
                if (_db != null) return;
                _db = new SQLiteConnection(_path);
                foreach (var table in _tables)
                    _db.Execute($"CREATE TABLE IF NOT EXISTS [{table}] (id TEXT PRIMARY KEY, json TEXT NOT NULL)");
                _db.Execute("CREATE TABLE IF NOT EXISTS __operations (seq INTEGER PRIMARY KEY AUTOINCREMENT, tableName TEXT, itemId TEXT, kind INTEGER, item TEXT)");
                _db.Execute("CREATE TABLE IF NOT EXISTS __config (key TEXT PRIMARY KEY, value TEXT)");
            }
        }

        private SQLiteConnection Db(string table = null)
        {
            if (_db == null) throw new InvalidOperationException("The local store is not initialized.");
            if (table != null && !_tables.Contains(table))
                throw new InvalidOperationException($"Table '{table}' is not defined in the local store.");
            return _db;
        }

        internal static JObject ParseObject(string json) => (JObject)MobileServiceClient.Parse(json);

        internal JObject Lookup(string table, string id)
        {
            lock (_lock)
            {
                var row = Db(table).Query<ItemRow>($"SELECT id, json FROM [{table}] WHERE id = ?", id).FirstOrDefault();
                return row == null ? null : ParseObject(row.json);
            }
        }

        internal List<JObject> ReadAll(string table)
        {
            lock (_lock)
                return Db(table).Query<ItemRow>($"SELECT id, json FROM [{table}]").Select(r => ParseObject(r.json)).ToList();
        }

        internal void Upsert(string table, JObject item)
        {
            lock (_lock)
                Db(table).Execute($"INSERT OR REPLACE INTO [{table}] (id, json) VALUES (?, ?)", item.Value<string>("id"), item.ToString(Formatting.None));
        }

        internal void Delete(string table, string id)
        {
            lock (_lock)
                Db(table).Execute($"DELETE FROM [{table}] WHERE id = ?", id);
        }

        /// <summary>Queues an operation, folded into one already queued for the same item.</summary>
        internal void Enqueue(string table, string id, MobileServiceTableOperationKind kind, JObject item)
        {
            lock (_lock)
            {
                var db = Db(table);
                var queued = db.Query<OperationRow>("SELECT * FROM __operations WHERE tableName = ? AND itemId = ?", table, id).FirstOrDefault();
                var json = item.ToString(Formatting.None);
                if (queued == null)
                    db.Execute("INSERT INTO __operations (tableName, itemId, kind, item) VALUES (?, ?, ?, ?)", table, id, (int)kind, json);
                else if (kind == MobileServiceTableOperationKind.Insert || (MobileServiceTableOperationKind)queued.kind == MobileServiceTableOperationKind.Delete)
                    throw new InvalidOperationException($"An operation on item '{id}' of table '{table}' is already queued.");
                else if (kind == MobileServiceTableOperationKind.Update)
                    db.Execute("UPDATE __operations SET item = ? WHERE seq = ?", json, queued.seq);
                else if ((MobileServiceTableOperationKind)queued.kind == MobileServiceTableOperationKind.Insert)
                    db.Execute("DELETE FROM __operations WHERE seq = ?", queued.seq);   // never reached the service
                else
                    db.Execute("UPDATE __operations SET kind = ?, item = ? WHERE seq = ?", (int)kind, json, queued.seq);
            }
        }

        internal List<OperationRow> Operations()
        {
            lock (_lock) return Db().Query<OperationRow>("SELECT * FROM __operations ORDER BY seq");
        }

        internal bool HasOperations(string table, string id = null)
        {
            lock (_lock)
                return Db().ExecuteScalar<long>("SELECT COUNT(*) FROM __operations WHERE (? IS NULL OR tableName = ?) AND (? IS NULL OR itemId = ?)", table, table, id, id) > 0;
        }

        internal long CountOperations()
        {
            lock (_lock) return _db == null ? 0 : _db.ExecuteScalar<long>("SELECT COUNT(*) FROM __operations");
        }

        internal void RemoveOperation(long seq)
        {
            lock (_lock) Db().Execute("DELETE FROM __operations WHERE seq = ?", seq);
        }

        internal void DiscardOperation(long seq, string table, string id)
        {
            lock (_lock)
            {
                RemoveOperation(seq);
                if (id != null) Delete(table, id);
            }
        }

        internal string GetDeltaToken(string table, string queryId)
        {
            lock (_lock)
                return Db().Query<ItemRow>("SELECT key AS id, value AS json FROM __config WHERE key = ?", "deltaToken|" + table + "|" + queryId).FirstOrDefault()?.json;
        }

        internal void SetDeltaToken(string table, string queryId, string value)
        {
            lock (_lock)
                Db().Execute("INSERT OR REPLACE INTO __config (key, value) VALUES (?, ?)", "deltaToken|" + table + "|" + queryId, value);
        }

        public void Dispose()
        {
            lock (_lock)
            {
                _db?.Close();
                _db = null;
            }
        }
    }
}
