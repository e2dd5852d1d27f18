/*
 * Runs the desktop app's startup sequence on a pool thread. It makes sure the storage directory
 * exists, starts user config, hooks a global unhandled-exception handler, begins periodic scanning
 * for open poker clients, checks for and applies an update, and then migrates the database and
 * seeds a default recalculation configuration. Each step reports a status string through the
 * caller's IProgress. Every dialog is marshalled onto the Avalonia UI thread with
 * Dispatcher.UIThread.InvokeAsync. Several paths end the process with Environment.Exit: code 1 for
 * storage failure or a detected poker client, 3 for a failed update, and 0 when a Linux user
 * declines the update prompt.
 */
using Avalonia.Controls;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.DependencyInjection;
using Belrirel.Core.Data;
using Belrirel.Ui.Core.User;
using Belrirel.Ui.Desktop.Controls;
using Microsoft.EntityFrameworkCore;
using MsBox.Avalonia;
using MsBox.Avalonia.Dto;
using MsBox.Avalonia.Enums;
using MsBox.Avalonia.Models;
using Serilog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Belrirel.Core.Models;
using Poker.PokerClient;
using Velopack;
using Velopack.Locators;
using Velopack.Sources;
using Velopack.Windows;
using Globals = Belrirel.Ui.Core.Globals;

namespace Belrirel.Ui.Desktop;

internal static class SetupManager
{
    /// <summary>
    /// Wraps the whole sequence in Task.Run so its awaits and blocking calls such as Migrate stay
    /// off the caller's thread. The returned task completes after "Done!" is reported, unless an
    /// earlier step has already exited or restarted the process.
    /// </summary>
    public static async Task RunSetup(string updateUrl, IProgress<string> setupProgressMsg, Window owner)
    {
        await Task.Run(async () =>
        {
            setupProgressMsg.Report("Validating storage");
            // Storage is checked or created before UserConfig.Startup runs. If creation fails,
            // this call does not return normally; it waits for the error box and then exits.
            await EnsureStorageDirExists().ConfigureAwait(false);
            UserConfig.Startup();
            // Exceptions thrown before this registration are not reported by the handler it adds.
            ManageUnhandledExceptions();
            // Runs one detection right away and then starts a 30-second repeating check for the
            // rest of the session.
            CheckForOpenedPokerSites();
            // Returns normally only when no update is found. Otherwise it either exits, or
            // downloads and hands over to the updater for a restart, so the database steps below
            // run only on an up-to-date install.
            await UpdateApp(updateUrl, setupProgressMsg);

            setupProgressMsg.Report("Updating database");
            await UpdateDatabase().ConfigureAwait(false);

            // Two reports are sent back to back, so a progress view that shows only the latest
            // message will show "Done!".
            setupProgressMsg.Report("Database updated");
            setupProgressMsg.Report("Done!");
        });
    }

    /// <summary>
    /// Returns at once when the directory already exists. On a creation error it logs a fatal
    /// entry, shows a blocking box on the UI thread and exits with code 1 once the box is
    /// dismissed.
    /// </summary>
    private static async Task EnsureStorageDirExists()
    {
        if (Directory.Exists(Globals.StorageDirectory))
            return;

        try
        {
            Directory.CreateDirectory(Globals.StorageDirectory);
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Unable to create {StorageDirectory}", Globals.StorageDirectory);
            // The exit sits inside the UI-thread callback so that it happens only after the user
            // closes the message box.
            await Dispatcher.UIThread.InvokeAsync(async () =>
            {
                await MessageBoxManager.GetMessageBoxStandard("Error",
                    "Unable to create the storage directory",
                    ButtonEnum.Ok, Icon.None, WindowStartupLocation.CenterScreen).ShowAsync();
                Environment.Exit(1);
            });
        }
    }

