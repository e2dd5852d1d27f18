/*
 * Turns each analytics event into an OpenTelemetry span from the injected ActivitySource. Every
 * method starts an internal activity named after the event, sets its tags, and lets the using
 * declaration stop it on return, so each event becomes a short span for the configured exporter.
 * When StartActivity yields null, as it does when nothing listens to the source, the method
 * returns without doing any work. Two helpers add the sim pack identity and any caller-supplied
 * properties, and the caller-supplied properties are applied last. Every method finishes
 * synchronously and returns a completed task.
 */
using System.Diagnostics;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Models;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Shared.Analytics;
using Belrirel.Ui.Shared.Paywall;

namespace Belrirel.Ui.Features.Analytics;

/// <summary>
/// Analytics reporter that uses OpenTelemetry ActivitySource for Application Insights
/// Creates telemetry spans that are exported to Azure Application Insights
/// </summary>
public class ApplicationInsightsReporter : IAnalyticsReporter
{
    private readonly ActivitySource _activitySource;

    /// <summary>
    /// Constructor for dependency injection (use from DI container)
    /// </summary>
    /// <param name="activitySource">ActivitySource for creating telemetry activities</param>
    public ApplicationInsightsReporter(ActivitySource activitySource)
    {
        _activitySource = activitySource;
    }

    public Task ReportPageView(string pageName, Dictionary<string, string>? properties)
    {
        // The using declaration disposes the activity at method exit, which stops it after its
        // tags are set, so the span's duration covers only the time spent tagging.
        using var activity = _activitySource.StartActivity("page_view", ActivityKind.Internal);

        // A null activity means no listener asked for it, so there is nothing to tag and no event
        // is recorded.
        if (activity == null)
        {
            return Task.CompletedTask;
        }

        activity.SetTag("page_name", pageName);
        EnrichWithProperties(activity, properties);

        // Use the existing Application Insights integration
        // This will be collected by the OpenTelemetry pipeline and sent to Azure
        return Task.CompletedTask;
    }

    public Task ReportSimPackLoaded(SimLibrary simPack, PokerSim pokerSim, BelrirelFeature featureArea, Dictionary<string, string>? properties = null)
    {
        using var activity = _activitySource.StartActivity("sim_pack_loaded", ActivityKind.Internal);

        if (activity == null)
        {
            return Task.CompletedTask;
        }

        // Starting stacks are sent as formatted display text rather than as the raw number.
        activity.SetTag("sim_stack_size", TextFormatters.FormatStacks(pokerSim.StartingStacksInBb));
        // The enum is passed as an object, unlike the paywall tags below, which are converted with
        // ToString first.
        activity.SetTag("feature_area", featureArea);
        EnrichWithSimPack(activity, simPack);
        EnrichWithProperties(activity, properties);

        return Task.CompletedTask;
    }


    public Task ReportLeaderboardDrillLaunched(SimLibrary simPack, Dictionary<string, string>? properties = null)
    {
        // Leaderboard and custom launches carry the same sim pack tags and extra properties, so
        // only the span name tells them apart.
        using var activity = _activitySource.StartActivity("leaderboard_drill_started", ActivityKind.Internal);

        if (activity == null)
        {
            return Task.CompletedTask;
        }

        EnrichWithSimPack(activity, simPack);
        EnrichWithProperties(activity, properties);

        return Task.CompletedTask;
    }

    public Task ReportCustomDrillLaunched(SimLibrary simPack, Dictionary<string, string>? properties = null)
    {
        using var activity = _activitySource.StartActivity("custom_drill_started", ActivityKind.Internal);

        if (activity == null)
        {
            return Task.CompletedTask;
        }

        EnrichWithSimPack(activity, simPack);
        EnrichWithProperties(activity, properties);

        return Task.CompletedTask;
    }

    public Task ReportDrillPresetLaunched(string drillPresetName, DrillConfiguration config, Dictionary<string, string>? properties = null)
    {
        using var activity = _activitySource.StartActivity("drill_preset_started", ActivityKind.Internal);

        if (activity == null)
        {
            return Task.CompletedTask;
        }

        activity.SetTag("drill_preset_name", drillPresetName);
        // The sim pack tags come from the configuration's library, so this event carries the same
        // sim_pack_* keys as the other launch events.
        EnrichWithSimPack(activity, config.SimLibrary);
        EnrichWithProperties(activity, properties);

        return Task.CompletedTask;
    }

