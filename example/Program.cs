/*
 * Builds a host with file logging, a memory cache and core services, then serves the current time,
 * cached in memory, at /time to Bearer-authorized callers.
 */
using Furion;
using Swan.IPCAS.Server.Core.Extensions;
using Swan.IPCAS.Server.Core.Utils;

var builder = WebApplication.CreateBuilder(args);
builder.Services.ConfigLogging();
builder.Services.AddMemoryCache();
builder.Services.AddCore();

var app = builder.Build();
App.RootServices = app.Services;

app.MapGet("/time", () => MemoryHandler.FindInMemory(() => DateTime.Now.ToString("O"), "time"))
    .RequireAuthorization("Bearer");

app.Run();
