// Stand-in for the remote service the app saves its models to: keeps each JSON body put to
// /api/{type}/{id} and returns it on GET. Listens on 127.0.0.1:5080 unless --urls says otherwise.
using System.Collections.Concurrent;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls("http://127.0.0.1:5080");
var app = builder.Build();
var models = new ConcurrentDictionary<(string Type, string Id), string>();

app.MapPut("/api/{type}/{id}", async (string type, string id, HttpRequest request) =>
{
    using var reader = new StreamReader(request.Body);
    models[(type, id)] = await reader.ReadToEndAsync();
    return Results.NoContent();
});
app.MapGet("/api/{type}/{id}", (string type, string id) =>
    models.TryGetValue((type, id), out var body) ? Results.Content(body, "application/json") : Results.NotFound());

app.Run();
