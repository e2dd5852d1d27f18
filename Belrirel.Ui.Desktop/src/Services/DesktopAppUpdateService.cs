/*
 * Checks for and installs a desktop app update at startup, taking the update source from an
 * assembly metadata entry and reporting each stage through the reporter. It asks the user before
 * downloading anything. It returns true when the check is skipped, the app is already current, or
 * an update has been downloaded and scheduled, and false when the user declines or an error
 * occurs. After a download it lets Velopack apply the update once this process exits, then posts a
 * desktop shutdown to the UI thread.
 */
using System.Reflection;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Threading;
using Belrirel.Ui.Shared;
using Serilog;
using Velopack;
using Velopack.Exceptions;

namespace Belrirel.Ui.Desktop.Services;

internal class DesktopAppUpdateService : IAppUpdateService
{
    public async Task<bool> UpdateApp(IAppStartupReporter reporter, string? url = null)
    {
        // The source is the AssemblyMetadataAttribute with key "ExternalPackageSource"; if that
        // entry is absent, FirstOrDefault yields null and the check below skips the update.
        var updateUrl = Assembly.GetExecutingAssembly().GetCustomAttributes<AssemblyMetadataAttribute>()
            .FirstOrDefault(a => a.Key == "ExternalPackageSource")?.Value;
        if (updateUrl == null || string.IsNullOrWhiteSpace(updateUrl))
        {
            reporter.Progress("Skipping update check...");

            // Returning true lets startup continue as if the app were already current.
            return true;
        }

        try
        {
            reporter.Progress("Checking for updates...");

            var manager = new UpdateManager(updateUrl);
            var newVersion = await manager.CheckForUpdatesAsync().ConfigureAwait(false);
            if (newVersion == null)
            {
                reporter.Progress("Up to date");

                return true;
            }

            var shouldUpdate = await reporter
                .AskForAutomaticUpdate($"Version v{newVersion.TargetFullRelease.Version} is available").ConfigureAwait(false);
            // Declining returns false, which callers can tell apart from the true returned for "up
            // to date".
            if (!shouldUpdate) return false;

            reporter.Progress($"Connecting to download v{newVersion.TargetFullRelease.Version}...");

            await manager.DownloadUpdatesAsync(newVersion, progress =>
            {
                reporter.Progress($"Downloading v{newVersion.TargetFullRelease.Version} ({progress}%)");
            }).ConfigureAwait(false);

            reporter.Progress("Restarting Belrirel. Get ready...");
            // worried if this gets triggered within 2 seconds, it'll download the binaries, but not finish applying them.
            // then when app restarts, it'll attempt to pick up from where it left off
            await Task.Delay(1500).ConfigureAwait(false);

            // Velopack installs the release only after this process exits; the shutdown posted
            // below is what causes that exit.
            manager.WaitExitThenApplyUpdates(newVersion.TargetFullRelease);

            // The shutdown goes through the UI dispatcher because the awaits above use
            // ConfigureAwait(false) and may resume on a thread-pool thread.
            Dispatcher.UIThread.Post(() =>
            {
                if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime life)
                    life.Shutdown();
            });
        }
        catch (AcquireLockFailedException)
        {
            // AcquireLockFailedException is caught ahead of the general handler, so a lock
            // conflict gets its own message and is not logged.
            reporter.Fatal(
                "Belrirel failed to obtain access to the installation directory. Is another update operation currently running?");

            return false;
        }
        catch (Exception e)
        {
            Log.Fatal(e, "Failed to update the desktop app");
            reporter.Fatal("Belrirel failed to update. Try again soon.");

            return false;
        }

        return true;
    }
}
