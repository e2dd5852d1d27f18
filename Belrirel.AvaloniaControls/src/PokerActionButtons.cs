/*
 * Turns a list of poker strategy options into a fold button, a check/call button and a bet/raise
 * button with a row of bet sizes, and reports clicks through commands. Setting ActionOptions
 * starts the flow: a class handler splits the list into the fold option, the check/call option and
 * the bet/raise subset, then selects the first bet/raise option. That selection fires a second
 * handler, which sets the bet button's label, size text and color. Button colors come from the
 * user color settings. The control re-reads them whenever a color setting changes while it is
 * attached to the visual tree.
 */
#pragma warning disable

using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.AvaloniaControls.SoundPlayer;
using Belrirel.AvaloniaControls.Utilities;
using Belrirel.Ui.Shared.UserConfiguration;
using Poker.Enums;

namespace Belrirel.AvaloniaControls
{
    public partial class PokerActionButtons : UserControl
    {
        /// <summary>
        /// Resolved from the presentation scope each time the control is attached to the visual
        /// tree.
        /// </summary>
        private ISoundPlayer _soundPlayer;
        private CancellationTokenSource _cts;
        
        public PokerActionButtons()
        {
            InitializeComponent();
            
            // Sample fold, call and bet options let the designer preview show all three buttons
            // without a host supplying ActionOptions.
            if (Design.IsDesignMode)
            {
                ActionOptions = new List<PlayerStrategyOption>
                {
                    new(0, 1, 0, ActionType.Fold, string.Empty, string.Empty),
                    new(0, 1, 0, ActionType.Call, string.Empty, string.Empty),
                    new(2.25f, 1.0f, 0.2f, ActionType.Bet, string.Empty, string.Empty)
                };
            }

            // Color.Parse throws if the configured string is not a valid color, so a bad setting
            // fails construction.
            SetCurrentValue(FoldButtonColorProperty, Color.Parse(UserConfig.Settings.Colors.MatrixColorFold));
            SetCurrentValue(CheckCallButtonColorProperty, Color.Parse(UserConfig.Settings.Colors.MatrixColorCheckCall));
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            // Subscribing on attach and unsubscribing on detach keeps the shared settings object
            // from referencing a control that is no longer shown.
            UserConfig.Settings.Colors.PropertyChanged += HandleSettingsColorChanged;
            _soundPlayer = PresentationScope.FindRequiredService<ISoundPlayer>(this);
        }

        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
        {
            UserConfig.Settings.Colors.PropertyChanged -= HandleSettingsColorChanged;
        }

        /// <summary>
        /// Any color property change refreshes every button color, not only the one named in e.
        /// </summary>
        private void HandleSettingsColorChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            FoldButtonColor = Color.Parse(UserConfig.Settings.Colors.MatrixColorFold);
            CheckCallButtonColor = Color.Parse(UserConfig.Settings.Colors.MatrixColorCheckCall);
            if (SelectedBetOption?.Color != null)
            {
                // A null Color leaves the bet button's current color unchanged.
                BetRaiseButtonColor = Color.Parse(SelectedBetOption.Color);
            }
            if (BetSizeOptions != null)
            {
                // Recolors the bet-size entries in place. Assigning a new list instance afterwards
                // makes the property value differ by reference, so the change is raised and bound
                // item views pick up the new colors.
                PokerActionStyler.AssignColorsToActions(BetSizeOptions);
                BetSizeOptions = BetSizeOptions.ToList();
            }
        }
        
        public IList<PlayerStrategyOption> ActionOptions
        {
            get => GetValue(ActionOptionsProperty);
            set => SetValue(ActionOptionsProperty, value);
        }

        public PlayerStrategyOption FoldOption
        {
            get => GetValue(FoldOptionProperty);
            set => SetValue(FoldOptionProperty, value);
        }

        public PlayerStrategyOption CheckCallOption
        {
            get => GetValue(CheckCallOptionProperty);
            set => SetValue(CheckCallOptionProperty, value);
        }

        public PlayerStrategyOption SelectedBetOption
        {
            get => GetValue(SelectedBetOptionProperty);
            set => SetValue(SelectedBetOptionProperty, value);
        }

        /// <summary>
        /// Bet and Raise options only, taken from ActionOptions by OnActionOptionsChanged.
        /// </summary>
        private IList<PlayerStrategyOption> BetSizeOptions
        {
            get => GetValue(BetSizeOptionsProperty);
            set => SetValue(BetSizeOptionsProperty, value);
        }

        public int RandomNumber
        {
            get => GetValue(RandomNumberProperty);
            set => SetValue(RandomNumberProperty, value);
        }

        /// <summary>
        /// True when ActionOptions contains at least one Fold entry.
        /// </summary>
        private bool IsShowingFoldButton
        {
            get => GetValue(IsShowingFoldButtonProperty);
            set => SetValue(IsShowingFoldButtonProperty, value);
        }

        private string CheckCallButtonText
        {
            get => GetValue(CheckCallButtonTextProperty);
            set => SetValue(CheckCallButtonTextProperty, value);
        }

