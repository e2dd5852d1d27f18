/*
 * Runs the app's startup sequence on a thread-pool thread: an optional app update, an optional
 * local database update, a session refresh, then a post-setup hook. The update services are
 * fetched once, at construction, from the feature service; a missing service means its step is
 * skipped. A failed app or database update ends setup with false, while a failed session refresh
 * is only logged and reported before setup carries on. Every progress or fatal message goes
 * through the reporter given to RunSetup.
 */
#nullable enable

using Belrirel.Ui.Shared.Features;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Setup;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Utilities;

public class SetupManager : ISetupManager
{
    private readonly UserSessionManager _userSessionManager;
    private readonly ILogger<SetupManager> _logger;
    private readonly IAppUpdateService? _appUpdateService;
    private readonly ILocalDatabaseUpdateService? _dbUpdateService;

    public SetupManager(
        IFeatureService featureService,
        UserSessionManager userSessionManager,
        ILogger<SetupManager> logger)
    {
        _userSessionManager = userSessionManager;
        _logger             = logger;
        // A null from either TryGet call turns that step off; Setup tests for null before each
        // one.
        _appUpdateService   = featureService.TryGetAppUpdateService();
        _dbUpdateService    = featureService.TryGetLocalDatabaseUpdateService();
    }

    /// <summary>
    /// Task.Run keeps the caller's thread free while the update and refresh awaits run.
    /// </summary>
    public Task<bool> RunSetup(IAppStartupReporter reporter, string? updateUrl = null) =>
        Task.Run(async () => await Setup(reporter, updateUrl));

    private async Task<bool> Setup(IAppStartupReporter reporter, string? updateUrl)
    {
        if (_appUpdateService is not null)
        {
            reporter.Progress("Checking for updates...");
            // A false result stops setup before the database step, and this method reports nothing
            // further on that path.
            if (!await _appUpdateService.UpdateApp(reporter, updateUrl).ConfigureAwait(false))
                return false;
        }

        if (_dbUpdateService is not null)
        {
            reporter.Progress("Updating database");
            var dbResult = await _dbUpdateService.UpdateDatabase().ConfigureAwait(false);

            if (dbResult.IsError)
            {
                // The error details follow the headline after a blank line.
                reporter.Fatal($"Failed to update database\n\n{dbResult.Error.Details}");
                return false;
            }

            reporter.Progress("Database updated");
        }

        // A transient failure here (e.g. no network) must not keep the user out of the
        // app — there's nothing to recover by retrying, so warn and continue.
        reporter.Progress("Refreshing session");
        var sessionRefresh = await _userSessionManager.Initialize().ConfigureAwait(false);
        if (sessionRefresh.IsError)
        {
            _logger.LogWarning(
                sessionRefresh.Error.Exception,
                "Session refresh failed during setup: {Details}",
                sessionRefresh.Error.Details);
            reporter.Progress("Couldn't refresh session — continuing");
        }

        // The hook runs after the session step whether or not the refresh succeeded.
        await RunPostSetup(reporter).ConfigureAwait(false);

        reporter.Progress("Launching...");
        return true;
    }

    /// <summary>
    /// Hook for platform-specific work after setup completes.
    /// Base implementation is a no-op.
    /// </summary>
    protected virtual Task<bool> RunPostSetup(IAppStartupReporter reporter) => Task.FromResult(true);
}
