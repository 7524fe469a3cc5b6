// Stand-in for the client-domain service and the backend, which can't be had here: it answers the
// calls that LoginPage, Form1, RabbitMQTTHelper and the bot make, from data.json beside it, and keeps
// what is posted in memory. Its sign-in is a plain stand-in: a known user name and password get a
// random token, which the /api/app calls then require.
// Start: dotnet run --project stubs/Backend -- --urls http://127.0.0.1:5080
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();

var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")))!;
var tokens = new ConcurrentDictionary<string, string>();
var userStrategies = new ConcurrentDictionary<string, JsonObject>();
var rounds = new ConcurrentBag<JsonObject>();

app.MapGet("/api/services/app/ClientDomain/GetClientByDomainName", (HttpContext context, string? domainName) =>
{
    var domain = data["clientDomains"]!.AsArray().FirstOrDefault(d => (string?)d!["domainName"] == domainName);
    if (domain == null)
    {
        return Results.Json(new { result = (object?)null, success = false, error = new { code = 0, message = $"There is no client with the domain name {domainName}." }, unAuthorizedRequest = false, __abp = true });
    }
    var client = new { name = (string?)domain["name"], backendUrl = $"{context.Request.Scheme}://{context.Request.Host}/", logoUrl = "", applicationId = 1, id = (string?)domain["id"] };
    return Results.Json(new { result = client, success = true, error = (object?)null, unAuthorizedRequest = false, __abp = true });
});

app.MapPost("/connect/token", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    var user = data["users"]!.AsArray().FirstOrDefault(u => (string?)u!["userName"] == form["username"] && (string?)u!["password"] == form["password"]);
    // The client comes in the form or, as IdentityModel sends it, in a Basic authorization header.
    var basic = request.Headers.Authorization.ToString();
    var clientId = basic.StartsWith("Basic ") ? Encoding.UTF8.GetString(Convert.FromBase64String(basic.Substring(6))).Split(':')[0] : form["client_id"].ToString();
    if (form["grant_type"] != "password" || clientId != "Aviator_App" || form["scope"] != "Aviator")
    {
        return Results.Json(new { error = "invalid_request", error_description = "Only the password grant of Aviator_App for the scope Aviator is served." }, statusCode: 400);
    }
    if (user == null)
    {
        return Results.Json(new { error = "invalid_grant", error_description = "Invalid username or password!" }, statusCode: 400);
    }
    var token = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
    tokens[token] = (string)user["userName"]!;
    return Results.Json(new { access_token = token, token_type = "Bearer", expires_in = 3600, scope = "Aviator" });
});

// The user whose token the request carries, or null.
string? UserOf(HttpContext context)
{
    var header = context.Request.Headers.Authorization.ToString();
    return header.StartsWith("Bearer ") && tokens.TryGetValue(header.Substring(7), out var userName) ? userName : null;
}

var api = app.MapGroup("/api/app").AddEndpointFilter(async (context, next) =>
    UserOf(context.HttpContext) != null ? await next(context) : Results.Unauthorized());

api.MapGet("/avi-client-hoster", () => data["hosters"]);

api.MapGet("/strategy", () => data["strategies"]);

api.MapGet("/user-strategy/mqtt-configurations", () => data["mqtt"]);

api.MapPost("/user-strategy", (HttpContext context, JsonObject userStrategy) =>
{
    var userName = UserOf(context)!;
    userStrategy["id"] = Guid.NewGuid().ToString();
    userStrategy["userId"] = userName;
    userStrategies[$"{userName}/{userStrategy["aviClientHosterId"]}"] = userStrategy;
    return userStrategy;
});

api.MapGet("/user-strategy", () => userStrategies.Values);

api.MapPost("/avi-round", (JsonObject round) =>
{
    round["id"] ??= Guid.NewGuid().ToString();
    rounds.Add(round);
    return round;
});

// The program sends both dates as its local-culture strings: this machine's culture reads them,
// the invariant one where it can't.
DateTime ParseDate(string text) =>
    DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out var date) ? date : DateTime.Parse(text, CultureInfo.InvariantCulture);

api.MapGet("/avi-round", (string aviClientHosterId, string startDate, string endDate) =>
{
    var (start, end) = (ParseDate(startDate), ParseDate(endDate));
    return rounds.Where(r => (string?)r["aviClientHosterId"] == aviClientHosterId)
        .Select(r => (round: r, time: r["time"]!.GetValue<DateTime>()))
        .Where(r => r.time >= start && r.time <= end)
        .OrderBy(r => r.time)
        .Select(r => r.round);
});

app.Run();
