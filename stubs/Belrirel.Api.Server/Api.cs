// Stand-in for the product's API server, which can't be had here: app settings, account, plan, usage, notifications and payments (an unpaid store)
using System.Net;
using System.Text.Json.Nodes;
using Belrirel.Api.Contracts.Account;
using Belrirel.Api.Contracts.Account.Claims;
using Belrirel.Api.Contracts.Account.Models;
using Belrirel.Api.Contracts.Account.Plans;
using Belrirel.Api.Contracts.App;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.Api.Contracts.StripePayments;
using Belrirel.Api.Contracts.UsageLimits;

namespace Belrirel.Api.Server;

using Results = Microsoft.AspNetCore.Http.Results;

/// <summary>A plan of data/plans.json.</summary>
public sealed record DesktopCheckoutRequest(string? Email, string Tier, string SuccessUrl, string CancelUrl);
public sealed record PlanData(string Key, string Name, int Rank, bool IsPurchasable, List<CapabilityData> Capabilities);

/// <summary>
/// A plan's limit: no Limit means unmetered; a Feature means it is counted per UTC day (distinct
/// things used); otherwise the capability is not part of the plan.
/// </summary>
public sealed record CapabilityData(string Capability, string Unit, string Window, int? Limit, FreeLimitedFeature? Feature);

public sealed partial class Api(Data data, Store store, Auth auth)
{
    public const string UserKey = "user";
    public const string CapabilityHeader = "X-Belrirel-Capability";

    private static string UserOf(HttpContext context) => (string)context.Items[UserKey]!;

    private static string BaseOf(HttpRequest request) => $"{request.Scheme}://{request.Host}";

    private static IResult Problem(int status, string detail) => Results.Json(new { title = ((HttpStatusCode)status).ToString(), status, detail }, statusCode: status);

    private BelrirelAppMetadata MetadataOf(string userId) => auth.ById(userId)!.AppMetadata;

    private static SubscriptionStatus StatusOf(BelrirelAppMetadata metadata)
        => Enum.TryParse<SubscriptionStatus>(metadata.SubscriptionStatus, out var status) && Enum.IsDefined(status) ? status : SubscriptionStatus.Free;

    private PlanData PlanOf(string userId)
    {
        var metadata = MetadataOf(userId);
        var key = BelrirelAppMetadata.EffectivePlanKey(StatusOf(metadata), metadata.Plan);
        return data.Load<List<PlanData>>("plans.json").First(p => p.Key == key);
    }

    private static DateTime NextUtcMidnight => DateTime.UtcNow.Date.AddDays(1);

    /// <summary>
    /// Counts <paramref name="thing"/> as used today against the plan's daily limit of the
    /// capability; null when within it (or unlimited), else the 402 refusal naming the capability.
    /// </summary>
    private IResult? Use(HttpContext context, string capability, string thing)
    {
        var userId = UserOf(context);
        var limit = PlanOf(userId).Capabilities.FirstOrDefault(c => c.Capability == capability);
        if (limit is null || limit.Limit is null)
            return null;
        var allowed = store.Write(s =>
        {
            var used = s.User(userId).UsedToday(capability);
            return used.Contains(thing) || (used.Count < limit.Limit && used.Add(thing));
        });
        if (allowed)
            return null;
        context.Response.Headers[CapabilityHeader] = capability;
        return Results.Json(new { error = "plan-capability-required", capability }, statusCode: 402);
    }

    private List<PlanCapabilityUsageV2> CapabilitiesOf(string userId)
    {
        var plan = PlanOf(userId);
        return store.Read(s => plan.Capabilities.Select(c =>
        {
            if (c.Limit is null)
                return new PlanCapabilityUsageV2(c.Capability, c.Unit, c.Window, null, null, null, null, CapabilityUsageState.Unmetered);
            if (c.Feature is null)
                return new PlanCapabilityUsageV2(c.Capability, c.Unit, c.Window, 0, null, null, null, CapabilityUsageState.Unavailable);
            var used = s.Users.TryGetValue(userId, out var u) ? u.CountToday(c.Capability) : 0;
            return new PlanCapabilityUsageV2(c.Capability, c.Unit, c.Window, c.Limit, used, Math.Max(0, c.Limit.Value - used),
                NextUtcMidnight, CapabilityUsageState.Measured);
        }).ToList());
    }

