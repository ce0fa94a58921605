// Stands in for the plan's web services (sign-in, member API, documents) and the outside services the app calls.
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace VeldaNo.Server
{
    /// <summary>
    /// The running server. Start it in-process with Start(port), read what it sent from Outbox,
    /// and Stop (or Dispose) it at the end.
    /// </summary>
    public sealed class StubServer : IDisposable
    {
        private readonly WebApplication _app;

        public string BaseUrl { get; }
        public Store Store { get; }
        public IReadOnlyList<OutboxMessage> Outbox => Store.Outbox;

        private StubServer(WebApplication app, Store store, string baseUrl)
        {
            _app = app;
            Store = store;
            BaseUrl = baseUrl;
        }

        /// <summary>
        /// Starts the server on 127.0.0.1 at the given port (0 picks a free one) with a fresh copy
        /// of data.json.
        /// </summary>
        public static StubServer Start(int port)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            // The host process (launcher, tests, Program) handles Ctrl+C and signals itself.
            builder.Services.AddSingleton<IHostLifetime, HostedInProcess>();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            var app = builder.Build();

            string json;
            using (var stream = typeof(StubServer).Assembly.GetManifestResourceStream("VeldaNo.Server.data.json"))
            using (var reader = new StreamReader(stream))
            {
                json = reader.ReadToEnd();
            }
            var store = new Store(json);

            // One request at a time, so the handlers can change the data freely.
            var gate = new SemaphoreSlim(1, 1);
            app.Use(async (context, next) =>
            {
                await gate.WaitAsync();
                try
                {
                    await next();
                }
                finally
                {
                    gate.Release();
                }
            });

            // Calls with a valid token only; the caller's master id goes into Items["MasterId"].
            var secured = app.MapGroup("").AddEndpointFilter(async (context, next) =>
            {
                var masterId = store.MasterIdOf(context.HttpContext.Request.Headers.Authorization.ToString());
                if (masterId == null)
                {
                    return Results.Unauthorized();
                }
                context.HttpContext.Items["MasterId"] = masterId.Value;
                return await next(context);
            });

            Sso.Map(app, secured, store);
            Member.Map(app, secured, store);
            Documents.Map(app, secured, store);
            Outside.Map(app, store);
            app.MapGet("/outbox", () => Results.Json(store.Outbox));

            app.StartAsync().GetAwaiter().GetResult();
            var address = app.Urls.First();
            return new StubServer(app, store, address);
        }

        /// <summary>
        /// A JSON reply of a node kept in the data, written as it stands.
        /// </summary>
        public static IResult Json(JsonNode node)
        {
            return Results.Text(node == null ? "null" : node.ToJsonString(), "application/json");
        }

        public static async Task<JsonObject> Body(HttpRequest request)
        {
            return (await JsonNode.ParseAsync(request.Body))?.AsObject();
        }

        public void Stop()
        {
            _app.StopAsync().GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            Stop();
            ((IDisposable)_app).Dispose();
        }

        private sealed class HostedInProcess : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;

            public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        }
    }
}
