// Stands in for the EnableMobileService backend (and the emanage letter call) the app talks to: a minimal API over
// the in-memory Store loaded at start. Run: dotnet Service.dll --urls http://127.0.0.1:PORT [--data DIR/data.json]
// Audio is served from DIR/Audio, the folder the FTP replacement writes into.
var builder = WebApplication.CreateBuilder(args);
builder.WebHost.ConfigureKestrel(k => { k.Limits.MaxRequestBufferSize = 1 << 23; k.Limits.MaxRequestLineSize = 1 << 22; k.Limits.MaxRequestHeadersTotalSize = 1 << 23; });
builder.Logging.SetMinimumLevel(LogLevel.Warning).AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Information);
var app = builder.Build();
var db = Store.Load(Path.GetFullPath(app.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json")));

app.MapPost("/EnableMobileService/token", async (HttpContext c) =>
{
    var f = await c.Request.ReadFormAsync();
    lock (db) return db.Token(f["username"], f["password"]);
});
app.Map("/EnableMobileService/api/{area}/{method}", async (HttpContext c, string method) =>
{
    var body = await new StreamReader(c.Request.Body).ReadToEndAsync();
    lock (db) return db.Call(method, c, body);
});
app.MapGet("/emanage/api/DeliverManagementAPI/GethtmlPath", (HttpContext c) => { lock (db) return db.Call("GethtmlPath", c, ""); });
app.MapGet("/EnableMobileService/Audio/{**path}", (string path) =>
{
    var f = Path.Combine(db.Root, "Audio", path);
    return File.Exists(f) ? Results.File(f, f.EndsWith(".wav") ? "audio/wav" : "audio/mp4", enableRangeProcessing: true) : Results.NotFound();
});
app.Run();
