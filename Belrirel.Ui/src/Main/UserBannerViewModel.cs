/*
 * Keeps the user banner's display name, avatar, subscription flag and plan badge in step with the
 * current user session. Each auth change starts a refresh that reads these values from the session
 * manager and loads the avatar asynchronously. When the user is logged out, the refresh clears all
 * of these values. The PRO and MAX pill flags come from the plan badge and are re-announced
 * whenever it changes. A command sends the settings navigation message.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Ui.Features.Shared.Messages;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.Paywall;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Serilog;
using Supabase.Gotrue;
using Supabase.Gotrue.Constants;

namespace Belrirel.Ui.Features.Main
{
    /// <summary>
    /// ViewModel for the user banner component
    /// </summary>
    public partial class UserBannerViewModel : ViewModelBase
    {
        readonly UserSessionManager _userSessionManager;
        readonly ImageLoader _imageLoader;
        readonly IInteractionService _interactionService;

        [ObservableProperty]
        string _displayName = "";

        [ObservableProperty]
        Bitmap? _avatar;

        [ObservableProperty]
        bool _isSubscribed;

        /// <summary>
        /// The active plan badge. <c>None</c> for users without a valid subscription.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowProBadge), nameof(ShowMaxBadge))]
        PlanBadge _planBadge;

        /// <summary>Whether to render the PRO pill on the banner.</summary>
        public bool ShowProBadge => PlanBadge == PlanBadge.Pro;

        /// <summary>Whether to render the MAX pill on the banner.</summary>
        public bool ShowMaxBadge => PlanBadge == PlanBadge.Max;

        public UserBannerViewModel(UserSessionManager userSessionManager, ImageLoader imageLoader, IInteractionService interactionService)
        {
            _userSessionManager = userSessionManager;
            _imageLoader = imageLoader;
            _interactionService = interactionService;
        }

        protected override void OnAuthChanged(AuthState state)
        {
            try
            {
                // The returned task is not awaited, so this handler returns before the refresh,
                // including the avatar load, has finished.
                RefreshAsync();
            }
            catch (Exception ex)
            {
                Log.Debug(ex, "Failed to refresh user banner on auth change.");
            }
        }

        public async Task RefreshAsync()
        {
            if (_userSessionManager.IsLoggedIn)
            {
                DisplayName = _userSessionManager.GetUsername() ?? "";
                // The avatar load is awaited between updates, so DisplayName changes before
                // Avatar, IsSubscribed and PlanBadge, and the load cannot be cancelled.
                Avatar = await _imageLoader.LoadImage(_userSessionManager.GetAvatarPath(), CancellationToken.None);
                IsSubscribed = _userSessionManager.HasValidSubscription();
                // The plan key is read only for a valid subscription. Otherwise the badge is None,
                // which hides both pills.
                PlanBadge = IsSubscribed ? PlanBadges.Of(_userSessionManager.GetPlanKey()) : PlanBadge.None;
            }
            else
            {
                // Every field is reset so that a logged-out banner shows no leftover user data.
                DisplayName = "";
                Avatar = null;
                IsSubscribed = false;
                PlanBadge = PlanBadge.None;
            }
        }

        [RelayCommand]
        void GoToSettings()
        {
            GlobalMessenger.Send(NavigationRequestMessage.Settings);
        }
    }
}
