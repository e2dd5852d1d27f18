using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.Dialogs;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Core.Scoring;
using Belrirel.Ui.Shared.UserConfiguration;

namespace Belrirel.Ui.Features.Drills
{
    /// <summary>
    /// The post-hand window of a drill: after a hand the hero sees their last decision, the running
    /// hand tally, and can end the session, review the played hands, or deal the next one.
    /// </summary>
    public partial class DrillPosthandViewModel : RequestViewModelBase<DrillPauseDecision>
    {
        private readonly DrillPauseReason _pauseReason;

        /// <summary>
        /// True on the session's last hand: dismissing the window then reviews the hands instead of
        /// dealing the next one.
        /// </summary>
        [ObservableProperty]
        private bool _forceSessionEnd;

        /// <summary>
        /// The title defaults to "Last decision". The PauseReason init accessor runs after this
        /// constructor, so it can replace the title.
        /// </summary>
        public DrillPosthandViewModel()
        {
            Title = "Last decision";
        }

        /// <summary>The pause trigger — a player timeout heads the window "Timed out".</summary>
        public DrillPauseReason PauseReason
        {
            get => _pauseReason;
            init
            {
                _pauseReason = value;
                // Any reason other than a player timeout keeps the default title.
                Title = value == DrillPauseReason.PlayerTimeout ? "Timed out" : "Last decision";
            }
        }

        /// <summary>The hand's last spot result (null when there is none).</summary>
        public LastActionResult? LastAction { get; init; }

        /// <summary>Hands played so far this session.</summary>
        public int HandsCount { get; init; }

        /// <summary>Best rating streak so far this session.</summary>
        public int BestStreak { get; init; }

        /// <summary>The just-closed hand's hole cards, concatenated (e.g. "9s9h").</summary>
        public string HeroCards { get; init; } = string.Empty;

        /// <summary>The just-closed hand's board, concatenated (e.g. "Kd7c2cAh5d"; empty preflop).</summary>
        public string BoardCards { get; init; } = string.Empty;

        public bool HasDecision => LastAction != null;

        public bool HasBoard => BoardCards.Length > 0;

        /// <summary>
        /// With no decision this yields the enum's default member. Check HasDecision before showing
        /// it.
        /// </summary>
        public DecisionRating Rating => LastAction?.DecisionRating ?? default;

        public string RatingLabel => Rating.ToString();

        /// <summary>
        /// Empty when there is no decision, so the bound text collapses rather than showing a stale
        /// summary.
        /// </summary>
        public string DecisionSummary =>
            LastAction is { } last ? $"{last.YourAction} · EV {TextFormatters.FormatEvLost(last.EvDiff, 2, true)}" : string.Empty;

        /// <summary>
        /// "After every hand" — mirrors <c>DrillSettings.PauseAfterHands</c>; a change made in this
        /// window is saved to the settings when the window closes.
        /// </summary>
        [ObservableProperty]
        private bool _pauseAfterEveryHand = UserConfig.Settings.Drills.PauseAfterHands;

        /// <summary>
        /// A close that does not go through one of the commands below produces PlayNextHand.
        /// </summary>
        private DrillPauseDecision _result = DrillPauseDecision.PlayNextHand;

        public override DrillPauseDecision ProduceResult() => _result;

        [RelayCommand]
        private async Task EndSession()
        {
            // Settings are saved before the result is set and the window closes, so the toggle
            // persists whichever way the hero leaves.
            await SynchronizeSettings();
            _result = DrillPauseDecision.EndSession;
            await TryClose();
        }

        [RelayCommand]
        private async Task ReviewHands()
        {
            await SynchronizeSettings();
            _result = DrillPauseDecision.ReviewHands;
            await TryClose();
        }

        [RelayCommand]
        private async Task PlayNextHand()
        {
            await SynchronizeSettings();
            _result = DrillPauseDecision.PlayNextHand;
            await TryClose();
        }

        /// <summary>Writes the in-game "After every hand" toggle to settings (only on change).</summary>
        private async Task SynchronizeSettings()
        {
            // Skipping the save when nothing changed avoids a settings write on every close.
            if (PauseAfterEveryHand != UserConfig.Settings.Drills.PauseAfterHands)
            {
                UserConfig.Settings.Drills.PauseAfterHands = PauseAfterEveryHand;
                await UserConfig.SaveSettings();
            }
        }

        /// <summary>Dismissing deals the next hand; on the session's last hand it reviews the hands instead.</summary>
        [RelayCommand]
        private Task Dismiss() => ForceSessionEnd ? ReviewHands() : PlayNextHand();
    }

    /// <summary>Design-time stand-in for the post-hand window — a raised play with a board and history.</summary>
    public sealed class DesignDrillPosthandViewModel : DrillPosthandViewModel
    {
        /// <summary>
        /// Fills every bound property so the designer shows a decision row, a five-card board and a
        /// non-zero tally.
        /// </summary>
        public DesignDrillPosthandViewModel()
        {
            HeroCards = "9s9h";
            BoardCards = "Kd7c2cAh5d";
            HandsCount = 12;
            BestStreak = 7;
            LastAction = new LastActionResult(
                YourAction: "Raise 9",
                YourActionColor: "#FF35D443",
                YourActionFrequency: 1.0m,
                SolverAction: "Raise 9",
                SolverActionColor: "#FF35D443",
                Accuracy: 1.0m,
                RandomNumber: 5,
                EvDiff: 0m,
                DecisionRating: DecisionRating.Excellent,
                Strategy: null);
        }
    }
}
