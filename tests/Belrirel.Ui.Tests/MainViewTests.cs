using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Ui.Features.Blitz;
using Belrirel.Ui.Features.Drills;
using Belrirel.Ui.Features.Home;
using Belrirel.Ui.Features.Main;
using Belrirel.Ui.Features.Settings;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.UserConfiguration;
using Belrirel.Ui.Data;
using Belrirel.Ui.Features.UserLogin;
using Belrirel.Ui.Utilities.UserSessions;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Ui.Tests;

/// <summary>The program's main view, signed in to the stand-in, opened on home as the program opens it.</summary>
public class MainViewTests
{
    static async Task Until(Func<bool> done)
    {
        for (var i = 0; i < 500 && !done(); i++)
        {
            Dispatcher.UIThread.RunJobs();
            AvaloniaHeadlessPlatform.ForceRenderTimerTick();
            await Task.Delay(10);
        }
        Assert.True(done());
    }

    /// <summary>The local database sits in the test's own folder, away from the other tests' file.</summary>
    static Task<(IAsyncDisposable Server, ServiceProvider Provider)> SignedInWithOwnDatabase()
    {
        var file = Path.Combine(Directory.CreateTempSubdirectory("belrirel-mainview-").FullName, "local.db");
        return StandIn.SignedInProgram(services => services.AddSingleton<IDbContextFactory<LocalDbContext>>(
            new PooledDbContextFactory<LocalDbContext>(new DbContextOptionsBuilder<LocalDbContext>().UseSqlite($"Data Source={file}").Options)));
    }

    /// <summary>The page is shown and its navigation has ended, so the router takes the next request.</summary>
    static Func<bool> Shows<T>(MainView view) =>
        () => view.Navigator.CurrentView?.DataContext is T && !view.Navigator.IsNavigating && !view.Navigator.IsTransitioning;

    static async Task<(Window Window, MainView View, MainViewModel Main)> OpenOnHome(ServiceProvider provider)
    {
        var view = (MainView)provider.GetRequiredService<IPresentationFactory>().CreateNewPresentationScopeFor<MainViewModel>().Owner!;
        var window = new Window { Width = 1600, Height = 1000, Content = view };
        window.Show();
        await Until(() => view.LoadedTask.IsCompleted);
        var main = (MainViewModel)view.DataContext!;
        main.GoToHomeCommand.Execute(null);
        await Until(Shows<HomeViewModel>(view));
        return (window, view, main);
    }

    [AvaloniaFact]
    public async Task A_side_navigation_section_shows_over_an_open_page_and_home_shows_home_again()
    {
        var (server, provider) = await SignedInWithOwnDatabase();
        await using var _ = server;
        await using var __ = provider;
        var (window, view, main) = await OpenOnHome(provider);
        NavigationRequestMessage.Blitz.Send();
        await Until(Shows<BlitzViewModel>(view));

        main.GoToDrillsSectionCommand.Execute(null);
        await Until(Shows<DrillsLandingViewModel>(view));
        main.GoToHomeCommand.Execute(null);

        await Until(Shows<HomeViewModel>(view));
        window.Close();
    }

    [AvaloniaFact]
    public async Task A_route_typed_with_a_leading_slash_in_settings_opens_that_page()
    {
        var (server, provider) = await SignedInWithOwnDatabase();
        await using var _ = server;
        await using var __ = provider;
        // The stand-in listed among the servers, as the live settings list it, so Settings asks no switch.
        UserConfig.Settings.Server.ApiEndpoints["Stand-in"] = UserConfig.Settings.Server.BaseUri;
        var (window, view, main) = await OpenOnHome(provider);
        main.GoToSettingsSectionCommand.Execute(null);
        await Until(Shows<SettingsViewModel>(view));
        var settings = (SettingsViewModel)view.Navigator.CurrentView!.DataContext!;

        settings.RouteNavigatorInput = "/drills";
        settings.NavigateToRouteCommand.Execute(null);

        await Until(Shows<DrillsLandingViewModel>(view));
        window.Close();
    }

