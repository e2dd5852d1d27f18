/*
 * Declares the analytics calls the UI makes, one asynchronous method per event. Each ends with an
 * optional dictionary of extra string properties. The activity start and end calls carry the same
 * optional pack, drill and Teltetec ids that ActivityMetadata holds. They also share a session id,
 * so the two events can be matched.
 */
using Belrirel.Api.Contracts.AppStore.Models;
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Models;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Shared.Paywall;

namespace Belrirel.Ui.Shared.Analytics;

public interface IAnalyticsReporter
{
    /// <summary>
    /// Unlike every other method here, properties has no default, so callers must pass it, though
    /// null is allowed.
    /// </summary>
    Task ReportPageView(string pageName, Dictionary<string, string>? properties);

    Task ReportSimPackLoaded(SimLibrary simPack, PokerSim pokerSim, BelrirelFeature featureArea, Dictionary<string, string>? properties = default);
    
    Task ReportLeaderboardDrillLaunched(SimLibrary simPack, Dictionary<string, string>? properties = default);

    Task ReportCustomDrillLaunched(SimLibrary simPack, Dictionary<string, string>? properties = default);

    Task ReportDrillPresetLaunched(string drillPresetName, DrillConfiguration config, Dictionary<string, string>? properties = default);

    Task ReportPaywallActivity(PaywallAction paywallAction, PaywallReason paywallReason, Dictionary<string, string>? properties = default);

    Task ReportLoginSuccess(string authMethod, Dictionary<string, string>? properties = default);

    Task ReportTeltetecHandCompleted(Guid teltetecId, string title, Guid authorId, string authorName, DateOnly publishDate, bool isReplay, double score, Dictionary<string, string>? properties = default);

    /// <summary>
    /// The three filter flags record only whether each filter was set, not its value.
    /// </summary>
    Task ReportDrillHandCompleted(
        string drillType,
        Guid simLibraryId,
        Guid simPackId,
        string preflopOrPostflop,
        string endPoint,
        bool hasHandFilter,
        bool hasFlopFilter,
        bool hasPositionFilter,
        Dictionary<string, string>? properties = default);

    /// <summary>
    /// activitySessionId pairs this event with the ReportActivityEnded call given the same id;
    /// activityType is a string, not the ActivityType enum.
    /// </summary>
    Task ReportActivityStarted(
        Guid activitySessionId,
        string activityType,
        Guid? simPackId = default,
        string? drillType = default,
        Guid? teltetecId = default,
        Dictionary<string, string>? properties = default);

    /// <summary>
    /// durationSeconds is a whole number of seconds; the optional ids default to null, as in
    /// ReportActivityStarted.
    /// </summary>
    Task ReportActivityEnded(
        Guid activitySessionId,
        string activityType,
        int durationSeconds,
        Guid? simPackId = default,
        string? drillType = default,
        Guid? teltetecId = default,
        Dictionary<string, string>? properties = default);

    Task ReportCustomDrillCreated(string drillName, Guid simPackId, string simPackName, Dictionary<string, string>? properties = default);

    Task ReportDrillFromSimBrowser(Guid simPackId, string simPackName, string nodeId, Dictionary<string, string>? properties = default);

    Task ReportAppClosing(string lastPageName, Dictionary<string, string>? properties = default);
}
