// Stands for the reseller portal, the booking system and the scan service that the tray program and its libraries call.
using System.Collections.Concurrent;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
var cfg = builder.Configuration;
string Setting(string name, string fallback) => cfg[name] ?? Environment.GetEnvironmentVariable(name.Replace('-', '_').ToUpperInvariant()) ?? fallback;
var resellerKey = Setting("reseller-key", null);
var bookingKey = Setting("booking-key", null);
var scanKey = Setting("scan-key", null);
var adminPort = int.Parse(Setting("admin-port", "8080"));
builder.WebHost.ConfigureKestrel(k =>
{
    k.ListenLocalhost(int.Parse(Setting("https-port", "443")), l => l.UseHttps(Setting("pfx", "server.pfx"), Setting("pfx-password", "")));
    k.Listen(IPAddress.Loopback, adminPort);
});
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();
app.UseWebSockets();

var received = new ConcurrentQueue<JsonObject>();
var sockets = new ConcurrentDictionary<string, WebSocket>();
var sendLock = new SemaphoreSlim(1);
var refuseCount = 0;
var scanId = 0;

void Keep(string kind, string path, JsonNode body) =>
    received.Enqueue(new JsonObject { ["n"] = received.Count + 1, ["time"] = DateTime.Now.ToString("HH:mm:ss.fff"), ["kind"] = kind, ["path"] = path, ["body"] = body });

bool Bearer(HttpContext c, string key) => key != null && c.Request.Headers.Authorization.ToString() == "bearer " + key;

async Task<JsonObject> Body(HttpContext c, string note = "")
{
    var o = await JsonNode.ParseAsync(c.Request.Body) as JsonObject;
    Keep(c.Request.Method + note, c.Request.Path + c.Request.QueryString, o.DeepClone());
    return o;
}

app.MapPost("/Printer/setup/RegisterPrinter", async (HttpContext c) =>
{
    if (!Bearer(c, resellerKey)) return Results.Unauthorized();
    var o = await Body(c);
    return Results.Json(new { Success = (int?)o["ResellerId"] > 0 });
});

app.MapPost("/api/CloudPrinterApplications/", async (HttpContext c) =>
{
    if (!Bearer(c, bookingKey)) return Results.Unauthorized();
    var o = await Body(c);
    return Results.Json(new { IsSuccess = (int?)o["CompanyId"] > 0 });
});

async Task<IResult> ExternalRequest(HttpContext c, int id)
{
    if (!Bearer(c, bookingKey)) return Results.Unauthorized();
    var refused = Interlocked.Decrement(ref refuseCount) >= 0;
    if (!refused) Interlocked.Exchange(ref refuseCount, 0);
    var o = await Body(c, refused ? " refused with 500" : "");
    if (refused) return Results.StatusCode(500);
    o["Id"] = id;
    o["IsSuccess"] = true;
    return Results.Text(o.ToJsonString(), "application/json");
}
app.MapPost("/api/ExternalRequest/{id:int}", ExternalRequest);
app.MapPut("/api/ExternalRequest/{id:int}/statusMessage", ExternalRequest);

app.MapPost("/api/DocumentScans", async (HttpContext c) =>
{
    if (scanKey == null || c.Request.Headers["ApiKey"] != scanKey) return Results.Unauthorized();
    var o = await JsonNode.ParseAsync(c.Request.Body) as JsonObject;
    var image = (string)o["DocumentImage"];
    o["DocumentImage"] = image == null ? null : $"{image.Length} base64 chars";
    Keep("POST", "/api/DocumentScans", o);
    if (string.IsNullOrEmpty(image))
        return Results.Json(new { Success = false, ErrorMessage = "DocumentImage is missing", Id = 0 }, statusCode: 400);
    return Results.Json(new { Success = true, Id = Interlocked.Increment(ref scanId) });
});

async Task Socket(HttpContext c, string name, string key)
{
    if (!c.WebSockets.IsWebSocketRequest) { c.Response.StatusCode = 400; return; }
    if (!Bearer(c, key)) { c.Response.StatusCode = 401; return; }
    using var ws = await c.WebSockets.AcceptWebSocketAsync();
    sockets[name] = ws;
    Keep("socket-open", c.Request.Path + c.Request.QueryString, name);
    var buffer = new byte[4096];
    var message = new MemoryStream();
    try
    {
        while (ws.State == WebSocketState.Open)
        {
            var r = await ws.ReceiveAsync(buffer, CancellationToken.None);
            if (r.MessageType == WebSocketMessageType.Close) break;
            message.Write(buffer, 0, r.Count);
            if (!r.EndOfMessage) continue;
            Keep(name + (r.MessageType == WebSocketMessageType.Text ? "-text" : "-binary"), c.Request.Path,
                r.MessageType == WebSocketMessageType.Text ? Encoding.UTF8.GetString(message.ToArray()) : $"{message.Length} bytes");
            message.SetLength(0);
        }
        if (ws.State == WebSocketState.CloseReceived) await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
    }
    catch (Exception) { }
    sockets.TryRemove(new KeyValuePair<string, WebSocket>(name, ws));
    Keep("socket-closed", c.Request.Path + c.Request.QueryString, name);
}
app.Map("/Printer/setup/CreateWebsocket", c => Socket(c, "reseller", resellerKey));
app.Map("/api/CloudPrinterApplications/{companyId:int}/RegisterWebsocket", c => Socket(c, "booking", bookingKey));

// Admin, plain HTTP on 127.0.0.1 only: send an action (header "Action": the ActionRequest JSON, body: the data) to a socket, close one, refuse external requests, list what came in.
var admin = app.MapGroup("/admin").RequireHost($"*:{adminPort}");
admin.MapPost("/send", async (HttpContext c, string socket) =>
{
    if (!sockets.TryGetValue(socket, out var ws)) return Results.Text($"no {socket} socket is open\n", statusCode: 404);
    var data = new MemoryStream();
    await c.Request.Body.CopyToAsync(data);
    await sendLock.WaitAsync();
    try
    {
        await ws.SendAsync(Encoding.UTF8.GetBytes(c.Request.Headers["Action"].ToString()), WebSocketMessageType.Text, true, CancellationToken.None);
        if (data.Length > 0) await ws.SendAsync(data.ToArray(), WebSocketMessageType.Binary, true, CancellationToken.None);
    }
    finally { sendLock.Release(); }
    return Results.Text($"sent to {socket}: header and {data.Length} data bytes\n");
});
admin.MapPost("/close", async (string socket) =>
{
    if (!sockets.TryGetValue(socket, out var ws)) return Results.Text($"no {socket} socket is open\n", statusCode: 404);
    await sendLock.WaitAsync();
    try { await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "closed by admin", CancellationToken.None); }
    finally { sendLock.Release(); }
    return Results.Text($"closed {socket}\n");
});
admin.MapPost("/refuse", (int count) => { refuseCount = count; return Results.Text($"next {count} external request calls answer 500\n"); });
admin.MapGet("/received", () => Results.Text(new JsonArray(received.Select(o => (JsonNode)o.DeepClone()).ToArray()).ToJsonString(new() { WriteIndented = true }) + "\n", "application/json"));
admin.MapGet("/sockets", () => string.Join("\n", sockets.Keys) + "\n");

app.Run();
