using DrillType = Belrirel.Core.Drills.Models.DrillType;
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.RangeViews;
using Belrirel.Core.Drills;
using Belrirel.Results;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Poker;
using Poker.Enums;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillTableViewModel : PageViewModelBase, IRouteHydrator
{
    #region Bet/Raise Size Options

    /// <summary>
    /// Sets the hero action to all-in.
    /// </summary>
    [RelayCommand]
    private void AllIn()
    {
        var allInOption = BetRaiseOptions.FirstOrDefault(o => o.IsAllin);

        // Without an all-in option this does nothing.
        if (allInOption is not null)
        {
            SetHeroAction(allInOption);
        }
    }

    /// <summary>
    /// Updates the selected bet option from the slider value. Only visual, doesn't communicate with backend.
    /// </summary>
    /// <param name="option">The newly selected bet option.</param>
    [RelayCommand]
    private void UpdateSelectedBetOption(PlayerStrategyOption option)
    {
        SelectedBetOption = option;
    }

    /// <summary>
    /// Handles bet radio button selection. Receives the index of the button as a string parameter
    /// from XAML (due to CommandParameter limitation that doesn't allow int type).
    /// </summary>
    /// <param name="strIndex">The string representation of the button index.</param>
    [RelayCommand]
    private void SelectBetSizeButtonAtIndex(string strIndex)
    {
        if (!int.TryParse(strIndex, out int index))
            return;

        // Out-of-range or unparsable indices from XAML are ignored rather than throwing.
        if (index < 0 || index >= BetRaiseOptions.Count)
            return;

        // Update overall state
        SelectedBetOption = BetRaiseOptions[index];
        // The selection is set first so the slider shows the same option as the hero action.
        SetHeroAction(SelectedBetOption);
    }

    /// <summary>
    /// Selects the next larger bet option (increase index by one).
    /// </summary>
    [RelayCommand]
    private void ChooseBiggerBetSize()
    {
        if (BetRaiseOptions.Count == 0)
            return;

        int currentIndex = SelectedBetOption != null
            ? BetRaiseOptions.IndexOf(SelectedBetOption)
            : -1;

        // With no selection the index starts at -1, so the first press picks the smallest option;
        // an option not in the list also gives -1. Past the end it stays on the last option, e.g.
        // 4 options at index 3 stay at 3.
        int nextIndex = currentIndex < BetRaiseOptions.Count - 1
            ? currentIndex + 1
            : BetRaiseOptions.Count - 1;

        // Only moves the selection, like the slider; the hero action is left unchanged until a
        // button or all-in is chosen.
        SelectedBetOption = BetRaiseOptions[nextIndex];
    }

    /// <summary>
    /// Selects the previous smaller bet option (decrease index by one).
    /// </summary>
    [RelayCommand]
    private void ChooseSmallerBetSize()
    {
        if (BetRaiseOptions.Count == 0)
            return;

        // With no selection the index starts at Count, so the first press picks the largest
        // option. An option not in the list gives -1 from IndexOf, which lands on index 0.
        int currentIndex = SelectedBetOption != null
            ? BetRaiseOptions.IndexOf(SelectedBetOption)
            : BetRaiseOptions.Count;

        // Clamped so a press at index 0 stays at 0 instead of going negative.
        int previousIndex = currentIndex > 0
            ? currentIndex - 1
            : 0;

        SelectedBetOption = BetRaiseOptions[previousIndex];
    }
    #endregion
    private bool CanRollRandomizer()
    {
        // One randomizer per table for ask-the-gto-pro Games
        if (_drillType == DrillType.Leaderboard && _randomizerCount != 0)
            return false;

        return true;
    }

    [RelayCommand(CanExecute = nameof(CanRollRandomizer))]
    private void RollRandomizer()
    {
        // The upper bound is exclusive, so the result is 1 to 100 inclusive.
        RandomNumber = Random.Shared.Next(1, 101);
        // The count is what CanRollRandomizer checks, so it goes up after every roll.
        _randomizerCount++;
        RollRandomizerCommand.NotifyCanExecuteChanged();
    }

    /// <summary>
    /// Loads avatars for opponent players and avatar and username for the hero player.
    /// Opponents get random avatars from the avatar service, hero gets username from UserSessionManager.
    /// </summary>
    /// <param name="drillGame">The drill game containing hero position information.</param>
    private async Task LoadPlayerAvatarsAndUsernames(DrillGame drillGame)
    {
        using var apiCts = CreateTrackedCts();
        var token = apiCts.Token;

        try
        {
            // Get all dealt-in players (excluding hero)
            var allPlayers = PokerTable.Players.Where(p => p.WasDealtIn).ToList();
            var nonHeroPlayers = allPlayers
                .Where(p => p.AbsolutePosition != drillGame.HeroPosition)
                .ToList();

            // Load avatars for opponent players
            if (nonHeroPlayers.Count > 0)
            {
                var avatars = await _avatarService.GetRandomAvatarsAsync(nonHeroPlayers.Count, token);

                // Assign each avatar to a different player
                for (int i = 0; i < nonHeroPlayers.Count && i < avatars.Count; i++)
                {
                    nonHeroPlayers[i].Avatar = avatars[i];
                }
            }

            // Load hero avatar and username
            var heroPlayer = PokerTable.Players.FirstOrDefault(p => p.AbsolutePosition == drillGame.HeroPosition);

            if (heroPlayer != null)
            {
                // The hero avatar is loaded even when there are no opponents.
                heroPlayer.Avatar = await _avatarService.GetHeroAvatarAsync(token);

                var username = _userSessionManager.GetUsername();
                // A null or empty username leaves the hero's existing name in place.
                if (!string.IsNullOrEmpty(username))
                {
                    heroPlayer.Username = username;
                }
            }
        }
        catch (Exception ex)
        {
            // Failures are logged and not rethrown, so avatars assigned before the failure stay
            // set.
            _logger.LogError(ex, "Failed to load avatars and usernames");
        }
        finally
        {
            RemoveTrackedCts(apiCts);
        }
    }

    /// <summary>
    /// Determines if the target hand count has been reached.
    /// Returns false if no target is set (unlimited).
    /// </summary>
    private bool HasReachedTargetHandCount
    {
        get
        {
            // Reaching the target exactly counts: with a target of 50, GamesCount 50 returns true.
            // No target means the session never ends on hand count.
            if (_sessionConfiguration.TargetHandCount.HasValue && GamesCount >= _sessionConfiguration.TargetHandCount.Value)
                return true;

            return false;
        }
    }
}
