// Stand-in for the cloud service the mobile client calls: accounts and login, the tables
// (/tables/{Entity}), the custom APIs (/api/{route}, scrambled routes known by their 023 values as
// they stand), calibration data and certificates, error reports and the blob storage of photos and
// help files (upload, container listing, download). Data lives in the folder given with --data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using IxlaNex;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Routes = IxlaNex.SelsatoOnlineServiceAddresses.WebApiRoutes;

namespace Server
{
    public sealed class ServiceHost : IAsyncDisposable
    {
        private const string FactoryCompanyId = "00000001-0001-0001-0001-000000000001";
        private readonly WebApplication _app;
        private readonly DataStore _data;
        private readonly TimeSpan _tokenLifetime;
        private readonly byte[] _secret = RandomNumberGenerator.GetBytes(32);

        private ServiceHost(WebApplication app, string dataDir, TimeSpan tokenLifetime)
        {
            _app = app;
            _data = new DataStore(dataDir);
            _tokenLifetime = tokenLifetime;
        }

        /// <summary>The address the service listens on (after start).</summary>
        public string BaseUrl => _app.Urls.First().TrimEnd('/');

        public static void Main(string[] args) => Build(args)._app.Run();

        /// <summary>Starts the service in-process on a free port of 127.0.0.1.</summary>
        public static async Task<ServiceHost> StartAsync(string dataDir, TimeSpan? tokenLifetime = null)
        {
            var host = Build(new[] { "--urls", "http://127.0.0.1:0", "--data", dataDir,
                "--token-minutes", (tokenLifetime ?? TimeSpan.FromHours(1)).TotalMinutes.ToString(CultureInfo.InvariantCulture) });
            await host._app.StartAsync();
            return host;
        }

        public async ValueTask DisposeAsync()
        {
            await _app.StopAsync();
            await _app.DisposeAsync();
        }

        /// <summary>Arguments: --urls URL --data DIR [--token-minutes N].</summary>
        public static ServiceHost Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var dataDir = builder.Configuration["data"] ?? throw new ArgumentException("--data DIR is required");
            var minutes = double.Parse(builder.Configuration["token-minutes"] ?? "60", CultureInfo.InvariantCulture);
            var host = new ServiceHost(builder.Build(), dataDir, TimeSpan.FromMinutes(minutes));
            host.Map();
            return host;
        }

