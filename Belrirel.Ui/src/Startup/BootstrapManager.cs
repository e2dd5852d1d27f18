/*
 * Runs the startup sequence in a fixed order: ensure local storage, load user settings, force
 * production settings on production builds, fetch server settings, then fetch feature flags,
 * reporting each stage through the reporter. Any failure up to and including the server-settings
 * fetch reports a fatal message and yields null, while a failed flag fetch only logs a warning.
 * Settings are read and changed through the static UserConfig and GlobalValues, and each reset is
 * saved before the next server call.
 */
using Belrirel.Results;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.Diagnostics;
using Belrirel.Ui.Shared.FeatureFlags;
using Belrirel.Ui.Shared.Logging;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Shared.Utilities;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Startup;

public sealed class BootstrapManager
{
    private readonly ILocalStorageInitializer _localStorageInitializer;
    private readonly ClientSettingsService _clientSettingsService;
    private readonly FeatureFlagClient _featureFlagClient;
    private readonly MachineIdProvider _machineIdProvider;
    private readonly ILogger<BootstrapManager> _logger;

    public BootstrapManager(
        ILocalStorageInitializer localStorageInitializer,
        ClientSettingsService clientSettingsService,
        FeatureFlagClient featureFlagClient,
        MachineIdProvider machineIdProvider,
        ILogger<BootstrapManager> logger)
    {
        _localStorageInitializer = localStorageInitializer;
        _clientSettingsService = clientSettingsService;
        _featureFlagClient = featureFlagClient;
        _machineIdProvider = machineIdProvider;
        _logger = logger;
    }

    /// <summary>
    /// Returns null after a fatal report, so callers must check it before using the context. Fatal
    /// is called at most once per run, since each branch that calls it returns straight after.
    /// </summary>
    public async Task<BootstrapContext?> RunBootstrap(IAppStartupReporter reporter)
    {
        _logger.LogInformation("Bootstrap starting");

        reporter.Progress("Validating storage");
        if (!_localStorageInitializer.EnsureStorageExists())
        {
            _logger.LogError(
                "Bootstrap aborted: storage directory {StorageDirectory} could not be created",
                GlobalValues.StorageDirectory);
            reporter.Fatal("Failed to create storage directory");
            return null;
        }

        reporter.Progress("Loading settings");
        var loadResult = await UserConfig
            .LoadSettings()
            .ConfigureAwait(false);

        if (loadResult.IsError)
        {
            _logger.LogError("Bootstrap aborted: local settings failed to load. {Detail}", loadResult.Error.Details);
            reporter.Fatal("Failed to load local settings");
            return null;
        }

        // Settings are loaded before this check so the stored server choice is known. A production
        // build left pointing at another server is reset and saved before any server is contacted.
        if (GlobalValues.DbAudience.IsProduction() && !UserConfig.Settings.Server.IsProduction)
        {
            _logger.LogInformation("Production build was pointed at a non-production server; resetting to production");
            UserConfig.Settings.Server.ResetToProduction();
            await UserConfig.SaveSettings().ConfigureAwait(false);
        }

        _logger.LogInformation("Fetching server settings from {ApiUri}", GlobalValues.ActiveApiUri);
        var remoteSettingsResult = await _clientSettingsService
            .FetchSettingsAsync()
            .ConfigureAwait(false);

        // Gives one retry, and only when the failing server isn't production. An unreachable
        // non-production choice is reset, saved and fetched again, while a failing production
        // server, or a failed retry, falls through to the fatal branch below.
        if (remoteSettingsResult.IsError && !UserConfig.Settings.Server.IsProduction)
        {
            _logger.LogWarning(
                "Selected API {ApiUri} is unreachable; reverting to production and retrying",
                GlobalValues.ActiveApiUri);
            reporter.Progress("Selected API unreachable — reverting to production");

            UserConfig.Settings.Server.ResetToProduction();
            await UserConfig.SaveSettings().ConfigureAwait(false);

            remoteSettingsResult = await _clientSettingsService
                .FetchSettingsAsync()
                .ConfigureAwait(false);
        }

        if (remoteSettingsResult.IsError)
        {
            reporter.Fatal("Failed to load server settings");

            // Fatal is reported before network diagnostics are gathered. The error is logged only
            // inside the scope BelrirelLog.LocalOnlyScope opens, which closes right after that one
            // call.
            var diagnostics = await NetworkDiagnostics.DescribeAsync(GlobalValues.ActiveApiUri).ConfigureAwait(false);
            using (BelrirelLog.LocalOnlyScope())
            {
                _logger.LogError(
                    "Bootstrap aborted: server settings unavailable from {ApiUri}. Kind={Kind} Status={StatusCode} Detail={Detail}. Network: {Diagnostics}",
                    GlobalValues.ActiveApiUri,
                    remoteSettingsResult.Error.Kind,
                    remoteSettingsResult.Error.StatusCode,
                    remoteSettingsResult.Error.Details,
                    diagnostics);
            }

            return null;
        }

        // Runs only after server settings succeeded, and is keyed by the machine id.
        var featureFlagsResult = await _featureFlagClient
            .FetchAsync(_machineIdProvider.MachineId)
            .ConfigureAwait(false);

        if (featureFlagsResult.IsError)
        {
            _logger.LogWarning(
                "Feature flag fetch failed; falling back to baked-in defaults. Kind={Kind} Detail={Detail}",
                featureFlagsResult.Error.Kind,
                featureFlagsResult.Error.Details);
        }

        _logger.LogInformation(
            "Bootstrap complete (environment {Environment})",
            remoteSettingsResult.Value.Environment);

        // ServerFeatureFlags is null, not empty, when the flag fetch failed. Every other field
        // comes from the server settings result.
        return new BootstrapContext
        {
            SentryDsn = remoteSettingsResult.Value.SentryDsn,
            Environment = remoteSettingsResult.Value.Environment,
            SupabaseUrl = remoteSettingsResult.Value.SupabaseUrl,
            SupabaseAnonKey = remoteSettingsResult.Value.SupabaseAnonKey,
            ServerFeatureFlags = featureFlagsResult.IsError ? null : featureFlagsResult.Value
        };
    }
}