    public Task ReportPaywallActivity(PaywallAction paywallAction, PaywallReason paywallReason, Dictionary<string, string>? properties = null)
    {
        using var activity = _activitySource.StartActivity("paywall_activity", ActivityKind.Internal);

        if (activity == null)
        {
            return Task.CompletedTask;
        }

        // ToString writes the enum member name, so the tag values change if a member is renamed.
        activity.SetTag("paywall_action", paywallAction.ToString());
        activity.SetTag("paywall_reason", paywallReason.ToString());
        EnrichWithProperties(activity, properties);

        return Task.CompletedTask;
    }

    public Task ReportTeltetecHandCompleted(
        Guid teltetecId,
        string title,
        Guid authorId,
        string authorName,
        DateOnly publishDate,
        bool isReplay,
        double score,
        Dictionary<string, string>? properties = null)
    {
        using var activity = _activitySource.StartActivity("teltetec_hand_completed", ActivityKind.Internal);

        if (activity == null)
        {
            return Task.CompletedTask;
        }

        // Guids are written in the default hyphenated ToString form, the same as the id tags in
        // the other event methods.
        activity.SetTag("teltetec_id", teltetecId.ToString());
        activity.SetTag("title", title);
        activity.SetTag("author_id", authorId.ToString());
        activity.SetTag("author_name", authorName);
        // The fixed pattern and the invariant culture give a year-month-day string that does not
        // depend on the user's locale.
        activity.SetTag("publish_date", publishDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture));
        // bool.ToString yields "True" or "False". Lowercasing gives "true" or "false", matching
        // the other boolean tags.
        activity.SetTag("is_replay", isReplay.ToString().ToLowerInvariant());
        // F2 with the invariant culture rounds to two decimals and always uses a period, so 0.5 is
        // sent as "0.50" on every locale.
        activity.SetTag("score", score.ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
        EnrichWithProperties(activity, properties);

        return Task.CompletedTask;
    }

    public Task ReportDrillHandCompleted(
        string drillType,
        Guid simLibraryId,
        Guid simPackId,
        string preflopOrPostflop,
        string endPoint,
        bool hasHandFilter,
        bool hasFlopFilter,
        bool hasPositionFilter,
        Dictionary<string, string>? properties = null)
    {
        using var activity = _activitySource.StartActivity("drill_hand_completed", ActivityKind.Internal);

        if (activity == null)
        {
            return Task.CompletedTask;
        }

        activity.SetTag("drill_type", drillType);
        activity.SetTag("sim_library_id", simLibraryId.ToString());
        activity.SetTag("sim_pack_id", simPackId.ToString());
        activity.SetTag("preflop_or_postflop", preflopOrPostflop);
        activity.SetTag("end_point", endPoint);
        activity.SetTag("has_hand_filter", hasHandFilter.ToString().ToLowerInvariant());
        activity.SetTag("has_flop_filter", hasFlopFilter.ToString().ToLowerInvariant());
        activity.SetTag("has_position_filter", hasPositionFilter.ToString().ToLowerInvariant());
        EnrichWithProperties(activity, properties);

        return Task.CompletedTask;
    }

    public Task ReportLoginSuccess(string authMethod, Dictionary<string, string>? properties = null)
    {
        using var activity = _activitySource.StartActivity("login_success", ActivityKind.Internal);

        if (activity == null)
        {
            return Task.CompletedTask;
        }

        activity.SetTag("auth_method", authMethod);
        EnrichWithProperties(activity, properties);

        return Task.CompletedTask;
    }

    #region Comprehensive Telemetry Methods

    public Task ReportActivityStarted(
        Guid activitySessionId,
        string activityType,
        Guid? simPackId = null,
        string? drillType = null,
        Guid? teltetecId = null,
        Dictionary<string, string>? properties = null)
    {
        // ActivityDurationTracker calls this with its session Guid and passes the same Guid to
        // ReportActivityEnded, so activity_session_id is what joins the start and end spans.
        using var activity = _activitySource.StartActivity("activity_started", ActivityKind.Internal);

        if (activity == null)
        {
            return Task.CompletedTask;
        }

        activity.SetTag("activity_session_id", activitySessionId.ToString());
        activity.SetTag("activity_type", activityType);

        // Optional ids are tagged only when present, so an activity without a sim pack or teltetec
        // item shows a missing tag rather than an empty value.
        if (simPackId.HasValue)
        {
            activity.SetTag("sim_pack_id", simPackId.Value.ToString());
        }

        // An empty drill type is treated like null and leaves the tag off.
        if (!string.IsNullOrEmpty(drillType))
        {
            activity.SetTag("drill_type", drillType);
        }

        if (teltetecId.HasValue)
        {
            activity.SetTag("teltetec_id", teltetecId.Value.ToString());
        }

        EnrichWithProperties(activity, properties);
        return Task.CompletedTask;
    }

