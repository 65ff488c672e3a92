// Stand-in for the backend Web API that src/Services call, which is not part of this project and
// can't be had here. It keeps its data in memory (see Store), starting from seed.json, and answers
// only the routes that the services call.
using System.Text.Json.Nodes;

namespace Api;

public static class ApiServer
{
    /// <summary>
    /// The routes that hold a list each, with the Dutch noun that their errors use.
    /// </summary>
    private static readonly Dictionary<string, string> Kinds = new()
    {
        ["customer"] = "klant",
        ["driver"] = "bestuurder",
        ["reservation"] = "reservatie",
        ["car"] = "wagen",
        ["cardamage"] = "schade",
        ["carexemption"] = "vrijstelling"
    };

    /// <summary>
    /// Builds the server; it listens on http://localhost:5080 unless the arguments give --urls.
    /// </summary>
    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://localhost:5080");
        builder.Services.AddCors();
        // Property names go out as the app's classes spell them, e.g. "TotalCars".
        builder.Services.ConfigureHttpJsonOptions(options => options.SerializerOptions.PropertyNamingPolicy = null);

        var app = builder.Build();
        var store = new Store(Path.Combine(AppContext.BaseDirectory, "seed.json"));

        // Before the token check, so that a 401 still carries the headers the browser needs to
        // read its Error.
        app.UseCors(policy => policy.SetIsOriginAllowed(origin => new Uri(origin).IsLoopback).AllowAnyHeader().AllowAnyMethod());
        app.Use(async (context, next) =>
        {
            string header = context.Request.Headers.Authorization;
            string token = header != null && header.StartsWith("Bearer ") ? header.Substring("Bearer ".Length) : null;
            if (!context.Request.Path.StartsWithSegments("/api/user") && store.GetSession(token) == null)
            {
                await Error(StatusCodes.Status401Unauthorized, "U bent niet aangemeld of uw sessie is verlopen.").ExecuteAsync(context);
                return;
            }
            await next();
        });

        var api = app.MapGroup("/api");

        api.MapPost("user/login", (JsonObject body) =>
            store.Login((string)body["Name"], (string)body["Password"]) is { } user
                ? Results.Json(user)
                : Error(StatusCodes.Status401Unauthorized, "Ongeldige naam of wachtwoord."));
        // An unknown or expired token gives a user with Id 0, which the app reads as rejected.
        api.MapPost("user/accesstoken", (JsonObject body) =>
            Results.Json(store.GetSession((string)body["AccessToken"]) ?? new JsonObject { ["Id"] = 0 }));
        api.MapPost("user/refreshtoken", (JsonObject body) =>
            Results.Json(store.Refresh((string)body["RefreshToken"]) ?? new JsonObject { ["Id"] = 0 }));

        foreach (var (kind, noun) in Kinds)
        {
            var group = api.MapGroup(kind);
            group.MapGet("getall", () => Results.Json(store.GetAll(kind)));
            group.MapGet("{id:int}", (int id) => store.Get(kind, id) is { } item ? Results.Json(item) : NotFound(noun, id));
            group.MapPost("add", (JsonObject item) => Results.Json(store.Add(kind, item)));
            group.MapPost("update", (JsonObject item) => store.Update(kind, item) ? Results.Ok() : NotFound(noun, (int?)item["Id"]));
            group.MapPost("delete/{id:int}", (int id) => store.Delete(kind, id) ? Results.Ok() : NotFound(noun, id));
        }

        foreach (var kind in new[] { "cardamage", "carexemption" })
        {
            api.MapGet(kind + "/getallbycarid/{carId:int}", (int carId) =>
                Results.Json(store.GetAll(kind).Where(item => (int?)item["CarId"] == carId).ToList()));
        }

        api.MapGet("car/GetCarReservationSummary", () =>
        {
            var now = DateTime.Now;
            return Results.Json(new { TotalCars = store.GetAll("car").Count, ReservedCars = store.GetBookedCarIds(now, now).Count });
        });
        api.MapPost("car/GetAvailableCarsByPickupAndDropoffDate", (JsonObject body) =>
            Results.Json(store.GetAvailableCars(body["pickUpDate"].GetValue<DateTime>(), body["dropOffDate"].GetValue<DateTime>())));
        api.MapPost("car/getavailablecarsbetweentwodates", (JsonObject body) =>
            Results.Json(store.GetAvailableCars(body["startDate"].GetValue<DateTime>(), body["endDate"].GetValue<DateTime>())));

        return app;
    }

    /// <summary>
    /// The body that the app reads as ExceptionResponse.
    /// </summary>
    private static IResult Error(int statusCode, string message)
    {
        return Results.Json(new { Error = message }, statusCode: statusCode);
    }

    private static IResult NotFound(string noun, int? id)
    {
        return Error(StatusCodes.Status404NotFound, $"Er bestaat geen {noun} met id {id}.");
    }
}
