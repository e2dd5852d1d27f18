using System.Collections;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Bet-sizing card: a STREET header (e.g. "TURN") with three
/// stacked <see cref="BetSizingSection"/> cards — BET, RAISE, and an
/// optional DONK card — followed by an "ADD ALL-IN" switch.
/// </summary>
public partial class BetSizingCard : UserControl
{
    /// <summary>
    /// STREET header text (e.g. "FLOP" / "TURN" / "RIVER").
    /// </summary>
    public static readonly StyledProperty<string> StreetNameProperty =
        AvaloniaProperty.Register<BetSizingCard, string>(nameof(StreetName), string.Empty);

    /// <summary>
    /// Bet slot values.
    /// </summary>
    public static readonly StyledProperty<IEnumerable?> BetSlotsProperty =
        AvaloniaProperty.Register<BetSizingCard, IEnumerable?>(nameof(BetSlots));

    /// <summary>
    /// Raise slot values.
    /// </summary>
    public static readonly StyledProperty<IEnumerable?> RaiseSlotsProperty =
        AvaloniaProperty.Register<BetSizingCard, IEnumerable?>(nameof(RaiseSlots));

    /// <summary>
    /// Donk slot values.
    /// </summary>
    public static readonly StyledProperty<IEnumerable?> DonkSlotsProperty =
        AvaloniaProperty.Register<BetSizingCard, IEnumerable?>(nameof(DonkSlots));

    /// <summary>Per-street all-in toggle.</summary>
    public static readonly StyledProperty<bool> IsAllInEnabledProperty =
        AvaloniaProperty.Register<BetSizingCard, bool>(nameof(IsAllInEnabled), defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// When <c>false</c>, the DONK section is collapsed.
    /// </summary>
    public static readonly StyledProperty<bool> IsDonksVisibleProperty =
        AvaloniaProperty.Register<BetSizingCard, bool>(nameof(IsDonksVisible), defaultValue: true);

    /// <summary>
    /// Command fired when the user edits a slot on the BET card.
    /// </summary>
    public static readonly StyledProperty<ICommand?> BetEditCommandProperty =
        AvaloniaProperty.Register<BetSizingCard, ICommand?>(nameof(BetEditCommand));

    /// <summary>Mirror of <see cref="BetEditCommandProperty"/> for raise slots.</summary>
    public static readonly StyledProperty<ICommand?> RaiseEditCommandProperty =
        AvaloniaProperty.Register<BetSizingCard, ICommand?>(nameof(RaiseEditCommand));

    /// <summary>Mirror of <see cref="BetEditCommandProperty"/> for donk slots.</summary>
    public static readonly StyledProperty<ICommand?> DonkEditCommandProperty =
        AvaloniaProperty.Register<BetSizingCard, ICommand?>(nameof(DonkEditCommand));

    /// <summary>Toggle a bet slot's visibility.</summary>
    public static readonly StyledProperty<ICommand?> BetToggleCommandProperty =
        AvaloniaProperty.Register<BetSizingCard, ICommand?>(nameof(BetToggleCommand));

    /// <summary>Toggle a raise slot's visibility.</summary>
    public static readonly StyledProperty<ICommand?> RaiseToggleCommandProperty =
        AvaloniaProperty.Register<BetSizingCard, ICommand?>(nameof(RaiseToggleCommand));

    /// <summary>Toggle a donk slot's visibility.</summary>
    public static readonly StyledProperty<ICommand?> DonkToggleCommandProperty =
        AvaloniaProperty.Register<BetSizingCard, ICommand?>(nameof(DonkToggleCommand));

    /// <summary>
    /// Code-behind for the card. All state lives in styled properties so hosts can bind to them,
    /// and the XAML binds back to these same properties.
    /// </summary>
    public BetSizingCard()
    {
        // Loads the XAML tree, whose root Border sets its DataContext to this control by name.
        // This keeps the inner bindings pointed at these properties instead of the host's view
        // model, which would otherwise be inherited.
        InitializeComponent();
    }

    /// <summary>
    /// Defaults to an empty string, which leaves the header blank.
    /// </summary>
    public string StreetName
    {
        get => GetValue(StreetNameProperty);
        // Bindings and styles write through SetValue on the property, not through this setter, so
        // keep these accessors as plain GetValue/SetValue. Extra logic placed here would be
        // skipped.
        set => SetValue(StreetNameProperty, value);
    }

    public IEnumerable? BetSlots
    {
        get => GetValue(BetSlotsProperty);
        set => SetValue(BetSlotsProperty, value);
    }

    public IEnumerable? RaiseSlots
    {
        get => GetValue(RaiseSlotsProperty);
        set => SetValue(RaiseSlotsProperty, value);
    }

    public IEnumerable? DonkSlots
    {
        get => GetValue(DonkSlotsProperty);
        set => SetValue(DonkSlotsProperty, value);
    }

    /// <summary>
    /// Registered with TwoWay as its default mode, so a host binding without an explicit mode still
    /// receives changes made with the switch.
    /// </summary>
    public bool IsAllInEnabled
    {
        get => GetValue(IsAllInEnabledProperty);
        set => SetValue(IsAllInEnabledProperty, value);
    }

    /// <summary>
    /// Defaults to true, so the DONK section shows unless a host sets it false. Collapsing hides
    /// the section but leaves DonkSlots and the donk commands bound.
    /// </summary>
    public bool IsDonksVisible
    {
        get => GetValue(IsDonksVisibleProperty);
        set => SetValue(IsDonksVisibleProperty, value);
    }

    public ICommand? BetEditCommand
    {
        get => GetValue(BetEditCommandProperty);
        set => SetValue(BetEditCommandProperty, value);
    }

    public ICommand? RaiseEditCommand
    {
        get => GetValue(RaiseEditCommandProperty);
        set => SetValue(RaiseEditCommandProperty, value);
    }

    public ICommand? DonkEditCommand
    {
        get => GetValue(DonkEditCommandProperty);
        set => SetValue(DonkEditCommandProperty, value);
    }

    public ICommand? BetToggleCommand
    {
        get => GetValue(BetToggleCommandProperty);
        set => SetValue(BetToggleCommandProperty, value);
    }

    public ICommand? RaiseToggleCommand
    {
        get => GetValue(RaiseToggleCommandProperty);
        set => SetValue(RaiseToggleCommandProperty, value);
    }

    public ICommand? DonkToggleCommand
    {
        get => GetValue(DonkToggleCommandProperty);
        set => SetValue(DonkToggleCommandProperty, value);
    }
}
