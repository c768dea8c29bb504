// Stand-in for the cloud service's database: each table is a JSON array in DATA/tables/{Entity}.json,
// read when first used and written back after each change; the service stamps the system properties.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public sealed class DataStore
    {
        private readonly string _dir;
        private readonly Dictionary<string, List<JObject>> _tables = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);
        private DateTimeOffset _lastStamp = DateTimeOffset.MinValue;
        public readonly object Gate = new object();

        public DataStore(string dir)
        {
            _dir = dir;
        }

        public string PathOf(params string[] parts) => Path.Combine(new[] { _dir }.Concat(parts).ToArray());

        public static JToken ParseJson(string text)
        {
            using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
                return JToken.ReadFrom(reader);
        }

        public JToken ReadFile(params string[] parts)
        {
            var path = PathOf(parts);
            return File.Exists(path) ? ParseJson(File.ReadAllText(path)) : null;
        }

        /// <summary>The rows of a table (call under Gate).</summary>
        public List<JObject> Table(string name)
        {
            if (!_tables.TryGetValue(name, out var rows))
            {
                _tables[name] = rows = ((ReadFile("tables", name + ".json") as JArray) ?? new JArray()).Cast<JObject>().ToList();
                // Rows written into the data folder by hand get the system properties the service owns.
                foreach (var row in rows.Where(r => r["version"] == null))
                {
                    row["deleted"] = row["deleted"] ?? false;
                    Stamp(row);
                }
            }
            return rows;
        }

        public IEnumerable<JObject> Live(string name) => Table(name).Where(r => r.Value<bool?>("deleted") != true);

        public JObject Find(string table, string id) =>
            Table(table).FirstOrDefault(r => string.Equals(r.Value<string>("id"), id, StringComparison.OrdinalIgnoreCase));

        public void Save(string name)
        {
            Directory.CreateDirectory(PathOf("tables"));
            // Written whole beside the table, then put in its place, so a reader never sees it half written.
            string path = PathOf("tables", name + ".json");
            File.WriteAllText(path + ".tmp", new JArray(Table(name)).ToString(Formatting.Indented));
            File.Move(path + ".tmp", path, true);
        }

        /// <summary>Sets updatedAt (strictly increasing, so incremental pulls see every change) and a new version.</summary>
        public void Stamp(JObject row)
        {
            var now = DateTimeOffset.UtcNow;
            _lastStamp = now > _lastStamp ? now : _lastStamp.AddTicks(10);
            row["updatedAt"] = _lastStamp.ToString("o", CultureInfo.InvariantCulture);
            row["version"] = Guid.NewGuid().ToString("N");
        }

        /// <summary>Adds a new row: a new id when it has none, createdAt, updatedAt, version, deleted false.</summary>
        public JObject Insert(string table, JObject row)
        {
            if (string.IsNullOrEmpty(row.Value<string>("id"))) row["id"] = Guid.NewGuid().ToString();
            if (row["createdAt"] == null || row["createdAt"].Type == JTokenType.Null || row.Value<string>("createdAt").StartsWith("0001"))
                row["createdAt"] = DateTimeOffset.UtcNow.ToString("o", CultureInfo.InvariantCulture);
            row["deleted"] = false;
            Stamp(row);
            Table(table).Add(row);
            return row;
        }
    }
}