    public Task ReportActivityEnded(
        Guid activitySessionId,
        string activityType,
        int durationSeconds,
        Guid? simPackId = null,
        string? drillType = null,
        Guid? teltetecId = null,
        Dictionary<string, string>? properties = null)
    {
        using var activity = _activitySource.StartActivity("activity_ended", ActivityKind.Internal);

        if (activity == null)
        {
            return Task.CompletedTask;
        }

        activity.SetTag("activity_session_id", activitySessionId.ToString());
        activity.SetTag("activity_type", activityType);
        // The duration goes out as a string of whole seconds computed by the caller.
        activity.SetTag("duration_seconds", durationSeconds.ToString());

        if (simPackId.HasValue)
        {
            activity.SetTag("sim_pack_id", simPackId.Value.ToString());
        }

        if (!string.IsNullOrEmpty(drillType))
        {
            activity.SetTag("drill_type", drillType);
        }

        if (teltetecId.HasValue)
        {
            activity.SetTag("teltetec_id", teltetecId.Value.ToString());
        }

        EnrichWithProperties(activity, properties);
        return Task.CompletedTask;
    }

    public Task ReportCustomDrillCreated(string drillName, Guid simPackId, string simPackName, Dictionary<string, string>? properties = null)
    {
        using var activity = _activitySource.StartActivity("custom_drill_created", ActivityKind.Internal);

        if (activity == null)
        {
            return Task.CompletedTask;
        }

        // This event takes a separate id and name instead of a SimLibrary, so it has no
        // sim_table_size tag.
        activity.SetTag("drill_name", drillName);
        activity.SetTag("sim_pack_id", simPackId.ToString());
        activity.SetTag("sim_pack_name", simPackName);
        EnrichWithProperties(activity, properties);

        return Task.CompletedTask;
    }

    public Task ReportDrillFromSimBrowser(Guid simPackId, string simPackName, string nodeId, Dictionary<string, string>? properties = null)
    {
        using var activity = _activitySource.StartActivity("drill_from_sim_browser", ActivityKind.Internal);

        if (activity == null)
        {
            return Task.CompletedTask;
        }

        activity.SetTag("sim_pack_id", simPackId.ToString());
        activity.SetTag("sim_pack_name", simPackName);
        activity.SetTag("node_id", nodeId);
        EnrichWithProperties(activity, properties);

        return Task.CompletedTask;
    }

    public Task ReportAppClosing(string lastPageName, Dictionary<string, string>? properties = null)
    {
        // Like every other method, the span is stopped on return. Whether it is exported before
        // the process exits depends on the exporter, not on this method.
        using var activity = _activitySource.StartActivity("app_closing", ActivityKind.Internal);

        if (activity == null)
        {
            return Task.CompletedTask;
        }

        activity.SetTag("last_page_name", lastPageName);
        EnrichWithProperties(activity, properties);

        return Task.CompletedTask;
    }

    #endregion

    private static void EnrichWithSimPack(Activity activity, SimLibrary simPack)
    {
        // SetTag keeps these values as objects. Id and TableSize are not turned into strings here,
        // unlike the Guid tags in the methods above.
        activity.SetTag("sim_pack_id", simPack.Id);
        activity.SetTag("sim_pack_name", simPack.Name);
        activity.SetTag("sim_table_size", simPack.TableSize);
    }

    /// <summary>
    /// These properties are applied after the method's own tags, and SetTag replaces an existing
    /// key. A caller entry such as sim_pack_id therefore overrides the tag the method set itself.
    /// </summary>
    private static void EnrichWithProperties(Activity activity, Dictionary<string, string>? properties)
    {
        if (properties == null)
        {
            return;
        }

        foreach (var property in properties)
        {
            activity.SetTag(property.Key, property.Value);
        }
    }
}
