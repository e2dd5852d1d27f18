/*
 * Lets the user choose an avatar from images fetched by the avatar service and saves the choice
 * through the session manager. LoadAvatars must run first to fill the list and preselect the
 * current avatar. UpdateAvatar then saves the selection and, on success, stores its URL, which
 * ProduceResult returns. Subscription status is read from the session at construction and
 * refreshed on every auth change message.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.Ui.Utilities;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Account;

public partial class AvatarPickerViewModel : RequestViewModelBase<string>
{
    private readonly AvatarService _avatarService;
    private readonly UserSessionManager _userSessionManager;
    private readonly ILogger<AvatarPickerViewModel> _logger;

    [ObservableProperty]
    private bool _isSubscribed;

    [ObservableProperty]
    private ObservableCollection<AvatarDisplayModel> _avatars = [];

    [ObservableProperty]
    private AvatarDisplayModel? _selectedAvatar;

    [ObservableProperty]
    private string _errorMessage = "";

    [ObservableProperty]
    private bool _isLoading;

    /// <summary>
    /// Keeps its initial value until a save succeeds, so closing without saving leaves the result
    /// unchanged.
    /// </summary>
    private string _selectedAvatarUrl = "";

    public override string ProduceResult() => _selectedAvatarUrl;

    public AvatarPickerViewModel(
        AvatarService avatarService,
        UserSessionManager userSessionManager,
        ILogger<AvatarPickerViewModel> logger)
    {
        _avatarService = avatarService;
        _userSessionManager = userSessionManager;
        _logger = logger;

        // Initialize subscription state from current session
        IsSubscribed = _userSessionManager.HasValidSubscription();

        // Listen for auth changes
        WeakReferenceMessenger.Default.Register<UserAuthChangedMessage>(this, (_, _) =>
        {
            // Re-queried from the session manager because the handler ignores the message
            // contents.
            IsSubscribed = _userSessionManager.HasValidSubscription();
        });
    }

    public async Task LoadAvatars(string currentAvatarUrl, CancellationToken cancellationToken = default)
    {
        IsLoading = true;
        try
        {
            var allAvatars = await _avatarService.GetAllAvatarsAsync(cancellationToken);
            // Entries with a null bitmap are dropped, so only avatars whose image loaded are
            // offered.
            var avatarDisplayModels = allAvatars
                .Where(a => a.bitmap != null)
                .Select(a => new AvatarDisplayModel(a.url, a.bitmap!))
                .ToList();

            // Returning here leaves the previous Avatars and SelectedAvatar untouched.
            if (avatarDisplayModels.Count == 0)
            {
                _logger.LogWarning("No avatars loaded");
                return;
            }

            Avatars = new ObservableCollection<AvatarDisplayModel>(avatarDisplayModels);

            // Uses an exact URL match; if the current avatar is missing, for example because its
            // bitmap failed, the first entry is selected.
            SelectedAvatar = avatarDisplayModels.FirstOrDefault(a => a.Url == currentAvatarUrl)
                         ?? avatarDisplayModels[0];
        }
        finally
        {
            // Runs on exceptions and cancellation too, so the loading flag never stays set.
            IsLoading = false;
        }
    }

    [RelayCommand]
    private async Task UpdateAvatar()
    {
        if (SelectedAvatar == null) return;

        var success = await _userSessionManager.SetAvatar(SelectedAvatar.Url);

        // On failure the picker stays open showing the error, and the result URL is not updated.
        if (!success)
        {
            ErrorMessage = "Failed to update avatar";
            return;
        }

        _selectedAvatarUrl = SelectedAvatar.Url;
        await TryClose();
    }
}