        private string BetRaiseButtonText
        {
            get => GetValue(BetRaiseButtonTextProperty);
            set => SetValue(BetRaiseButtonTextProperty, value);
        }

        /// <summary>
        /// Holds AmountInBb formatted with the current culture. An all-in selection does not update
        /// it, so it keeps the previous size.
        /// </summary>
        private string BetRaiseButtonSize
        {
            get => GetValue(BetRaiseButtonSizeProperty);
            set => SetValue(BetRaiseButtonSizeProperty, value);
        }

        public ICommand? UpdateSelectedBetOptionCommand
        {
            get => GetValue(UpdateSelectedBetOptionCommandProperty);
            set => SetValue(UpdateSelectedBetOptionCommandProperty, value);
        }

        /// <summary>
        /// A direct property backed by _actionClickedCommand. SetAndRaise notifies listeners only
        /// when the new command differs from the stored one.
        /// </summary>
        public ICommand? ActionClickedCommand
        {
            get => _actionClickedCommand;
            set => SetAndRaise(ActionClickedCommandProperty, ref _actionClickedCommand, value);
        }
        
        public Color FoldButtonColor { get => GetValue(FoldButtonColorProperty); set => SetValue(FoldButtonColorProperty, value); }
        public Color CheckCallButtonColor { get => GetValue(CheckCallButtonColorProperty); set => SetValue(CheckCallButtonColorProperty, value); }
        public Color BetRaiseButtonColor { get => GetValue(BetRaiseButtonColorProperty); set => SetValue(BetRaiseButtonColorProperty, value); }

        public static readonly StyledProperty<IList<PlayerStrategyOption>> ActionOptionsProperty =
            AvaloniaProperty.Register<PokerActionButtons, IList<PlayerStrategyOption>>(nameof(ActionOptions));

        public static readonly StyledProperty<PlayerStrategyOption> FoldOptionProperty =
            AvaloniaProperty.Register<PokerActionButtons, PlayerStrategyOption>(nameof(FoldOption));

        public static readonly StyledProperty<PlayerStrategyOption> CheckCallOptionProperty =
            AvaloniaProperty.Register<PokerActionButtons, PlayerStrategyOption>(nameof(CheckCallOption));

        public static readonly StyledProperty<PlayerStrategyOption> SelectedBetOptionProperty =
            AvaloniaProperty.Register<PokerActionButtons, PlayerStrategyOption>(nameof(SelectedBetOption));

        public static readonly StyledProperty<IList<PlayerStrategyOption>> BetSizeOptionsProperty =
            AvaloniaProperty.Register<PokerActionButtons, IList<PlayerStrategyOption>>(nameof(BetSizeOptions));

        public static readonly StyledProperty<int> RandomNumberProperty =
            AvaloniaProperty.Register<PokerActionButtons, int>(nameof(RandomNumber));

        public static readonly StyledProperty<bool> IsShowingFoldButtonProperty =
            AvaloniaProperty.Register<PokerActionButtons, bool>(nameof( IsShowingFoldButton));

        public static readonly StyledProperty<string> CheckCallButtonTextProperty =
            AvaloniaProperty.Register<PokerActionButtons, string>(nameof( CheckCallButtonText),string.Empty);

        public static readonly StyledProperty<string> BetRaiseButtonTextProperty =
            AvaloniaProperty.Register<PokerActionButtons, string>(nameof( BetRaiseButtonText), string.Empty);

        public static readonly StyledProperty<string> BetRaiseButtonSizeProperty =
            AvaloniaProperty.Register<PokerActionButtons, string>(nameof( BetRaiseButtonSize), string.Empty);

        public static readonly StyledProperty<ICommand> UpdateSelectedBetOptionCommandProperty =
            AvaloniaProperty.Register<PokerActionButtons, ICommand?>(nameof(UpdateSelectedBetOptionCommand));

        private ICommand _actionClickedCommand;
        public static readonly DirectProperty<PokerActionButtons, ICommand> ActionClickedCommandProperty =
            AvaloniaProperty.RegisterDirect<PokerActionButtons, ICommand>(nameof( ActionClickedCommand),
                o => o.ActionClickedCommand,
                (o, v) => o.ActionClickedCommand = v);

        public static readonly StyledProperty<Color> FoldButtonColorProperty = AvaloniaProperty.Register<PokerActionButtons, Color>(nameof(FoldButtonColor));
        public static readonly StyledProperty<Color> CheckCallButtonColorProperty = AvaloniaProperty.Register<PokerActionButtons, Color>(nameof(CheckCallButtonColor));
        public static readonly StyledProperty<Color> BetRaiseButtonColorProperty = AvaloniaProperty.Register<PokerActionButtons, Color>(nameof(BetRaiseButtonColor));

        /// <summary>
        /// Class handlers are registered once for the type and run for every instance whose
        /// property changes.
        /// </summary>
        static PokerActionButtons()
        {
            ActionOptionsProperty.Changed.AddClassHandler<PokerActionButtons>(OnActionOptionsChanged);
            SelectedBetOptionProperty.Changed.AddClassHandler<PokerActionButtons>(OnSelectedBetOptionChanged);
        }
        