        private void Map()
        {
            var apis = new Dictionary<string, Func<HttpContext, string, Task<IResult>>>
            {
                ["Ed"] = (ctx, user) => Task.FromResult(Results.Ok()),
                [Routes.AccountLogin] = LoginAsync,
                [Routes.AppVersionsPublished] = AppVersionsAsync,
                [Routes.QueryGetFactoryDefaultFlowEPFans] = Query(ctx => _data.Live("FlowEPFan").Count(f => f.Value<bool?>("IsFactoryDefault") == true && f.Value<string>("SelsatoCompanyId") == FactoryCompanyId)),
                [Routes.GetTechnicianLocationsStats] = Query(ctx => TestsOf(ctx, "TechnicianId", "technicianId").GroupBy(t => t.Value<string>("TestLocationId"))
                    .Select(g => new JObject { ["TestLocation"] = _data.Find("TestLocation", g.Key), ["LastTestDateTime"] = g.Max(t => t.Value<string>("TestDate")), ["NumOfTests"] = g.Count() })),
                ["GetTechnicianLocations"] = Query(ctx => TestsOf(ctx, "TechnicianId", "technicianId").Select(t => t.Value<string>("TestLocationId")).Distinct()
                    .Select(id => _data.Find("TestLocation", id)).Where(l => l != null)),
                ["RCloudQuery/GetTestCountForTechnicianAndLocation"] = Query(ctx => TestsOf(ctx, "TechnicianId", "technicianId").Count(t => Same(t, "TestLocationId", ctx.Request.Query["testLocationId"]))),
                [Routes.QueryGetTestCountForFlowEPFan] = Query(ctx => TestsOf(ctx, "FlowEPFanId", "flowEPFanId").Count()),
                ["RCloudQuery/FindTestMatchByPendingId"] = Query(ctx => TestsOf(ctx, "PendingId", "pendingId").FirstOrDefault()),
                ["RCloudQuery/FindTestById"] = Query(ctx => TestsOf(ctx, "id", "id").FirstOrDefault()),
                ["RCloudQuery/FindTestsByLocationName"] = Query(ctx => TestsOf(ctx, "LocationName", "locationName")),
                [Routes.ExcaliburGetFlowEPForFanRoute] = FanCalibrationAsync,
                [Routes.ExcaliburCheckBySerialNumberRoute] = Query(ctx => FanCheck(ctx.Request.Query["serialNumber"])),
                [Routes.ExcaliburGaugeCheckBySerialNumberRoute] = Query(ctx => ApiResult(_data.ReadFile("calibration", "gauge-" + FileName(ctx.Request.Query["serialNumber"]) + ".json"))),
                [Routes.ExcaliburCalibrationBySerialNumberRoute] = (ctx, user) => Task.FromResult(Certificate("fan-", ctx.Request.Query["serialNumber"])),
                [Routes.ExcaliburGaugeCalibrationBySerialNumberRoute] = (ctx, user) => Task.FromResult(Certificate("gauge-", ctx.Request.Query["serialNumber"])),
                [Routes.AddErrorReportRouteNoPrefix] = ErrorReportAsync,
            };
            var anonymous = new HashSet<string> { "Ed", Routes.AccountLogin, Routes.AppVersionsPublished };

            _app.Map("/api/{**route}", async ctx =>
            {
                var route = (string)ctx.Request.RouteValues["route"];
                if (!apis.TryGetValue(route ?? "", out var api)) { await Results.NotFound(new { message = "Unknown API" }).ExecuteAsync(ctx); return; }
                string user = null;
                var refused = anonymous.Contains(route) ? (route == "Ed" ? null : CheckAppKey(ctx)) : Authorize(ctx, out user);
                await (refused ?? await api(ctx, user)).ExecuteAsync(ctx);
            });
            _app.MapGet("/", () => Results.Ok());
            _app.MapGet("/tables/{table}", (HttpContext ctx, string table) => ReadTable(ctx, table));
            _app.MapGet("/tables/{table}/{id}", (HttpContext ctx, string table, string id) => Authorize(ctx, out _) ?? Locked(() => Json(_data.Find(table, id)) ?? Results.NotFound()));
            _app.MapPost("/tables/{table}", async (HttpContext ctx, string table) => Authorize(ctx, out _) ?? InsertRow(table, await BodyAsync(ctx)));
            _app.MapPatch("/tables/{table}/{id}", async (HttpContext ctx, string table, string id) => Authorize(ctx, out _) ?? UpdateRow(ctx, table, id, await BodyAsync(ctx), false));
            _app.MapDelete("/tables/{table}/{id}", (HttpContext ctx, string table, string id) => Authorize(ctx, out _) ?? UpdateRow(ctx, table, id, null, true));
            // Blob storage: a test's photos are blobs "{testId}/{file}" in the container of its technician.
            _app.MapPut("/storage/{container}/{testId}/{file}", async (HttpContext ctx, string container, string testId, string file) =>
            {
                var test = Locked(() => _data.Find("Test", testId));
                if (test == null || container != Container(test) || ctx.Request.QueryString.Value?.TrimStart('?') != test.Value<string>("ImageStoreSas")) return Results.StatusCode(403);
                Directory.CreateDirectory(_data.PathOf("storage", FileName(container), FileName(testId)));
                using (var file1 = File.Create(_data.PathOf("storage", FileName(container), FileName(testId), FileName(file))))
                    await ctx.Request.Body.CopyToAsync(file1);
                return Results.StatusCode(201);
            });
            _app.MapGet("/storage/{container}", (HttpContext ctx, string container) =>
            {
                if (ctx.Request.Query["restype"] != "container" || ctx.Request.Query["comp"] != "list") return Results.BadRequest();
                var dir = _data.PathOf("storage", FileName(container));
                var names = Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(f => Path.GetRelativePath(dir, f).Replace('\\', '/')) : Enumerable.Empty<string>();
                var blobs = names.Where(n => n.StartsWith((string)ctx.Request.Query["prefix"] ?? "", StringComparison.Ordinal)).OrderBy(n => n, StringComparer.Ordinal);
                return Results.Content(new XElement("EnumerationResults", new XAttribute("ContainerName", container),
                    new XElement("Blobs", blobs.Select(n => new XElement("Blob", new XElement("Name", n))))).ToString(), "application/xml");
            });
            _app.MapGet("/storage/{container}/{**name}", (string container, string name) =>
            {
                var path = _data.PathOf(new[] { "storage", FileName(container) }.Concat(name.Split('/').Select(FileName)).ToArray());
                return File.Exists(path) ? Results.File(File.ReadAllBytes(path), "application/octet-stream")
                    : Results.Content("<Error><Code>BlobNotFound</Code><Message>The specified blob does not exist.</Message></Error>", "application/xml", Encoding.UTF8, 404);
            });
            WeatherLookup.Map(_app);
        }