    /// <summary>
    /// Subscribes a handler that logs the exception object and shows a generic message on the UI
    /// thread. The handler itself does not exit. Each call adds another subscription, so calling
    /// this twice would show two boxes per exception.
    /// </summary>
    private static void ManageUnhandledExceptions()
    {
        AppDomain.CurrentDomain.UnhandledException += async (s, e) =>
        {
            Log.Fatal("Unexpected fatal {Error} occurred", e.ExceptionObject);
            await Dispatcher.UIThread.InvokeAsync(async () =>
            {
                await MessageBoxManager.GetMessageBoxStandard("Oops!",
                    "Something unexpected happened. If this keeps happening, contact support",
                    ButtonEnum.Ok, Icon.None, WindowStartupLocation.CenterScreen).ShowAsync();
            });
        };
    }

    private static void CheckForOpenedPokerSites()
    {
        // The returned task is not awaited, so the first check runs only until its first await,
        // and setup continues in parallel.
        DetectOpenPokerSites();

        // DispatcherTimer ticks on the UI thread, so each tick pushes the process scan onto the
        // thread pool with Task.Run to keep the UI responsive.
        var pokerDetectorTimer = new DispatcherTimer
        {
            Interval = TimeSpan.FromSeconds(30)
        };
        pokerDetectorTimer.Tick += (s, e) =>
        {
            Task.Run(DetectOpenPokerSites);
        };
        pokerDetectorTimer.Start();
    }

    /// <summary>
    /// Asks Velopack for a newer release at the given source URL. If none exists it reports "Up to
    /// date" and returns. Otherwise it may prompt on Linux, then downloads, pauses briefly and
    /// applies the update with a restart. Any exception along this path is logged and ends the app
    /// with code 3.
    /// </summary>
    public static async Task UpdateApp(string url, IProgress<string> progress)
    {
        progress.Report("Checking for updates...");

        UpdateInfo? newVersion;

        try
        {
            var mgr = new UpdateManager(url);

            // check for new version
            newVersion = await mgr.CheckForUpdatesAsync();
            // A null result means no release newer than the installed one is available.
            if (newVersion == null)
            {
                progress.Report("Up to date");
                return; // no update available
            }

            // Only Linux users are asked before updating; on other systems the download starts
            // without a prompt.
            if (OperatingSystem.IsLinux())
            {
                await Dispatcher.UIThread.InvokeAsync(async () =>
                {
                    var box = MessageBoxManager.GetMessageBoxCustom(new MessageBoxCustomParams
                    {
                        ButtonDefinitions = new[]{
                            new ButtonDefinition { Name = "Update now"},
                            new ButtonDefinition {Name = "I'll download it", IsCancel = true}
                        },
                        ContentTitle = $"Update {newVersion.TargetFullRelease.Version} available",
                        ContentMessage = $"Version {newVersion.TargetFullRelease.Version} is available\n"
                                         + "You can click the link below to download it manually or click 'Update now' "
                                         + "to have Belrirel attempt to update itself",
                        Icon = Icon.None,
                        WindowStartupLocation = WindowStartupLocation.CenterScreen,
                        CanResize = false,
                        MaxWidth = 500,
                        MaxHeight = 800,
                        SizeToContent = SizeToContent.WidthAndHeight,
                        ShowInCenter = true,
                        Topmost = false,
                        HyperLinkParams = new HyperLinkParams
                        {
                            Text = "https://updates.example/release/linux/App.AppImage",
                            Action = () =>
                            {
                                var uri = "https://updates.example/release/linux/App.AppImage";
                                Process.Start("x-www-browser", uri);
                            }
                        }
                    });

                    // The result is the Name of the clicked button. Any other result, including
                    // the cancel button or closing the window, ends the app with code 0 before
                    // anything is downloaded.
                    var r = await box.ShowAsync();
                    if (r != "Update now")
                        Environment.Exit(0);
                });
            }

            // Reached directly on non-Linux systems, and on Linux only after "Update now" was
            // chosen.
            progress.Report($"Downloading v{newVersion.TargetFullRelease.Version}");
            await mgr.DownloadUpdatesAsync(newVersion);
            progress.Report("Restarting Belrirel. Get ready...");
            // The 1.5-second pause leaves the restart message on screen before the process is
            // replaced.
            await Task.Delay(1500);
            mgr.ApplyUpdatesAndRestart(newVersion);
        }
        catch (Exception ex)
        {
            // Covers the check, the prompt, the download and the apply step. A failure in any of
            // them logs the error, shows a box and exits with code 3, so setup never continues
            // after a failed update.
            await Dispatcher.UIThread.InvokeAsync(async () =>
            {
                Log.Error("Failed to update with {Exception}", ex);
                await MessageBoxManager.GetMessageBoxStandard("Update failed",
                    "Belrirel failed to update. Try again soon.",
                    ButtonEnum.Ok, Icon.None, WindowStartupLocation.CenterScreen).ShowAsync();
                Environment.Exit(3);
            });
        }
    }

