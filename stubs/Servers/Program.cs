// Stand-in for the add-in's servers, on loopback: the sign-in server (plain), the design-document server with its SignalR hub, and the technical-data server.
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.WebUtilities;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
{
    builder.WebHost.UseUrls("http://127.0.0.1:5080");
}

builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.Services.AddSignalR();
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);

var app = builder.Build();

// Settings: --DocumentsFolder=DIR, --UserId=ID, --UserName=NAME (or the same keys in the environment).
var documentsFolder = app.Configuration["DocumentsFolder"] ?? Path.Combine(Path.GetTempPath(), "servers-documents");
var userId = app.Configuration["UserId"] ?? "local-user";
var userName = app.Configuration["UserName"] ?? "designer";
var dataFolder = Path.Combine(AppContext.BaseDirectory, "data");

var codes = new ConcurrentDictionary<string, bool>();
var tokens = new ConcurrentDictionary<string, string>(); // access token -> user id

// The add-in joins "{IntegrationServicesServer}" and "/Technical/..." into "//Technical/...":
// repeated slashes are folded into one before routing.
app.Use((context, next) =>
{
    context.Request.Path = new PathString(Regex.Replace(context.Request.Path.Value ?? "/", "/{2,}", "/"));
    return next();
});
app.UseRouting();

// The user id of the request's bearer token, or null for a missing or unknown token.
string UserOf(HttpRequest request)
{
    var header = request.Headers.Authorization.ToString();
    return header.StartsWith("Bearer ", StringComparison.Ordinal) && tokens.TryGetValue(header.Substring(7), out var uid) ? uid : null;
}

string TypeFolder(string uid, string type) => Path.Combine(documentsFolder, uid, type);

// Sign-in server: the sign-in is immediate; the browser is sent back with a one-time code.
app.MapGet("/oauth/authorize", (string redirect_uri, string state) =>
{
    var code = Guid.NewGuid().ToString("N");
    codes[code] = true;
    return Results.Redirect(QueryHelpers.AddQueryString(redirect_uri, new Dictionary<string, string> { ["code"] = code, ["state"] = state ?? string.Empty }));
});
app.MapGet("/oauth_callback", () => Results.Text("Signed in."));
app.MapPost("/oauth/token", (string grant_type, string code) =>
{
    if (grant_type != "authorization_code" || code == null || !codes.TryRemove(code, out _))
    {
        return Results.BadRequest(new { error = "invalid_grant" });
    }

    var token = Guid.NewGuid().ToString("N");
    tokens[token] = userId;
    return Results.Json(new Dictionary<string, object>
    {
        ["access_token"] = token,
        ["token_type"] = "Bearer",
        ["subscription_info"] = new Dictionary<string, string> { ["UID"] = userId, ["LogonID"] = userName }
    });
});
app.MapPost("/oauth/logout", (string access_token) =>
{
    if (access_token != null)
    {
        tokens.TryRemove(access_token, out _);
    }

    return Results.Ok();
});

// Design-document server: one JSON file a document, in DocumentsFolder/{user}/{type}/{id}.json.
app.MapGet("/api/document/{type:alpha}/listDocuments/{includeContent:bool}", (HttpRequest request, string type, bool includeContent) =>
{
    var uid = UserOf(request);
    if (uid == null) return Results.Unauthorized();
    var folder = TypeFolder(uid, type);
    var documents = Directory.Exists(folder)
        ? Directory.GetFiles(folder, "*.json").Select(f => JsonSerializer.Deserialize<DocumentModel>(File.ReadAllText(f))).ToList()
        : new List<DocumentModel>();
    if (!includeContent) documents.ForEach(d => d.Content = null);
    return Results.Json(documents);
});
app.MapGet("/api/document/{type:alpha}/getDocument/{id:guid}", (HttpRequest request, string type, Guid id) =>
{
    var uid = UserOf(request);
    if (uid == null) return Results.Unauthorized();
    var file = Path.Combine(TypeFolder(uid, type), id + ".json");
    return File.Exists(file) ? Results.Text(File.ReadAllText(file), "application/json") : Results.NotFound();
});
app.MapDelete("/api/document/{type:alpha}/Delete/{id:guid}", (HttpRequest request, string type, Guid id) =>
{
    var uid = UserOf(request);
    if (uid == null) return Results.Unauthorized();
    var file = Path.Combine(TypeFolder(uid, type), id + ".json");
    if (!File.Exists(file)) return Results.NotFound();
    File.Delete(file);
    return Results.Ok();
});
// Adds a document (Content is Base64 of the design's UTF-8 text) and tells the user's
// subscribers for the document's IntegrationType.
app.MapPost("/api/document/{type:alpha}/addDocument", async (HttpRequest request, string type, DocumentModel document, IHubContext<SubscribeHub> hub) =>
{
    var uid = UserOf(request);
    if (uid == null) return Results.Unauthorized();
    var folder = TypeFolder(uid, type);
    if (document?.Content == null || !Convert.TryFromBase64String(document.Content, new byte[document.Content.Length], out _))
    {
        return Results.BadRequest("Content must be Base64.");
    }

    if (document.DocumentId == Guid.Empty) document.DocumentId = Guid.NewGuid();
    document.DateModified = DateTime.UtcNow;
    if (document.DateCreated == default) document.DateCreated = document.DateModified;
    Directory.CreateDirectory(folder);
    var json = JsonSerializer.Serialize(document);
    await File.WriteAllTextAsync(Path.Combine(folder, document.DocumentId + ".json"), json);
    await hub.Clients.Group(SubscribeHub.Group(uid, document.IntegrationType)).SendAsync("newDocumentNotification", json);
    return Results.Json(document);
});
app.MapHub<SubscribeHub>("/hubs/subscribe");

// Technical-data server: data/{name}.json for /Technical/{name}.
var technicalNames = Directory.GetFiles(dataFolder, "*.json").Select(Path.GetFileNameWithoutExtension).ToHashSet();
app.MapGet("/Technical/{name}", (HttpRequest request, string name) =>
{
    if (UserOf(request) == null) return Results.Unauthorized();
    return technicalNames.Contains(name) ? Results.File(Path.Combine(dataFolder, name + ".json"), "application/json") : Results.NotFound();
});

app.Run();

class DocumentModel
{
    public Guid DocumentId { get; set; }
    public string DocumentName { get; set; }
    public int IntegrationType { get; set; }
    public DateTime DateCreated { get; set; }
    public DateTime DateModified { get; set; }
    public string Content { get; set; }
}

// The notification hub: a connection subscribes to one user's documents of one integration type.
class SubscribeHub : Hub
{
    public static string Group(string userId, int integrationType) => userId + ":" + integrationType;

    public Task SubscribeUser(string userId, int integrationType) =>
        Groups.AddToGroupAsync(Context.ConnectionId, Group(userId, integrationType));
}
