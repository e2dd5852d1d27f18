/*
 * A view model for editing a flop filter: rank patterns for the top, middle and low card, maximum
 * rank gaps between them, and flags for paired and suited board types. SetFilters loads a saved
 * config together with the flop dictionary into the editable properties. Most edits raise
 * CanExecuteChanged on SaveConfigCommand, and each time its CanExecute runs, the current edits are
 * recounted into PotentialFlopCount and compared with the saved config. SaveConfig stores a
 * normalized copy of the edits, recounts FlopCount and passes the new config to FlopFilterUpdated.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Core.Models.Drill;
using Belrirel.Ui.Desktop.ViewModels;
using Poker;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belrirel.Ui.Desktop.ViewModels
{
    public partial class FlopFilterViewModel : ViewModelBase
    {
        /// <summary>
        /// Empty until SetFilters stores the caller's dictionary, so every count is zero before
        /// that call.
        /// </summary>
        private Dictionary<string, double> _flops = new Dictionary<string, double>();

        /// <summary>
        /// The last saved config, which IsConfigUnchanged compares the edits against; SaveConfig
        /// replaces it with a new instance rather than changing it in place.
        /// </summary>
        [ObservableProperty]
        private FlopFilterConfig _flopFilterConfig = new FlopFilterConfig();

        /// <summary>
        /// Invoked with the new config after each successful save; if nothing is attached, the save
        /// only updates this view model.
        /// </summary>
        public Action<FlopFilterConfig> FlopFilterUpdated;

        /// <summary>
        /// Number of flops that match the saved or loaded config, while PotentialFlopCount counts
        /// matches for the unsaved edits.
        /// </summary>
        [ObservableProperty]
        private int _flopCount;

        [ObservableProperty]
        private int _potentialFlopCount;

        [ObservableProperty]
        private bool _hasError;

        [ObservableProperty]
        private bool _hasTopCardError;

        [ObservableProperty]
        private bool _hasMidCardError;

        [ObservableProperty]
        private bool _hasLowCardError;

        /// <summary>
        /// Every edit field below notifies the save command, so the command's CanExecute, and with
        /// it the potential count, is evaluated again after each change.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveConfigCommand))]
        private string _topCard = "";

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveConfigCommand))]
        private string _midCard = "";

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveConfigCommand))]
        private string _lowCard = "";

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveConfigCommand))]
        private int _maxTopMidDistance;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveConfigCommand))]
        private int _maxMidLowDistance;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveConfigCommand))]
        private bool _includeUnpaired;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveConfigCommand))]
        private bool _includePaired;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveConfigCommand))]
        private bool _includeTrips;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveConfigCommand))]
        private bool _includeRainbow;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveConfigCommand))]
        private bool _includeTwoTone;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SaveConfigCommand))]
        private bool _includeMonotone;

        [ObservableProperty]
        private bool _isShowingPotentialFlops;

        /// <summary>
        /// Besides deciding, this updates PotentialFlopCount on every query, and IsConfigUnchanged
        /// sets IsShowingPotentialFlops. Saving needs all three card strings valid, at least one
        /// matching flop, and some difference from the saved config.
        /// </summary>
        private bool CanSaveConfig()
        {
            PotentialFlopCount = FlopFilter.Filter(_flops, TopCard, MidCard, LowCard, MaxTopMidDistance, MaxMidLowDistance, IncludeUnpaired, IncludePaired, IncludeTrips, IncludeRainbow, IncludeTwoTone, IncludeMonotone).Count;
            return IsValidConfig() && PotentialFlopCount > 0 && !IsConfigUnchanged();
        }

        private bool IsConfigUnchanged()
        {
            // Edited strings are upper-cased and trimmed, and null is treated as empty; saved
            // strings are only null-coalesced because SaveConfig already stores them normalized.
            // For example, an edit of " k+" equals a saved "K+".
            var isUnchanged = (TopCard?.ToUpperInvariant().Trim() ?? "") == (FlopFilterConfig.TopCard ?? "") &&
                (MidCard?.ToUpperInvariant().Trim() ?? "") == (FlopFilterConfig.MidCard ?? "") &&
                (LowCard?.ToUpperInvariant().Trim() ?? "") == (FlopFilterConfig.LowCard ?? "") &&
                MaxTopMidDistance == FlopFilterConfig.MaxTopMidDistance &&
                MaxMidLowDistance == FlopFilterConfig.MaxMidLowDistance &&
                IncludeUnpaired == FlopFilterConfig.IncludeUnpaired &&
                IncludePaired == FlopFilterConfig.IncludePaired &&
                IncludeTrips == FlopFilterConfig.IncludeTrips &&
                IncludeRainbow == FlopFilterConfig.IncludeRainbow &&
                IncludeTwoTone == FlopFilterConfig.IncludeTwoTone &&
                IncludeMonotone == FlopFilterConfig.IncludeMonotone;

            // The potential count is meant to be shown only while the edits differ from what is
            // saved.
            IsShowingPotentialFlops = !isUnchanged;

            return isUnchanged;
        }

        /// <summary>
        /// Only the edit fields go back to the defaults of a fresh FlopFilterConfig; the saved
        /// config, FlopCount and the event stay as they are until the user saves.
        /// </summary>
        [RelayCommand]
        public void ResetFilters()
        {
            var emptyConfig = new FlopFilterConfig();

            TopCard = emptyConfig.TopCard;
            MidCard = emptyConfig.MidCard;
            LowCard = emptyConfig.LowCard;

            MaxTopMidDistance = emptyConfig.MaxTopMidDistance;
            MaxMidLowDistance = emptyConfig.MaxMidLowDistance;

            IncludeUnpaired = emptyConfig.IncludeUnpaired;
            IncludePaired = emptyConfig.IncludePaired;
            IncludeTrips = emptyConfig.IncludeTrips;
            IncludeRainbow = emptyConfig.IncludeRainbow;
            IncludeTwoTone = emptyConfig.IncludeTwoTone;
            IncludeMonotone = emptyConfig.IncludeMonotone;
        }

        public void SetFilters(FlopFilterConfig config, Dictionary<string, double> flops)
        {
            // The flops are stored before the properties are assigned, so any CanExecute
            // evaluation triggered by those assignments counts against the new dictionary.
            // FlopFilterConfig itself is not assigned here.
            _flops = flops;

            TopCard = config.TopCard;
            MidCard = config.MidCard;
            LowCard = config.LowCard;

            MaxTopMidDistance = config.MaxTopMidDistance;
            MaxMidLowDistance = config.MaxMidLowDistance;

            IncludeUnpaired = config.IncludeUnpaired;
            IncludePaired = config.IncludePaired;
            IncludeTrips = config.IncludeTrips;
            IncludeRainbow = config.IncludeRainbow;
            IncludeTwoTone = config.IncludeTwoTone;
            IncludeMonotone = config.IncludeMonotone;

            // Sets FlopCount for the loaded config, since no save has happened yet.
            var flopFilter = FlopFilter.Filter(_flops, TopCard, MidCard, LowCard, MaxTopMidDistance, MaxMidLowDistance, IncludeUnpaired, IncludePaired, IncludeTrips, IncludeRainbow, IncludeTwoTone, IncludeMonotone);
            FlopCount = flopFilter.Count;
        }

        [RelayCommand(CanExecute = nameof(CanSaveConfig))]
        private void SaveConfig()
        {
            // Repeats the validation because the command can be executed without checking
            // CanExecute first.
            if (!IsValidConfig())
            {
                return;
            }

            // A new instance, so the generated setter raises a property change; the normalized
            // strings are what IsConfigUnchanged expects to find.
            FlopFilterConfig = new FlopFilterConfig
            {
                TopCard = TopCard.ToUpperInvariant().Trim(),
                MidCard = MidCard.ToUpperInvariant().Trim(),
                LowCard = LowCard.ToUpperInvariant().Trim(),
                MaxTopMidDistance = MaxTopMidDistance,
                MaxMidLowDistance = MaxMidLowDistance,
                IncludeUnpaired = IncludeUnpaired,
                IncludePaired = IncludePaired,
                IncludeTrips = IncludeTrips,
                IncludeRainbow = IncludeRainbow,
                IncludeTwoTone = IncludeTwoTone,
                IncludeMonotone = IncludeMonotone
            };

            // Filter receives the edited strings as typed, not the normalized copies stored above.
            var flopFilter = FlopFilter.Filter(_flops, TopCard, MidCard, LowCard, MaxTopMidDistance, MaxMidLowDistance, IncludeUnpaired, IncludePaired, IncludeTrips, IncludeRainbow, IncludeTwoTone, IncludeMonotone);
            FlopCount = flopFilter.Count;

            FlopFilterUpdated?.Invoke(FlopFilterConfig);
            // After saving, the edits equal the saved config, so CanSaveConfig now returns false;
            // this notification lets the bound control disable itself.
            SaveConfigCommand.NotifyCanExecuteChanged();
        }

        private bool IsValidConfig()
        {
            return IsValidCardString(TopCard) && IsValidCardString(MidCard) && IsValidCardString(LowCard);
        }

        /// <summary>
        /// Accepts an empty string (no constraint), a single rank, a rank followed by '+', or
        /// rank-dash-rank. For example, "k-9" becomes "K-9", which passes when K and 9 are in
        /// PokerHelper.RANKS; "KQ" fails because its second character is not '+'. Any input longer
        /// than three characters is rejected.
        /// </summary>
        public static bool IsValidCardString(string cardString)
        {
            cardString = cardString.ToUpperInvariant().Trim();
            if (cardString.Length == 0)
                return true;

            if (cardString.Length > 3)
                return false;

            if (!PokerHelper.RANKS.Contains(cardString[0].ToString()))
                return false;

            if (cardString.Length == 2 && cardString[1] != '+')
                return false;

            if (cardString.Length == 3)
            {
                if (cardString[1] != '-' || !PokerHelper.RANKS.Contains(cardString[2].ToString()))
                    return false;
            }

            return true;
        }

        partial void OnTopCardChanged(string value)
        {
            // Sets only the per-field error flag; validity for saving is checked separately in
            // IsValidConfig.
            var valueUpperInvariant = value.ToUpperInvariant().Trim();
            HasTopCardError = !IsValidCardString(valueUpperInvariant);
        }

        partial void OnMidCardChanged(string value)
        {
            var valueUpperInvariant = value.ToUpperInvariant().Trim();
            HasMidCardError = !IsValidCardString(valueUpperInvariant);
        }

        partial void OnLowCardChanged(string value)
        {
            var valueUpperInvariant = value.ToUpperInvariant().Trim();
            HasLowCardError = !IsValidCardString(valueUpperInvariant);
        }

        partial void OnMaxTopMidDistanceChanged(int value)
        {
            // Negative gaps are clamped to zero. The assignment runs this hook once more with 0,
            // which passes unchanged.
            if (value < 0)
            {
                MaxTopMidDistance = 0;
            }
        }

        partial void OnMaxMidLowDistanceChanged(int value)
        {
            // Same clamp as for the top-to-middle gap, applied to the middle-to-low gap.
            if (value < 0)
            {
                MaxMidLowDistance = 0;
            }
        }
    }
}
