/*
 * Tracks whether the app should count as hidden by combining a background flag with a
 * caller-supplied minimized-window check. The lifetime's Deactivated and Activated events set and
 * clear the flag, and IsHidden evaluates both on each read. Subscriptions made in the constructor
 * are removed by Dispose.
 */
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;

namespace Belrirel.Ui.Features.SimBrowser {
    /// <summary>Reports whether the app is in the background or every window is minimized.</summary>
    public sealed class AppHiddenState : IDisposable {
        private readonly IActivatableLifetime? _lifetime;
        private readonly Func<bool> _areWindowsMinimized;
        private bool _isInBackground;

        /// <summary>
        /// Evaluated fresh on every read, so the minimized check runs each time, and either
        /// condition alone makes it true.
        /// </summary>
        public bool IsHidden => _isInBackground || _areWindowsMinimized();

        public AppHiddenState(IActivatableLifetime? lifetime, Func<bool> areWindowsMinimized) {
            _lifetime = lifetime;
            _areWindowsMinimized = areWindowsMinimized;
            // With no lifetime nothing subscribes, so the flag stays false and hiddenness rests
            // only on the minimized check.
            if (_lifetime == null) {
                return;
            }

            _lifetime.Activated += OnActivated;
            _lifetime.Deactivated += OnDeactivated;
        }

        public void Dispose() {
            if (_lifetime == null) {
                return;
            }

            _lifetime.Activated -= OnActivated;
            _lifetime.Deactivated -= OnDeactivated;
        }

        private void OnActivated(object? sender, ActivatedEventArgs e) {
            // Only background-kind activations touch the flag; other kinds leave it as it was.
            if (e.Kind == ActivationKind.Background) {
                _isInBackground = false;
            }
        }

        private void OnDeactivated(object? sender, ActivatedEventArgs e) {
            if (e.Kind == ActivationKind.Background) {
                _isInBackground = true;
            }
        }

        private static bool AreAllWindowsMinimized() {
            var lifetime = Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
            var windows = lifetime?.Windows;
            // No desktop lifetime or no open windows counts as not minimized, since All over an
            // empty list would return true.
            if (windows == null || windows.Count == 0) {
                return false;
            }

            return windows.All(w => w.WindowState == WindowState.Minimized);
        }
    }
}
