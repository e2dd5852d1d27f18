// Stand-in for the product's API, sign-in and payments servers, which can't be had here: one ASP.NET Core program on 127.0.0.1 serving what the program calls
using System.Text.Json;
using Belrirel.Api.Contracts;
using Belrirel.Api.Server;

// `--write-sims <folder>` writes the small sim files of data/sims (see SimFiles) and stops.
if (args is ["--write-sims", var simFolder])
{
    SimFiles.Write(simFolder);
    return;
}

ApiServer.Build(args).Run();

namespace Belrirel.Api.Server
{
    using Results = Microsoft.AspNetCore.Http.Results;

    /// <summary>
    /// Settings (command line, environment or appsettings): <c>urls</c> (default http://127.0.0.1:5000,
    /// the program's "Local" API address), <c>DataDirectory</c> (accounts, plans, sims, quizzes; default
    /// the data folder next to the binaries) and <c>StoreDirectory</c> (what the program sends; default
    /// store/ under the content root).
    /// </summary>
    public static class ApiServer
    {
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
                builder.WebHost.UseUrls("http://127.0.0.1:5000");
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.TypeInfoResolverChain.Insert(0, BelrirelApiJsonContext.Default));

            var data = new Data(builder.Configuration["DataDirectory"] ?? Path.Combine(AppContext.BaseDirectory, "data"));
            var store = new Store(builder.Configuration["StoreDirectory"] ?? Path.Combine(builder.Environment.ContentRootPath, "store"));
            var auth = new Auth(data.Load<ServerData>("server.json"), data.Load<List<Account>>("accounts.json"), store);

            var app = builder.Build();
            auth.Map(app);
            var api = new Api(data, store, auth);
            api.MapAnonymous(app);
            api.MapBlobs(app);
            var signedIn = app.MapGroup("").AddEndpointFilter(async (context, next) =>
            {
                if (await auth.UserOf(context.HttpContext.Request) is not { } user)
                    return Results.Json(new { error = "unauthorized", message = "Sign in first" }, statusCode: 401);
                context.HttpContext.Items[Api.UserKey] = user;
                return await next(context);
            });
            api.MapAccount(signedIn);
            api.MapDrills(signedIn);
            api.MapContent(signedIn);
            return app;
        }
    }

    /// <summary>The read-only data folder.</summary>
    public sealed class Data(string directory)
    {
        public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);

        public string Directory { get; } = Path.GetFullPath(directory);

        public T Load<T>(string relativePath) => JsonSerializer.Deserialize<T>(File.ReadAllText(PathOf(relativePath)), Json)!;

        /// <summary>The full path of a file in the folder; a path that leads out of it gives a name that is never there.</summary>
        public string PathOf(string relativePath)
        {
            var full = Path.GetFullPath(Path.Combine(Directory, relativePath));
            return full.StartsWith(Directory + Path.DirectorySeparatorChar, StringComparison.Ordinal) ? full : Path.Combine(Directory, "-");
        }
    }
}