    public void MapAnonymous(WebApplication app)
    {
        app.MapGet("v2/app/client-settings", (HttpRequest request) =>
        {
            var server = data.Load<ServerData>("server.json");
            // Where the sign-in service is and its anon key: what Belrirel.Ui's bootstrap reads.
            return new GetClientSettingsResponse { SupabaseUrl = BaseOf(request), SupabaseAnonKey = server.AnonKey, Environment = server.Environment };
        });

        app.MapGet("v2/app/feature-flags", (string? machineId) => data.Load<ServerData>("server.json").FeatureFlags);

        // Application Insights ingestion, for the analytics traces Belrirel.Ui exports when the setting
        // Server.TelemetryIngestionUri points here: items come as JSON lines, gzipped or plain, and
        // all are accepted (and counted in the log).
        app.MapPost("v2.1/track", async (HttpRequest request, ILoggerFactory logs) =>
        {
            var body = request.Headers.ContentEncoding == "gzip"
                ? new System.IO.Compression.GZipStream(request.Body, System.IO.Compression.CompressionMode.Decompress)
                : request.Body;
            var items = (await new StreamReader(body).ReadToEndAsync()).Split('\n', StringSplitOptions.RemoveEmptyEntries).Length;
            logs.CreateLogger("Telemetry").LogInformation("Received {Count} telemetry items", items);
            return Results.Json(new { itemsReceived = items, itemsAccepted = items, errors = Array.Empty<object>() });
        });

        // The partner sign-in checked before the GoTrue sign-in: the data file's accounts pass it.
        app.MapPost("v2/account/auth/solvovan", (SolvovanLoginRequest login)
            => auth.Find(login.Username, login.Password) is null ? Problem(401, "Invalid credentials") : Results.Ok(new { success = true }));

        // The sign-in service's public bucket files (avatars), from data/storage/<bucket>/.
        app.MapPost("/storage/v1/object/list/{bucket}", (string bucket) =>
        {
            var folder = data.PathOf(Path.Combine("storage", bucket));
            return Directory.Exists(folder)
                ? Results.Json(Directory.GetFiles(folder).Select(Path.GetFileName).Order().Select(name => new { name }))
                : Results.Json(Array.Empty<object>());
        });
        app.MapGet("/storage/v1/object/public/{bucket}/{**path}", (string bucket, string path) =>
        {
            var file = data.PathOf(Path.Combine("storage", bucket, path));
            return File.Exists(file) ? Results.File(file, "application/octet-stream") : Results.NotFound();
        });

        // The pages a checkout or billing-portal session opens in the browser: nothing can be paid here.
        app.MapGet("/payments/{kind}/{id:guid}", (string kind, Guid id) =>
            store.Read(s => s.PaymentSessions.Any(p => p.Id == id && p.Kind == kind))
                ? Results.Content($"<html><body><h1>{(kind == "checkout" ? "Checkout" : "Billing portal")}</h1>"
                                  + "<p>No payments can be made here: this session stays open and never completes, and the account stays unpaid.</p></body></html>", "text/html")
                : Results.NotFound());
    }