        #region Accounts and tokens

        private IResult CheckAppKey(HttpContext ctx) =>
            ctx.Request.Headers["X-ZUMO-APPLICATION"] == SelsatoOnlineServiceAddresses.Live.RCloudServiceApplicationKey
                ? null : Results.Json(new { message = "Invalid application key" }, statusCode: 403);

        /// <summary>Null when the app key and the token (signature and expiry) are valid; else the refusal.</summary>
        private IResult Authorize(HttpContext ctx, out string userId)
        {
            userId = null;
            var refused = CheckAppKey(ctx);
            if (refused != null) return refused;
            var parts = ((string)ctx.Request.Headers["X-ZUMO-AUTH"] ?? "").Split('.');
            if (parts.Length == 3 && parts[2] == Sign(parts[0] + "." + parts[1]))
            {
                var claims = JObject.Parse(Encoding.UTF8.GetString(Base64Url(parts[1])));
                if (claims.Value<long>("exp") > DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                {
                    userId = claims.Value<string>("sub");
                    return null;
                }
            }
            return Results.Json(new { message = "Authentication token is missing, invalid or expired" }, statusCode: 401);
        }

        private string Sign(string text)
        {
            using (var hmac = new HMACSHA256(_secret))
                return Base64Url(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)));
        }

        private static string Base64Url(byte[] bytes) => Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        private static byte[] Base64Url(string text)
        {
            text = text.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(text.PadRight(text.Length + (4 - text.Length % 4) % 4, '='));
        }

        /// <summary>Accounts come from DATA/accounts.json: [{Email, Password, UserId, IsRcloudAccount, Activated}].</summary>
        private async Task<IResult> LoginAsync(HttpContext ctx, string unused)
        {
            var request = await BodyAsync(ctx);
            var account = ((_data.ReadFile("accounts.json") as JArray) ?? new JArray()).OfType<JObject>().FirstOrDefault(a =>
                string.Equals(a.Value<string>("Email"), request.Value<string>("emailAddress"), StringComparison.OrdinalIgnoreCase)
                && a.Value<string>("Password") == request.Value<string>("password"));
            if (account == null)
                return Results.Json(new { message = "Invalid email address or password" }, statusCode: 401);
            if (account.Value<bool?>("Activated") == false)
                return Json(new JObject { ["Message"] = "Account has not been activated" });
            var header = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
            var payload = Base64Url(Encoding.UTF8.GetBytes(new JObject
            {
                ["sub"] = account.Value<string>("UserId"),
                ["exp"] = DateTimeOffset.UtcNow.Add(_tokenLifetime).ToUnixTimeSeconds()
            }.ToString(Formatting.None)));
            return Json(new JObject
            {
                ["UserId"] = account.Value<string>("UserId"),
                ["IsRcloudAccount"] = account.Value<bool?>("IsRcloudAccount") ?? true,
                ["LoginResult"] = header + "." + payload + "." + Sign(header + "." + payload)
            });
        }

        #endregion

        #region Tables

        private T Locked<T>(Func<T> work)
        {
            lock (_data.Gate) return work();
        }

        private static async Task<JObject> BodyAsync(HttpContext ctx)
        {
            using (var reader = new StreamReader(ctx.Request.Body))
                return DataStore.ParseJson(await reader.ReadToEndAsync()) as JObject ?? new JObject();
        }

        private static IResult Json(JToken token, int status = 200) =>
            token == null ? null : Results.Content(token.ToString(Formatting.None), "application/json", Encoding.UTF8, status);

        /// <summary>GET /tables/{T}: $filter, $orderby, $skip, $top, $inlinecount=allpages, __includeDeleted.
        /// Technician rows can be read with the app key alone (login looks the technician up before it has a token).</summary>
        private IResult ReadTable(HttpContext ctx, string table)
        {
            var refused = Authorize(ctx, out _);
            if (refused != null && !(table == "Technician" && CheckAppKey(ctx) == null)) return refused;
            var q = ctx.Request.Query;
            Func<JObject, bool> filter;
            try { filter = ODataFilter.Parse(q["$filter"]); }
            catch (FormatException e) { return Results.Json(new { message = e.Message }, statusCode: 400); }
            return Locked(() =>
            {
                var rows = (q["__includeDeleted"] == "true" ? _data.Table(table) : _data.Live(table)).Where(filter).ToList();
                IEnumerable<JObject> result = rows;
                foreach (var order in ((string)q["$orderby"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Reverse())
                {
                    var parts = order.Trim().Split(' ');
                    var comparer = Comparer<object>.Create(ODataFilter.Compare);
                    result = parts.Length > 1 && parts[1] == "desc"
                        ? result.OrderByDescending(r => ODataFilter.Member(r, parts[0]), comparer)
                        : result.OrderBy(r => ODataFilter.Member(r, parts[0]), comparer);
                }
                if (int.TryParse(q["$skip"], out var skip)) result = result.Skip(skip);
                if (int.TryParse(q["$top"], out var top)) result = result.Take(top);
                var page = new JArray(result);
                return Json(q["$inlinecount"] == "allpages" ? new JObject { ["results"] = page, ["count"] = rows.Count } : (JToken)page);
            });
        }

        /// <summary>Members of a stored test that are rows of other tables: stored there when new (the
        /// test's data sets, targets and its location); other nested objects are references or rows the
        /// client sends itself, so they are only linked by their id.</summary>
        private static readonly Dictionary<string, string> TestGraph = new Dictionary<string, string>
        {
            ["TestLocation"] = "TestLocation", ["PressureTargets"] = "PressureTarget",
            ["BaselineTargets"] = "BaselineTarget", ["TestDataSets"] = "TestDataSet"
        };

        private IResult InsertRow(string table, JObject row) => Locked(() =>
        {
            var existing = _data.Find(table, row.Value<string>("id"));
            if (existing != null) return Json(existing, 409);
            if (table == "Test")
            {
                foreach (var member in row.Properties().Where(p => p.Value is JObject || p.Value is JArray).ToList())
                {
                    if (member.Value is JObject child && child.Value<string>("id") is string childId && row[member.Name + "Id"]?.Type != JTokenType.String)
                        row[member.Name + "Id"] = childId;   // link by id, as the foreign key of the nested object
                    if (TestGraph.TryGetValue(member.Name, out var childTable))
                    {
                        foreach (var item in (member.Value as JArray)?.OfType<JObject>() ?? new[] { (JObject)member.Value })
                        {
                            if (_data.Find(childTable, item.Value<string>("id")) != null) continue;
                            if (item.ContainsKey("TestId") && item["TestId"].Type == JTokenType.Null) item["TestId"] = row["id"];
                            if (item.ContainsKey("TechnicianId") && item["TechnicianId"].Type == JTokenType.Null) item["TechnicianId"] = row["TechnicianId"];
                            var stored = _data.Insert(childTable, (JObject)item.DeepClone());
                            if (member.Value is JObject && row[member.Name + "Id"]?.Type != JTokenType.String)
                                row[member.Name + "Id"] = stored["id"];   // a new nested object is linked by the id it was stored under
                        }
                        _data.Save(childTable);
                    }
                    member.Remove();
                }
                row["ExportId"] = "EXP-" + (_data.Table("Test").Count + 1).ToString("D6", CultureInfo.InvariantCulture);
                row["ImageStoreUrl"] = BaseUrl + "/storage/" + Container(row);
                row["ImageStoreSas"] = "sig=" + Guid.NewGuid().ToString("N");
            }
            _data.Insert(table, row);
            _data.Save(table);
            return Json(row, 201);
        });

        /// <summary>PATCH merges the sent members; DELETE marks the row deleted. An If-Match version that is
        /// not the stored one is refused with 412 and the stored row.</summary>
        private IResult UpdateRow(HttpContext ctx, string table, string id, JObject changes, bool delete) => Locked(() =>
        {
            var row = _data.Find(table, id);
            if (row == null || row.Value<bool?>("deleted") == true) return Results.NotFound(new { message = $"{table} {id} not found" });
            var ifMatch = ((string)ctx.Request.Headers["If-Match"])?.Trim('"');
            if (ifMatch != null && ifMatch != row.Value<string>("version")) return Json(row, 412);
            if (delete) row["deleted"] = true;
            else
                foreach (var p in changes.Properties().Where(p => p.Name != "id" && p.Name != "version" && p.Name != "updatedAt" && p.Name != "createdAt"))
                    row[p.Name] = p.Value;
            _data.Stamp(row);
            _data.Save(table);
            return Json(row);
        });

        #endregion

        #region Custom APIs

        private Func<HttpContext, string, Task<IResult>> Query(Func<HttpContext, object> answer) =>
            (ctx, user) => Task.FromResult(Locked(() => Results.Content(JsonConvert.SerializeObject(answer(ctx)), "application/json")));

        private IEnumerable<JObject> TestsOf(HttpContext ctx, string member, string parameter) =>
            _data.Live("Test").Where(t => Same(t, member, ctx.Request.Query[parameter])).ToList();

        private static bool Same(JObject row, string member, string value) =>
            string.Equals(Convert.ToString(ODataFilter.Member(row, member), CultureInfo.InvariantCulture), value, StringComparison.OrdinalIgnoreCase);

        /// <summary>The blob container of a test's photos: its technician id, lower case, without dashes.</summary>
        private static string Container(JObject test) => (test.Value<string>("TechnicianId") ?? "").ToLowerInvariant().Replace("-", "");

        private static string FileName(string value) => string.Concat((value ?? "").Where(c => char.IsLetterOrDigit(c) || c == '-' || c == '_' || c == '.')).TrimStart('.');

        private static JObject ApiResult(JToken dto, string missing = "No calibration data found for this serial number") => dto == null
            ? new JObject { ["Result"] = 2, ["ResultMessage"] = missing, ["DTOs"] = new JArray() }
            : new JObject { ["Result"] = 1, ["DTOs"] = new JArray(dto) };

        private async Task<IResult> AppVersionsAsync(HttpContext ctx, string unused)
        {
            var yours = await BodyAsync(ctx);
            var published = ((_data.ReadFile("appversions.json") as JArray) ?? new JArray()).OfType<JObject>()
                .Where(v => v.Value<string>("AppSourceId") == yours.Value<string>("AppSourceId"))
                .OrderByDescending(v => new Version(v.Value<int>("ClientMajorVersion"), v.Value<int>("ClientMinorVersion"), v.Value<int>("ClientRevisionVersion"), v.Value<int>("ClientBuildNumber")))
                .FirstOrDefault();
            return Json(ApiResult(published == null ? null : new JObject { ["YourAppVersion"] = yours, ["PublishedAppVersion"] = published }, "No published version for this app"));
        }

        /// <summary>Fan calibration: DATA/calibration/fan-{serial}.json holds the GetFlowEPForFanResultDTO.</summary>
        private async Task<IResult> FanCalibrationAsync(HttpContext ctx, string user)
        {
            var request = await BodyAsync(ctx);
            var dto = _data.ReadFile("calibration", "fan-" + FileName(request.Value<string>("SerialNumber")) + ".json");
            var model = request.Value<int?>("FirmwareModelId");
            return Json(ApiResult(dto != null && (model == null || dto.Value<int>("FirmwareModelId") == model) ? dto : null));
        }

        private JObject FanCheck(string serial)
        {
            var dto = _data.ReadFile("calibration", "fan-" + FileName(serial) + ".json");
            return ApiResult(dto == null ? null : new JObject
            {
                ["SerialNumber"] = serial, ["FanModel"] = dto["FanModel"], ["FirmwareModelId"] = dto["FirmwareModelId"],
                ["CertificateNumber"] = dto["RCloudFlowEPFan"]?["CertificateNumber"], ["ParametersCreatedOn"] = dto["RCloudFlowEPFan"]?["ParametersCreatedOn"]
            });
        }

        private IResult Certificate(string prefix, string serial)
        {
            var path = _data.PathOf("calibration", prefix + FileName(serial) + ".pdf");
            return File.Exists(path) ? Results.File(File.ReadAllBytes(path), "application/pdf") : Results.NotFound(new { message = "No certificate for this serial number" });
        }

        private async Task<IResult> ErrorReportAsync(HttpContext ctx, string user)
        {
            var report = await BodyAsync(ctx);
            var id = Guid.NewGuid().ToString();
            Directory.CreateDirectory(_data.PathOf("errorreports"));
            File.WriteAllText(_data.PathOf("errorreports", id + ".json"), report.ToString(Formatting.Indented));
            return Json(new JValue(id));
        }

        #endregion
    }
}