    static async Task UpdateDatabase()
    {
        // Resolves the context factory from the global Ioc.Default container, which must have it
        // registered before RunSetup is called, or GetRequiredService throws.
        var dbFactory = Ioc.Default.GetRequiredService<IDbContextFactory<BelrirelDbContext>>();

        using var dbContext = dbFactory.CreateDbContext();
        // Migrate runs synchronously and applies any pending EF Core migrations before seeding
        // reads the table.
        dbContext.Database.Migrate();

        // The context is disposed by the using declaration only after seeding has saved.
        await SeedRecalcConfigs(dbContext);
    }

    /// <summary>
    /// Seeds a default RecalcConfiguration with four template betting configurations, but only when
    /// RecalcConfiguartions has no rows. Any existing row, default or user-made, skips seeding
    /// entirely, so on a given database this runs effectively once.
    /// </summary>
    private static async Task SeedRecalcConfigs(BelrirelDbContext dbContext)
    {
        if (dbContext.RecalcConfiguartions.Any())
            return;

        // The four templates cover the SPR bands 0–6, 7–10, 11–15 and 16–99999. They share the
        // all-in thresholds and betting caps and differ only in their size lists. Sizes are stored
        // as strings exactly as written: raise entries carry an "m" suffix, while bet and donk
        // entries are plain numbers.
        var upiBettingConfigurations = new List<UpiBettingConfiguration>
        {
            new()
            {
                // Every seeded entry is flagged as a template.
                IsTemplate = true,
                Name = "<6 SPR",
                MaxSpr = 6,
                MinSpr = 0,
                AddAllinIfLessThanPercentOfPot = 500,
                AllinThresholdCurrentStack = 55,
                AllinThresholdStartingStack = 67,
                BettingCapFlop = 5,
                BettingCapTurn = 5,
                BettingCapRiver = 5,
                IpAddAllinFlop = true,
                IpAddAllinRiver = true,
                IpAddAllinTurn = true,
                IpFlopBetSizes =
                [
                    "20",
                    "50",
                    "130"
                ],
                IpFlopRaiseSizes =
                [
                    "1.7m",
                    "2.5m",
                ],
                IpTurnBetSizes =
                [
                    "20",
                    "50",
                    "130"
                ],
                IpTurnRaiseSizes =
                [
                    "1.7m",
                    "2.5m",
                ],
                IpRiverBetSizes =
                [
                    "20",
                    "50",
                    "130"
                ],
                IpRiverRaiseSizes =
                [
                    "1.7m",
                    "2.5m",
                ],
                OopAddAllinFlop = true,
                OopAddAllinTurn = true,
                OopAddAllinRiver = true,
                OopFlopBetSizes =
                [
                    "20",
                    "50",
                    "130"
                ],
                OopFlopRaiseSizes =
                [
                    "1.7m",
                    "2.5m"
                ],
                OopTurnBetSizes =
                [
                    "20",
                    "50",
                    "130"
                ],
                OopTurnDonkSizes =
                [
                    "25"
                ],
                OopTurnRaiseSizes =
                [
                    "1.7m",
                    "2.5m"
                ],
                OopRiverBetSizes =
                [
                    "20",
                    "50",
                    "130"
                ],
                OopRiverDonkSizes =
                [
                    "25"
                ],
                OopRiverRaiseSizes =
                [
                    "1.7m",
                    "2.5m"
                ]
            },
            new()
            {
                IsTemplate = true,
                Name = "7-10 SPR",
                MaxSpr = 10,
                MinSpr = 7,
                AddAllinIfLessThanPercentOfPot = 500,
                AllinThresholdCurrentStack = 55,
                AllinThresholdStartingStack = 67,
                BettingCapFlop = 5,
                BettingCapTurn = 5,
                BettingCapRiver = 5,
                IpAddAllinFlop = true,
                IpAddAllinRiver = true,
                IpAddAllinTurn = true,
                IpFlopBetSizes =
                [
                    "33",
                    "66",
                    "130"
                ],
                IpFlopRaiseSizes =
                [
                    "2.2m",
                    "3.3m"
                ],
                IpTurnBetSizes =
                [
                    "33",
                    "66",
                    "130"
                ],
                IpTurnRaiseSizes =
                [
                    "2.2m",
                    "3.3m"
                ],
                IpRiverBetSizes =
                [
                    "33",
                    "66",
                    "130"
                ],
                IpRiverRaiseSizes =
                [
                    "2.2m",
                    "3.3m"
                ],
                OopAddAllinFlop = true,
                OopAddAllinTurn = true,
                OopAddAllinRiver = true,
                OopFlopBetSizes =
                [
                    "33",
                    "66",
                    "130"
                ],
                OopFlopRaiseSizes =
                [
                    "2.2m",
                    "3.3m"
                ],
                OopTurnBetSizes =
                [
                    "33",
                    "66",
                    "130"
                ],
                OopTurnDonkSizes =
                [
                    "33"
                ],
                OopTurnRaiseSizes =
                [
                    "2.2m",
                    "3.3m"
                ],
                OopRiverBetSizes =
                [
                    "66",
                    "250"
                ],
                OopRiverDonkSizes =
                [
                    "33"
                ],
                OopRiverRaiseSizes =
                [
                    "2.2m",
                    "3.3m"
                ]
            },
            new()
            {
                IsTemplate = true,
                Name = "11-15 SPR",
                MaxSpr = 15,
                MinSpr = 11,
                AddAllinIfLessThanPercentOfPot = 500,
                AllinThresholdCurrentStack = 55,
                AllinThresholdStartingStack = 67,
                BettingCapFlop = 5,
                BettingCapTurn = 5,
                BettingCapRiver = 5,
                IpAddAllinFlop = true,
                IpAddAllinRiver = true,
                IpAddAllinTurn = true,
                IpFlopBetSizes =
                [
                    "33",
                    "66",
                    "130"
                ],
                IpFlopRaiseSizes =
                [
                    "2.5m",
                    "4m"
                ],
                IpTurnBetSizes =
                [
                    "40",
                    "80",
                    "150"
                ],
                IpTurnRaiseSizes =
                [
                    "2.5m",
                    "4m"
                ],
                IpRiverBetSizes =
                [
                    "40",
                    "80",
                    "150"
                ],
                IpRiverRaiseSizes =
                [
                    "2.5m",
                    "4m"
                ],
                OopAddAllinFlop = true,
                OopAddAllinTurn = true,
                OopAddAllinRiver = true,
                OopFlopBetSizes =
                [
                    "33",
                    "66",
                    "130"
                ],
                OopFlopRaiseSizes =
                [
                    "2.5m",
                    "4m"
                ],
                OopTurnBetSizes =
                [
                    "40",
                    "80",
                    "150"
                ],
                OopTurnDonkSizes =
                [
                    "40"
                ],
                OopTurnRaiseSizes =
                [
                    "2.5m",
                    "4m"
                ],
                OopRiverBetSizes =
                [
                    "40",
                    "80",
                    "150"
                ],
                OopRiverDonkSizes =
                [
                    "40"
                ],
                OopRiverRaiseSizes =
                [
                    "2.5m",
                    "4m"
                ]
            },
            new()
            {
                IsTemplate = true,
                Name = ">16 SPR",
                MaxSpr = 99999,
                MinSpr = 16,
                AddAllinIfLessThanPercentOfPot = 500,
                AllinThresholdCurrentStack = 55,
                AllinThresholdStartingStack = 67,
                BettingCapFlop = 5,
                BettingCapTurn = 5,
                BettingCapRiver = 5,
                IpAddAllinFlop = true,
                IpAddAllinRiver = true,
                IpAddAllinTurn = true,
                IpFlopBetSizes =
                [
                    "33",
                    "66",
                    "120"
                ],
                IpFlopRaiseSizes =
                [
                    "2.5m",
                    "4m"
                ],
                IpTurnBetSizes =
                [
                    "40",
                    "80",
                    "150"
                ],
                IpTurnRaiseSizes =
                [
                    "2.5m",
                    "4m"
                ],
                IpRiverBetSizes =
                [
                    "40",
                    "80",
                    "150"
                ],
                IpRiverRaiseSizes =
                [
                    "2.5m",
                    "4m"
                ],
                OopAddAllinFlop = true,
                OopAddAllinTurn = true,
                OopAddAllinRiver = true,
                OopFlopBetSizes =
                [
                    "33",
                    "66",
                    "120"
                ],
                OopFlopRaiseSizes =
                [
                    "2.5m",
                    "4m"
                ],
                OopTurnBetSizes =
                [
                    "40",
                    "80",
                    "150"
                ],
                OopTurnDonkSizes =
                [
                    "40"
                ],
                OopTurnRaiseSizes =
                [
                    "2.5m",
                    "4m"
                ],
                OopRiverBetSizes =
                [
                    "40",
                    "80",
                    "300"
                ],
                OopRiverDonkSizes =
                [
                    "40"
                ],
                OopRiverRaiseSizes =
                [
                    "2.5m",
                    "4m"
                ]
            }
        };

        // The parent configuration holds the list, so the four betting configurations are saved as
        // part of its graph.
        var recalcConfiguration = new RecalcConfiguration
        {
            Name = "Default config",
            BettingConfigurations = upiBettingConfigurations
        };

        // Update attaches the parent together with its four children, and the single
        // SaveChangesAsync call writes all of them.
        dbContext.RecalcConfiguartions.Update(recalcConfiguration);
        await dbContext.SaveChangesAsync();
    }


