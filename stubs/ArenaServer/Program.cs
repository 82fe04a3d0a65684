// Stand-in for the competition server ("Arena") that the console loads its bouts from and sends
// its results to. It serves the routes the console calls from arena-data.json and keeps the
// results posted in memory, so a result it records takes the bout off the open list. Sign-in is not
// rebuilt: any token request gets a new token, and the other routes answer 401 without one.
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();

var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "arena-data.json")))!;
var fights = data["fights"]!.AsArray().Select(f => f!.AsObject()).ToList();
var tokens = new HashSet<string>();
var results = new Dictionary<string, JsonObject>();
var state = new object();

JsonObject? Fight(string id) => fights.FirstOrDefault(f => (string?)f["id"] == id);

JsonObject Form(IFormCollection form, params string[] keys)
{
    var entry = new JsonObject();
    foreach (var key in keys)
        entry[key] = form[key].ToString();
    return entry;
}

app.Use(async (context, next) =>
{
    string path = context.Request.Path;
    string auth = context.Request.Headers.Authorization.ToString();
    bool known;
    lock (state)
        known = auth.StartsWith("Bearer ") && tokens.Contains(auth.Substring(7));
    if (path != "/oauth/v2/token" && !known)
    {
        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
        return;
    }
    await next();
    if (context.Response.StatusCode < 400)
        Console.WriteLine($"{context.Request.Method} {path} -> {context.Response.StatusCode}");
});

app.MapGet("/oauth/v2/token", () =>
{
    string token = Guid.NewGuid().ToString("N");
    lock (state)
        tokens.Add(token);
    return Results.Json(new { access_token = token, expires_in = 3600 });
});

app.MapGet("/api/json/scoreboard/sport-event", () => Results.Json(new JsonObject { ["events"] = data["events"]!.DeepClone() }));

app.MapGet("/api/json/scoreboard/fight/open/{matId}", (string matId) =>
{
    bool knownMat = data["events"]!.AsArray().Any(e => e!["mats"]!.AsArray().Any(m => (string?)m!["id"] == matId));
    if (!knownMat)
        return Results.NotFound();
    var open = new JsonArray();
    lock (state)
        foreach (var fight in fights.Where(f => (string?)f["matId"] == matId && !results.ContainsKey((string)f["id"]!)))
        {
            var copy = fight.DeepClone().AsObject();
            copy["victoryTypesArray"] = data["victoryTypesArray"]!.DeepClone();
            open.Add(copy);
        }
    return Results.Json(new JsonObject { ["fights"] = open });
});

app.MapPost("/api/json/fight/get/{fightId}/starting", async (string fightId, HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    if (Fight(fightId) == null)
        return Results.NotFound();
    return Results.Ok(Form(form, "id"));
});

app.MapPost("/api/json/technical-point/{roundId}", async (string roundId, HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    if (!fights.Any(f => (string?)f["round1Id"] == roundId || (string?)f["round2Id"] == roundId))
        return Results.NotFound();
    var point = Form(form, "fighter", "points", "second");
    point["round"] = roundId;
    return Results.Json(point, statusCode: StatusCodes.Status201Created);
});

app.MapPost("/api/json/ranking-point/{fightId}", async (string fightId, HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    if (Fight(fightId) == null)
        return Results.NotFound();
    var result = Form(form, "fighter", "victoryType", "second");
    lock (state)
        results[fightId] = result;
    return Results.Json(result, statusCode: StatusCodes.Status201Created);
});

app.Run();
