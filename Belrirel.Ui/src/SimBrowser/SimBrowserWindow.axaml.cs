/*
 * Hosts the sim browser view in a window that closes itself when a ClosePageMessage arrives
 * through its presentation scope's messenger. It subscribes on load, and on unload it
 * unsubscribes, releases all router routes and disposes the scope, logging failures instead of
 * rethrowing them.
 */
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.AvaloniaControls;
using Belrirel.Ui.Features.Shared;
using Belrirel.Ui.Features.Shared.Messages;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Serilog;
using System;

namespace Belrirel.Ui.Features.SimBrowser
{
    public partial class SimBrowserWindow : Window, IForceCloseable
    {
        /// <summary>
        /// Set only when a scope is found on load, so unload skips unregistering otherwise.
        /// </summary>
        private IMessenger? _messenger;

        public SimBrowserViewModel? ViewModel => DataContext as SimBrowserViewModel;

        public SimBrowserWindow()
        {
            InitializeComponent();
        }

        protected override void OnLoaded(RoutedEventArgs e)
        {
            var scope = PresentationScope.GetScope(this);
            if (scope is not null)
            {
                _messenger = scope.GetRequiredService<IMessenger>();
                // The handler receives the window as r, so the lambda does not capture this.
                _messenger.Register<SimBrowserWindow, ClosePageMessage>(this, (r, m) => r.Receive(m));
            }
            base.OnLoaded(e);
        }

        /// <summary>
        /// Because this is async void, an escaping exception would surface on the UI context, so
        /// every step is wrapped and logged.
        /// </summary>
        protected override async void OnUnloaded(RoutedEventArgs e)
        {
            base.OnUnloaded(e);
            try
            {
                _messenger?.UnregisterAll(this);
                // ConfigureAwait(true) resumes on the UI thread before this control's scope is
                // read again.
                await Router.ReleaseAllRoutes().ConfigureAwait(true);
                var scope = PresentationScope.GetScope(this);
                if (scope is not null)
                {
                    await scope.DisposeAsync();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "An exception occured while unloading the SimBrowserWindow");
            }
        }

        void Receive(ClosePageMessage message) => ForceClose();

        public void ForceClose() => Close();
    }
}