    /// <summary>
    /// Asks PokerClientDetector for the name of an open poker client and returns at once when the
    /// name is null, empty or whitespace. Otherwise it logs a warning, starts a five-second
    /// watchdog that exits with code 1, and shows a topmost box that also exits with code 1 when
    /// dismissed. Either way, the app closes within about five seconds of detection.
    /// </summary>
    internal static async Task DetectOpenPokerSites()
    {
        var openPokerClientName = PokerClientDetector.GetOpenPokerClients();
        if (string.IsNullOrWhiteSpace(openPokerClientName)) return;
        Log.Warning("Open {PokerClient} detected", openPokerClientName);

        // if we aren't closed in 5 seconds then force close
        Task.Run(async () =>
        {
            await Task.Delay(5000);
            await Dispatcher.UIThread.InvokeAsync(() => Environment.Exit(1));
        });

        var processes = Process.GetProcesses();

        // The watchdog above is already running while this box is open, so the user's click is not
        // required for the app to close.
        await Dispatcher.UIThread.InvokeAsync(async () =>
        {
            // Topmost keeps the box above other windows, including the detected client.
            var box = MessageBoxManager.GetMessageBoxCustom(new MessageBoxCustomParams()
            {
                ButtonDefinitions = new[]
                {
                    new ButtonDefinition {Name = "OK"},
                },
                ContentTitle = "Poker site detected",
                ContentMessage = $"Open {openPokerClientName} client detected!\r\n" +
                                 "For your safety Local Poker Trainer will now close.",
                Icon = Icon.Success,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                CanResize = false,
                Topmost = true,
            });

            await box.ShowAsync();
            Environment.Exit(1);
        });
    }
}