    public void MapAccount(RouteGroupBuilder api)
    {
        api.MapPost("api/v1/report-platform", () => Results.NoContent());

        api.MapPut("v2/account/username", (HttpContext context, UpdateUsernameRequest request) =>
        {
            if (string.IsNullOrWhiteSpace(request.NewUsername))
                return Problem(400, "A username is required");
            var userId = UserOf(context);
            store.Write(s => s.User(userId).Username = request.NewUsername.Trim());
            return Results.Json(new UpdateUsernameResponse { Success = true, User = auth.User(auth.ById(userId)!) });
        });

        api.MapPut("v2/account/avatar", (HttpContext context, UpdateAvatarRequest request) =>
        {
            var userId = UserOf(context);
            store.Write(s => s.User(userId).Avatar = request.AvatarUrl);
            return Results.Json(new UpdateAvatarResponse { Success = true, User = auth.User(auth.ById(userId)!) });
        });

        api.MapDelete("v2/account", (HttpContext context) =>
        {
            var userId = UserOf(context);
            store.Write(s =>
            {
                s.Users.Remove(userId);
                s.DeletedAccounts.Add(userId);
                foreach (var token in s.RefreshTokens.Where(t => t.Value == userId).Select(t => t.Key).ToList())
                    s.RefreshTokens.Remove(token);
            });
            return Results.NoContent();
        });

        api.MapGet("v2/account/plan", (HttpContext context) =>
        {
            var userId = UserOf(context);
            var plan = PlanOf(userId);
            var metadata = MetadataOf(userId);
            return new GetAccountPlanResponse(new AccountPlanV2(plan.Key, plan.Name, plan.Rank), StatusOf(metadata),
                Enum.TryParse<SubscriptionSource>(metadata.SubscriptionSource, out var source) ? source : SubscriptionSource.None,
                null, null, false, null, true, PlanManagementProvider.None, CapabilitiesOf(userId));
        });

        api.MapGet("v2/account/usage", (HttpContext context) =>
        {
            var userId = UserOf(context);
            var limits = PlanOf(userId).Capabilities.Where(c => c.Feature is not null && c.Limit is not null).ToList();
            var usage = CapabilitiesOf(userId);
            return new GetFreeUsageLimitsResponse(BelrirelAppMetadata.GrantsAccess(StatusOf(MetadataOf(userId))),
                limits.Select(c =>
                {
                    var u = usage.First(x => x.Capability == c.Capability);
                    return new FeatureUsage(c.Feature!.Value, u.Used ?? 0, c.Limit!.Value, u.Remaining ?? 0, NextUtcMidnight);
                }).ToList());
        });

        api.MapGet("api/v1/user/subscription-status", (HttpContext context)
            => Results.Json(new { hasActiveSubscription = BelrirelAppMetadata.GrantsAccess(StatusOf(MetadataOf(UserOf(context)))) }));

        api.MapGet("v2/notifications", (HttpContext context, int? pageSize, int? page, bool? seen) =>
        {
            var size = Math.Clamp(pageSize ?? 20, 1, 100);
            return store.Read(s => new GetNotificationsResponse
            {
                Notifications = (s.Users.TryGetValue(UserOf(context), out var u) ? u.Notifications : [])
                    .Where(n => seen is null || n.Seen == seen)
                    .Where(n => n.ExpiresAtUtc is null || n.ExpiresAtUtc > DateTimeOffset.UtcNow)
                    .OrderByDescending(n => n.CreatedAtUtc)
                    .Skip((page ?? 0) * size).Take(size).ToList(),
            });
        });

        api.MapPost("v2/notifications", (CreateNotificationRequest request) =>
        {
            if (string.IsNullOrWhiteSpace(request.Title) || string.IsNullOrWhiteSpace(request.Message) || request.UserProfileId is null)
                return Problem(400, "Title, message and user are required");
            store.Write(s => s.User(request.UserProfileId.Value.ToString()).Notifications.Add(new Notification
            {
                Id = Guid.NewGuid(), Title = request.Title, Message = request.Message, CanDismiss = true,
            }));
            return Results.NoContent();
        });

        api.MapPost("v2/notifications/seen", (HttpContext context, MarkNotificationsAsSeenRequest request) =>
            store.Write(s =>
            {
                foreach (var n in s.User(UserOf(context)).Notifications.Where(n => request.NotificationIds?.Contains(n.Id) == true))
                    n.Seen = true;
                return true;
            }));

        api.MapPost("v2/notifications/seen/all", (HttpContext context) =>
            store.Write(s =>
            {
                s.User(UserOf(context)).Notifications.ForEach(n => n.Seen = true);
                return true;
            }));

        MapPayments(api);
    }

