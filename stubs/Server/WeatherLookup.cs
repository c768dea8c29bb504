// Stand-in for the weather lookup web service the app calls (027 WeatherLookupApi):
// GET /weather?q={lat},{lon} or q={zip}&format=json&num_of_days=1&key=... answers the current
// condition as JSON in the shape 027's WeatherData reads (metric pressure in hPa). The values are
// computed from the position asked; a five-digit zip stands for the centre of its cell on the grid
// the map stand-in uses (row = zip / 1000 from latitude 25, column = zip % 1000 from longitude -125).
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Server
{
    public static class WeatherLookup
    {
        public static void Map(IEndpointRouteBuilder app)
        {
            app.MapGet("/weather", (HttpContext ctx) =>
            {
                string q = ctx.Request.Query["q"];
                if (string.IsNullOrWhiteSpace(q) || ctx.Request.Query["format"] != "json")
                    return Results.BadRequest(new { data = new { error = new[] { new { msg = "Parameters q and format=json are required" } } } });
                var parts = q.Split(',');
                double lat, lon;
                if (!(parts.Length == 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                    && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lon)))
                {
                    if (!Regex.IsMatch(q.Trim(), @"^\d{5}(-\d{4})?$"))
                        return Results.Json(new { data = new { error = new[] { new { msg = "Unable to find any matching weather location to the query submitted!" } } } });
                    int zip = int.Parse(q.Trim().Substring(0, 5));
                    lat = 25 + zip / 1000 * 0.24 + 0.12;
                    lon = -125 + zip % 1000 * 0.058 + 0.029;
                }
                int tempC = (int)Math.Round(30 - 0.45 * Math.Abs(lat) + 4 * Math.Sin(lon / 8));
                int windKmph = (int)Math.Round(5 + 20 * Math.Abs(Math.Sin(lat * lon)));
                var condition = new
                {
                    observation_time = DateTime.UtcNow.ToString("hh:mm tt", CultureInfo.InvariantCulture),
                    temp_C = tempC,
                    temp_F = (int)Math.Round(tempC * 9.0 / 5 + 32),
                    windspeedKmph = windKmph,
                    windspeedMiles = (int)Math.Round(windKmph * 0.621371),
                    winddirDegree = (int)Math.Round(Math.Abs(lat * lon)) % 360,
                    pressure = (int)Math.Round(1013 - 15 * Math.Cos(lat + lon)),
                    humidity = (int)Math.Round(40 + 40 * Math.Abs(Math.Cos(lat))),
                    cloudcover = (int)Math.Round(100 * Math.Abs(Math.Sin(lon))),
                    precipMM = 0.0,
                    visibility = 10
                };
                return Results.Json(new { data = new { request = new[] { new { type = parts.Length == 2 ? "LatLon" : "Zipcode", query = q } }, current_condition = new[] { condition } } });
            });
        }
    }
}