    [AvaloniaFact]
    public async Task A_notification_delivered_to_home_is_drawn_as_a_toast()
    {
        var (server, provider) = await SignedInWithOwnDatabase();
        await using var _ = server;
        await using var __ = provider;
        var (window, view, _) = await OpenOnHome(provider);

        // As the feed hands a fetched notification over.
        Assert.True(provider.GetRequiredService<NotificationRouter>().PushNotification(
            new Notification { Id = Guid.NewGuid(), Title = "Three new drills", Message = "Leaderboard drills are live", CanDismiss = true },
            isLocal: false));

        await Until(() => view.Navigator.CurrentView!.GetVisualDescendants().OfType<Toast>().Any(toast => toast.Bounds.Height > 0
            && toast.GetVisualDescendants().OfType<TextBlock>().Any(t => t.Text == "Three new drills" && t.IsEffectivelyVisible)));
        window.Close();
    }

    [AvaloniaFact]
    public async Task An_expiry_reported_while_the_startup_sign_in_is_open_leaves_no_sign_in_behind()
    {
        var (server, provider) = await SignedInWithOwnDatabase();
        await using var _ = server;
        await using var __ = provider;
        // As setup leaves a restored session whose refresh failed: signed out, the expiry posted.
        await provider.GetRequiredService<UserSessionManager>().Logout();
        var view = (MainView)provider.GetRequiredService<IPresentationFactory>().CreateNewPresentationScopeFor<MainViewModel>().Owner!;
        var window = new Window { Width = 1600, Height = 1000, Content = view };
        window.Show();
        var layer = DialogHostLayer.GetDialogLayer(view)!;
        object? Top() => layer.Children.OfType<DialogHost>().LastOrDefault(host => !host.IsClosing)?.Content;
        async Task Settle() { for (var i = 0; i < 30; i++) { Dispatcher.UIThread.RunJobs(); await Task.Delay(10); } }
        await Until(() => Top() is LoginViewModel);

        WeakReferenceMessenger.Default.Send(new SessionExpiredMessage());
        await Settle();
        if (Top() is AlertViewModel alert)
        {
            await alert.TryClose();
            await Settle();
        }
        var login = (LoginViewModel)Top()!;
        login.Email = "test@example.com";
        login.Password = "stand-in-password";
        await login.SignInWithSolvovanCommand.ExecuteAsync(null);

        await Until(() => view.LoadedTask.IsCompleted && !layer.HasOpenDialog);
        window.Close();
    }

    /// <summary>A single-view lifetime (as on mobile) that keeps the view it is given; Avalonia leaves the interface to its platforms.</summary>
    public class SingleViewLifetime : System.Reflection.DispatchProxy
    {
        public Control? MainView;
        protected override object? Invoke(System.Reflection.MethodInfo? method, object?[]? args) =>
            method!.Name == "set_MainView" ? MainView = (Control?)args![0] : MainView;
    }

    [AvaloniaFact]
    public async Task The_headless_single_view_start_runs_setup_and_shows_the_main_view()
    {
        var (server, provider) = await SignedInWithOwnDatabase();
        await using var _ = server;
        await using var __ = provider;
        // Ioc.Default already holds the tests' provider, which takes no second one.
        typeof(App).GetField("_isInitialized", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)!.SetValue(null, true);
        var single = System.Reflection.DispatchProxy.Create<Avalonia.Controls.ApplicationLifetimes.ISingleViewApplicationLifetime, SingleViewLifetime>();

        var file = Path.Combine(Directory.CreateTempSubdirectory("belrirel-app-").FullName, "local.db");
        new App(services => services.AddSingleton<IDbContextFactory<LocalDbContext>>(
            new PooledDbContextFactory<LocalDbContext>(new DbContextOptionsBuilder<LocalDbContext>().UseSqlite($"Data Source={file}").Options)))
        { ApplicationLifetime = single }.OnFrameworkInitializationCompleted();

        await Until(() => single.MainView is MainView || App.HeadlessInitializationError is not null);
        Assert.Null(App.HeadlessInitializationError);
    }
}