    /// <summary>
    /// Payments as an unpaid store answers them: sessions open and never complete, and there is no
    /// subscription to change, so the account's subscription stays as the data file has it.
    /// </summary>
    private void MapPayments(RouteGroupBuilder api)
    {
        api.MapGet("v2/payments/stripe/tiers", (string platform, bool? includePlans) =>
        {
            var tiers = data.Load<List<SubscriptionTierV2>>("tiers.json")
                .Where(t => t.Platform is null || t.Platform == PaymentPlatformExtensions.FromWireValue(platform)).ToList();
            var plans = includePlans == true
                ? data.Load<List<PlanData>>("plans.json").Select(p => new PlanSummaryV2(p.Key, p.Name, p.Rank, p.IsPurchasable,
                    p.Capabilities.Select(c => new PlanCapabilityLimitV2(c.Capability, c.Unit, c.Window, c.Limit)).ToList())).ToList()
                : null;
            return new GetSubscriptionPlansResponseV2(tiers, IsFreeTrialEligible: false, Plans: plans);
        });

        api.MapPost("v2/payments/stripe/checkout/sessions", (HttpContext context, CreateCheckoutSessionRequest request) =>
        {
            if (data.Load<List<SubscriptionTierV2>>("tiers.json").All(t => t.TierId != request.TierId))
                return Problem(400, $"Unknown tier {request.TierId}");
            var session = new PaymentSession(Guid.NewGuid(), "checkout", UserOf(context), request.TierId, DateTime.UtcNow);
            store.Write(s => s.PaymentSessions.Add(session));
            return Results.Json(new CreateCheckoutSessionResponse($"{BaseOf(context.Request)}/payments/checkout/{session.Id}"));
        });

        // The desktop's checkout and billing portal (Belrirel.Ui.Desktop's DesktopStripePaymentsService) ask at v1.
        api.MapPost("v1/payments/checkout", (HttpContext context, DesktopCheckoutRequest request) =>
        {
            if (data.Load<List<SubscriptionTierV2>>("tiers.json").All(t => t.TierId != request.Tier))
                return Problem(400, $"Unknown tier {request.Tier}");
            var session = new PaymentSession(Guid.NewGuid(), "checkout", UserOf(context), request.Tier, DateTime.UtcNow);
            store.Write(s => s.PaymentSessions.Add(session));
            return Results.Json(new { sessionUrl = $"{BaseOf(context.Request)}/payments/checkout/{session.Id}" });
        });

        api.MapPost("v1/payments/billing-portal", (HttpContext context) =>
        {
            var session = new PaymentSession(Guid.NewGuid(), "billing-portal", UserOf(context), null, DateTime.UtcNow);
            store.Write(s => s.PaymentSessions.Add(session));
            return Results.Json(new { portalUrl = $"{BaseOf(context.Request)}/payments/billing-portal/{session.Id}" });
        });

        api.MapPost("v2/payments/stripe/billing-portal/sessions", (HttpContext context) =>
        {
            var session = new PaymentSession(Guid.NewGuid(), "billing-portal", UserOf(context), null, DateTime.UtcNow);
            store.Write(s => s.PaymentSessions.Add(session));
            return Results.Json(new CreateBillingPortalSessionResponse($"{BaseOf(context.Request)}/payments/billing-portal/{session.Id}"));
        });

        foreach (var action in new[] { "change-plan", "cancel", "resume", "trial-to-sale" })
            api.MapPost($"v2/payments/stripe/subscriptions/{action}", () => Problem(409, "There is no subscription to change."));
    }
}