        /// <summary>
        /// Runs for every SelectedBetOption change, whether it comes from OnActionOptionsChanged,
        /// from the host, or from a binding.
        /// </summary>
        private static void OnSelectedBetOptionChanged(PokerActionButtons buttons, AvaloniaPropertyChangedEventArgs e)
        {
            // A null selection returns early, so the previous label, size and color stay on the
            // button.
            if (e.NewValue is not PlayerStrategyOption option) return;
            buttons.SelectedBetOption = option;

            // All-in overrides the action label and takes its color from settings instead of the
            // option's own color.
            if (option.IsAllin)
            {
                buttons.BetRaiseButtonText = "ALL-IN";
                buttons.BetRaiseButtonColor = Color.Parse(UserConfig.Settings.Colors.MatrixColorAllin);
                return;
            }
                
            // Any action type other than Bet or Raise gives an empty label rather than an error.
            buttons.BetRaiseButtonText = option.ActionType switch
            {
                ActionType.Bet => "Bet",
                ActionType.Raise => "Raise",
                _ => string.Empty
            };
            // For example, an AmountInBb of 2.25 becomes "2.25", or "2,25" under a culture that
            // uses a decimal comma.
            buttons.BetRaiseButtonSize = $"{option.AmountInBb}";
            buttons.BetRaiseButtonColor = Color.Parse(option.Color);
        }

        /// <summary>
        /// For the design-time list this gives BetSizeOptions with one Bet of 2.25, the fold button
        /// shown, the label "Call", and that Bet selected with its label and size set.
        /// </summary>
        private static void OnActionOptionsChanged(PokerActionButtons buttons, AvaloniaPropertyChangedEventArgs e)
        {
            // Copying to a List makes one snapshot that every query below reads, even if the
            // caller changes its list later.
            if (e.NewValue is not IList<PlayerStrategyOption> options) return;
            var list = options.ToList();

            buttons.BetSizeOptions = list.Where(o => o.ActionType is ActionType.Bet or ActionType.Raise).ToList();
            buttons.IsShowingFoldButton = list.Any(o => o.ActionType == ActionType.Fold);
            buttons.FoldOption = list.FirstOrDefault(o => o.ActionType == ActionType.Fold);
            // Cleared first, so a list with no Check or Call entry leaves the button without text.
            buttons.CheckCallButtonText = string.Empty;
            // Only the first Check or Call entry is used. Later ones are ignored.
            var checkCallOption = list.FirstOrDefault(o => o.ActionType is ActionType.Check or ActionType.Call);
            buttons.CheckCallOption = checkCallOption;
            
            if (checkCallOption != null)
            {
                buttons.CheckCallButtonText = checkCallOption.ActionType == ActionType.Call ? "Call" : "Check";
            }
            // Cleared so that a list with no bet or raise leaves the bet button without a label.
            buttons.BetRaiseButtonText = string.Empty;
            
            // Runs before the first bet option's Color is parsed below, so that option already has
            // a color assigned.
            PokerActionStyler.AssignColorsToActions(buttons.BetSizeOptions);
            var option = list.FirstOrDefault(o => o.ActionType is ActionType.Bet or ActionType.Raise);
            // This assignment also triggers OnSelectedBetOptionChanged. The lines below then set
            // the same label, size and color directly.
            buttons.SelectedBetOption = option;
            
            if (option != null)
            {
                if (option.IsAllin)
                {
                    buttons.BetRaiseButtonText = "ALL-IN";
                    buttons.BetRaiseButtonColor = Color.Parse(UserConfig.Settings.Colors.MatrixColorAllin);
                    return;
                }
                
                // The filter above admits only Bet and Raise, so the throwing arm is reached only
                // if that filter changes.
                buttons.BetRaiseButtonText = option.ActionType switch
                {
                    ActionType.Bet => "Bet",
                    ActionType.Raise => "Raise",
                    _ => throw new ArgumentOutOfRangeException()
                };
                buttons.BetRaiseButtonSize = $"{option.AmountInBb}";
                buttons.BetRaiseButtonColor = Color.Parse(option.Color);
            }
        }

        /// <summary>
        /// The toolkit generates an async command from this method. Each bet-size entry invokes it
        /// with its own option.
        /// </summary>
        [RelayCommand]
        private async Task BetSizeClick(PlayerStrategyOption action)
        {
            // The host updates its selection first, so a submission that follows sees the chosen
            // size.
            UpdateSelectedBetOptionCommand?.Execute(action);
            // When this setting is off, clicking a size only changes the selection and does not
            // submit an action.
            if (UserConfig.Settings.ClickingBetSizeSubmitsBet)
            {
                ActionClickedCommand?.Execute(action);
                // Awaiting the async command's task keeps this command running until the
                // submission finishes. The generated command is not executable while it runs,
                // which blocks repeat clicks in the meantime.
                if (ActionClickedCommand is IAsyncRelayCommand asyncCmd)
                {
                    if (asyncCmd.ExecutionTask != null)
                        await asyncCmd.ExecutionTask;
                }
            }
        }
    }
}
