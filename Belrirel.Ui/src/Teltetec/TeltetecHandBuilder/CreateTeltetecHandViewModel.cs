/*
 * Backs a dialog that collects a hero hand, a hero seat and an optional name, and hands them back
 * as a BaseTeltetecAuthoringInfo. Each edit to HeroHand is checked and rewritten into canonical
 * form in OnHeroHandChanged, which stores the result in _canonicalHeroHand or sets HeroHandError.
 * The seat comes from whichever option in HeroPositionOptions last became selected. ConfirmCommand
 * is enabled only when both a canonical hand and a seat are present. On confirm, the values are
 * copied into one response object, which ProduceResult then returns.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaControls.Dialogs;
using Poker;
using Poker.Enums;

namespace Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder
{
    public partial class CreateTeltetecHandViewModel : RequestViewModelBase<BaseTeltetecAuthoringInfo>
    {
        /// <summary>
        /// One instance is filled by Confirm and returned by ProduceResult; if Confirm never runs,
        /// it keeps its initial empty values.
        /// </summary>
        private readonly BaseTeltetecAuthoringInfo _createTeltetecResponse = new();
        /// <summary>
        /// Holds the validated, space-joined card pair, or an empty string while the input is
        /// invalid.
        /// </summary>
        private string _canonicalHeroHand = "";

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
        private SelectionOption<AbsolutePosition> _selectedHeroPosition;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
        private string? _heroHand = "";

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
        [NotifyPropertyChangedFor(nameof(IsHeroHandValid))]
        private string? _heroHandError = "";

        [ObservableProperty]
        private string? _name = "";

        public CreateTeltetecHandViewModel(int tableSize, StraddleType straddleType)
        {
            HeroPositionOptions = new ObservableCollection<SelectionOption<AbsolutePosition>>(
                PokerHelper.GetAbsolutePositions(tableSize, straddleType)
                    .Select(p => new SelectionOption<AbsolutePosition>(p, null)));

            // Each option gets its own handler that copies it into SelectedHeroPosition when it
            // becomes selected; deselecting an option leaves SelectedHeroPosition unchanged.
            foreach (var option in HeroPositionOptions)
            {
                option.PropertyChanged += (_, e) =>
                {
                    if (e.PropertyName == "IsSelected" && option.IsSelected)
                    {
                        SelectedHeroPosition = option;
                    }
                };
            }
        }

        [RelayCommand(CanExecute = nameof(CanCreate))]
        private async Task Confirm()
        {
            _createTeltetecResponse.HeroPosition = SelectedHeroPosition.Value;
            _createTeltetecResponse.HeroHand = _canonicalHeroHand;
            // A null name becomes an empty string, and surrounding whitespace is dropped.
            _createTeltetecResponse.Name = Name?.Trim() ?? string.Empty;
            await TryClose();
        }

        /// <summary>
        /// Reads the canonical hand rather than HeroHand, so raw text that fails validation keeps
        /// the command disabled.
        /// </summary>
        private bool CanCreate() =>
            !string.IsNullOrEmpty(_canonicalHeroHand) &&
            SelectedHeroPosition?.HasValue == true;

        public ObservableCollection<SelectionOption<AbsolutePosition>> HeroPositionOptions { get; }

        public bool IsHeroHandValid => string.IsNullOrWhiteSpace(HeroHandError);

        public override BaseTeltetecAuthoringInfo? ProduceResult()
        {
            return _createTeltetecResponse;
        }


        /// <summary>
        /// Runs from the generated HeroHand setter, so the canonical hand and the error are updated
        /// on every keystroke; setting HeroHandError also refreshes IsHeroHandValid and the command
        /// state.
        /// </summary>
        partial void OnHeroHandChanged(string? value)
        {
            if (TryCanonicalizeHeroHand(value, out var canonical, out var canonErr))
            {
                _canonicalHeroHand = canonical;
                HeroHandError = "";
            }
            else
            {
                _canonicalHeroHand = "";
                HeroHandError = canonErr;
            }
        }


        private static bool TryCanonicalizeHeroHand(string? input, out string canonical, out string error)
        {
            // Upper-cases each rank and lower-cases each suit, so "kdAH" becomes "Kd" and "Ah".
            string[] ParseCards(string f) => [$"{char.ToUpperInvariant(f[0])}{char.ToLowerInvariant(f[1])}", $"{char.ToUpperInvariant(f[2])}{char.ToLowerInvariant(f[3])}"];

            canonical = "";
            error = "";

            if (string.IsNullOrWhiteSpace(input))
            {
                error = "Enter two cards (e.g. AhKs)";
                return false;
            }

            // Only the bare four-character form is accepted, so input with a space, such as "Ah
            // Ks", is rejected here.
            if (input.Length != 4)
            {
                error = "Enter exactly two cards (e.g. AhKs)";
                return false;
            }

            try
            {
                var parsedCards = ParseCards(input);
                var first = parsedCards[0];
                var second = parsedCards[1];

                if (!PokerHelper.CARD_REGEX.IsMatch(first) || !PokerHelper.CARD_REGEX.IsMatch(second))
                {
                    error = "Invalid card.  Use format like AhKh";
                    return false;
                }

                if (first == second)
                {
                    error = "Cards must be different";
                    return false;
                }

                // The two cards are ordered by PokerHelper.SortCards and joined with a single
                // space.
                canonical = string.Join(" ", PokerHelper.SortCards(parsedCards));
                return true;
            }
            catch
            {
                error = "Invalid card.  Use format like AhKh";
                return false;
            }
        }
    }
}
