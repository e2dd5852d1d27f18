/*
 * Declares the analytics events the UI sends, each as an awaitable task: page views, sim pack
 * loads, drill launches and creation, paywall steps, logins, finished hands, activity sessions and
 * app closing. Every method also takes a string dictionary of extra properties, which may be null.
 */
using Belrirel.Core.Shared;
using Belrirel.Core.Sims.Models;
using Belrirel.Ui.Data.Models.Drills;
using Belrirel.Ui.Shared.Paywall;

namespace Belrirel.Ui.Shared.Analytics;

public interface IAnalyticsReporter
{
    Task ReportPageView(string pageName, Dictionary<string, string>? properties);

    /// <summary>
    /// featureArea names the feature in which the sim pack was loaded, alongside the pack and the
    /// sim themselves.
    /// </summary>
    Task ReportSimPackLoaded(SimLibrary simPack, PokerSim pokerSim, BelrirelFeature featureArea, Dictionary<string, string>? properties = null);

    Task ReportLeaderboardDrillLaunched(SimLibrary simPack, Dictionary<string, string>? properties = null);

    Task ReportCustomDrillLaunched(SimLibrary simPack, Dictionary<string, string>? properties = null);

    Task ReportDrillPresetLaunched(string drillPresetName, DrillConfiguration config, Dictionary<string, string>? properties = null);

    Task ReportPaywallActivity(PaywallAction paywallAction, PaywallReason paywallReason, Dictionary<string, string>? properties = null);

    Task ReportLoginSuccess(string authMethod, Dictionary<string, string>? properties = null);

    /// <summary>
    /// Records one finished Teltetec hand, with its author, publish date, score and whether it was a
    /// replay.
    /// </summary>
    Task ReportTeltetecHandCompleted(Guid teltetecId, string title, Guid authorId, string authorName,
        DateOnly publishDate, bool isReplay, double score, Dictionary<string, string>? properties = null);

    /// <summary>
    /// The three filter flags tell whether a hand, flop or position filter was set;
    /// preflopOrPostflop and endPoint are passed as plain strings.
    /// </summary>
    Task ReportDrillHandCompleted(string drillType, Guid simLibraryId, Guid simPackId,
        string preflopOrPostflop, string endPoint,
        bool hasHandFilter, bool hasFlopFilter, bool hasPositionFilter,
        Dictionary<string, string>? properties = null);

    /// <summary>
    /// The activity type goes as a string, and the same activitySessionId passed to
    /// ReportActivityEnded, which adds the duration in whole seconds, pairs the start and end
    /// events.
    /// </summary>
    Task ReportActivityStarted(Guid activitySessionId, string activityType,
        Guid? simPackId = null, string? drillType = null, Guid? teltetecId = null, Dictionary<string, string>? properties = null);

    Task ReportActivityEnded(Guid activitySessionId, string activityType, int durationSeconds,
        Guid? simPackId = null, string? drillType = null, Guid? teltetecId = null, Dictionary<string, string>? properties = null);

    Task ReportCustomDrillCreated(string drillName, Guid simPackId, string simPackName,
        Dictionary<string, string>? properties = null);

    Task ReportDrillFromSimBrowser(Guid simPackId, string simPackName, string nodeId,
        Dictionary<string, string>? properties = null);

    Task ReportAppClosing(string lastPageName, Dictionary<string, string>? properties = null);
}
