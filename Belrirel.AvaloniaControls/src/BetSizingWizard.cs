/*
 * Declares the bindable surface of a bet-sizing control through Avalonia's property system. Styled
 * properties carry values a host supplies, such as player names, the save command, the
 * configuration object and the all-in switches. Direct properties expose collections, editing
 * flags, labels and titles that the control itself owns. Styled values come in through bindings or
 * styles and fall back to the defaults given here, while direct values are read through the
 * instance getter passed to each registration. Turn and river sizes are kept apart for each
 * player, and only the OOP side has a donk collection per street.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Belrirel.Ui.Shared.UserConfiguration.Configs;

namespace Belrirel.AvaloniaControls;

public partial class BetSizingWizard : UserControl
{
    /// <summary>
    /// Defaults to "IP" when nothing is set; the OOP name below defaults the same way to "OOP".
    /// </summary>
    public static readonly StyledProperty<string> IpNameProperty = AvaloniaProperty.Register<BetSizingWizard, string>(nameof(IpName), "IP");

    public static readonly StyledProperty<string> OopNameProperty = AvaloniaProperty.Register<BetSizingWizard, string>(nameof(OopName), "OOP");

    /// <summary>
    /// Defaults to true, so a host that never sets it gets the true case.
    /// </summary>
    public static readonly StyledProperty<bool> IsShowingTurnProperty = AvaloniaProperty.Register<BetSizingWizard, bool>(nameof(IsShowingTurn), true);

    /// <summary>
    /// Registered without a default, so it stays null until a host supplies a command.
    /// </summary>
    public static readonly StyledProperty<ICommand?> SaveCommandProperty = 
        AvaloniaProperty.Register<BetSizingWizard, ICommand?>(nameof(SaveCommand));

    /// <summary>
    /// Typed as object so a host can pass any content, not only text; the default is the string
    /// given here.
    /// </summary>
    public static readonly StyledProperty<object?> SaveButtonContentProperty = 
        AvaloniaProperty.Register<BetSizingWizard, object?>(nameof(SaveButtonContent), "CONTINUE WITH THESE SIZES");

    /// <summary>
    /// Defaults to true; as a styled property it can be set by a binding or a style without
    /// touching the control's code.
    /// </summary>
    public static readonly StyledProperty<bool> IsSaveEnabledProperty = 
        AvaloniaProperty.Register<BetSizingWizard, bool>(nameof(IsSaveEnabled), true);

    // Configuration
    public static readonly StyledProperty<OnDemandSolveConfig?> ConfigurationProperty = 
        AvaloniaProperty.Register<BetSizingWizard, OnDemandSolveConfig?>(nameof(Configuration));

    // Collections
    public static readonly DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>> IpTurnBetsProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, ObservableCollection<BetSizingSlotModel>>(nameof(IpTurnBets), o => o.IpTurnBets);
    /// <summary>
    /// Like every collection property in this block, it is registered with a getter only. Avalonia
    /// treats such direct properties as read-only, so bindings can read the collection and follow
    /// item changes through ObservableCollection, but cannot assign a new one. Bindings see a
    /// replaced collection instance only if the control raises the property change itself.
    /// </summary>
    public static readonly DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>> IpTurnRaisesProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, ObservableCollection<BetSizingSlotModel>>(nameof(IpTurnRaises), o => o.IpTurnRaises);
    
    /// <summary>
    /// River sizes are held apart from turn sizes for each player, giving separate bet and raise
    /// lists for each player-and-street pair.
    /// </summary>
    public static readonly DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>> IpRiverBetsProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, ObservableCollection<BetSizingSlotModel>>(nameof(IpRiverBets), o => o.IpRiverBets);
    public static readonly DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>> IpRiverRaisesProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, ObservableCollection<BetSizingSlotModel>>(nameof(IpRiverRaises), o => o.IpRiverRaises);

    public static readonly DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>> OopTurnBetsProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, ObservableCollection<BetSizingSlotModel>>(nameof(OopTurnBets), o => o.OopTurnBets);
    public static readonly DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>> OopTurnRaisesProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, ObservableCollection<BetSizingSlotModel>>(nameof(OopTurnRaises), o => o.OopTurnRaises);
    /// <summary>
    /// Donk collections are registered only for the OOP player, on turn and river; the IP side has
    /// no donk property in this class.
    /// </summary>
    public static readonly DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>> OopTurnDonksProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, ObservableCollection<BetSizingSlotModel>>(nameof(OopTurnDonks), o => o.OopTurnDonks);
    
    public static readonly DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>> OopRiverBetsProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, ObservableCollection<BetSizingSlotModel>>(nameof(OopRiverBets), o => o.OopRiverBets);
    public static readonly DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>> OopRiverRaisesProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, ObservableCollection<BetSizingSlotModel>>(nameof(OopRiverRaises), o => o.OopRiverRaises);
    public static readonly DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>> OopRiverDonksProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, ObservableCollection<BetSizingSlotModel>>(nameof(OopRiverDonks), o => o.OopRiverDonks);

    // All-In Flags
    public static readonly StyledProperty<bool> IpTurnAllInProperty = AvaloniaProperty.Register<BetSizingWizard, bool>(nameof(IpTurnAllIn), true, defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);
    /// <summary>
    /// All four all-in flags default to true and bind TwoWay by default, so a plain binding in
    /// markup writes the user's change back to its source without declaring a Mode.
    /// </summary>
    public static readonly StyledProperty<bool> IpRiverAllInProperty = AvaloniaProperty.Register<BetSizingWizard, bool>(nameof(IpRiverAllIn), true, defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);
    public static readonly StyledProperty<bool> OopTurnAllInProperty = AvaloniaProperty.Register<BetSizingWizard, bool>(nameof(OopTurnAllIn), true, defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);
    public static readonly StyledProperty<bool> OopRiverAllInProperty = AvaloniaProperty.Register<BetSizingWizard, bool>(nameof(OopRiverAllIn), true, defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);

    // Editing State
    public static readonly DirectProperty<BetSizingWizard, bool> IsEditingIpTurnProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, bool>(nameof(IsEditingIpTurn), o => o.IsEditingIpTurn);

    /// <summary>
    /// Editing flags are direct and getter-only, so hosts can bind to them to read their state but
    /// cannot set them through a binding.
    /// </summary>
    public static readonly DirectProperty<BetSizingWizard, bool> IsEditingIpRiverProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, bool>(nameof(IsEditingIpRiver), o => o.IsEditingIpRiver);

    public static readonly DirectProperty<BetSizingWizard, bool> IsEditingOopTurnProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, bool>(nameof(IsEditingOopTurn), o => o.IsEditingOopTurn);

    public static readonly DirectProperty<BetSizingWizard, bool> IsEditingOopRiverProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, bool>(nameof(IsEditingOopRiver), o => o.IsEditingOopRiver);

    // Dynamic Labels
    public static readonly DirectProperty<BetSizingWizard, string> CopyToOopLabelProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, string>(nameof(CopyToOopLabel), o => o.CopyToOopLabel);

    /// <summary>
    /// Both copy labels are read-only direct strings whose text comes from the control's getter
    /// rather than from a host.
    /// </summary>
    public static readonly DirectProperty<BetSizingWizard, string> CopyToIpLabelProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, string>(nameof(CopyToIpLabel), o => o.CopyToIpLabel);

    // Titles
    public static readonly DirectProperty<BetSizingWizard, string> IpTurnTitleProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, string>(nameof(IpTurnTitle), o => o.IpTurnTitle);

    /// <summary>
    /// Title properties follow the same getter-only pattern; a binding sees a new title only when
    /// the control raises a change for that property.
    /// </summary>
    public static readonly DirectProperty<BetSizingWizard, string> IpRiverTitleProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, string>(nameof(IpRiverTitle), o => o.IpRiverTitle);

    public static readonly DirectProperty<BetSizingWizard, string> OopTurnTitleProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, string>(nameof(OopTurnTitle), o => o.OopTurnTitle);

    public static readonly DirectProperty<BetSizingWizard, string> OopRiverTitleProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, string>(nameof(OopRiverTitle), o => o.OopRiverTitle);

    public static readonly DirectProperty<BetSizingWizard, string> EditViewTitleProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, string>(nameof(EditViewTitle), o => o.EditViewTitle);

    // Shared Edit View State
    public static readonly DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>> EditViewSlotsProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, ObservableCollection<BetSizingSlotModel>>(nameof(EditViewSlots), o => o.EditViewSlots);

    /// <summary>
    /// Visibility flags for the shared edit view are read-only to bindings, like the slot
    /// collection registered above them.
    /// </summary>
    public static readonly DirectProperty<BetSizingWizard, bool> EditViewIsGeoVisibleProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, bool>(nameof(EditViewIsGeoVisible), o => o.EditViewIsGeoVisible);

    public static readonly DirectProperty<BetSizingWizard, bool> EditViewIsMultiplierVisibleProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, bool>(nameof(EditViewIsMultiplierVisible), o => o.EditViewIsMultiplierVisible);

    /// <summary>
    /// Defaults to 0 and binds TwoWay by default, so a selector bound to it updates its source
    /// without an explicit mode. No coercion or validation is registered here, so an out-of-range
    /// index is stored as given.
    /// </summary>
    public static readonly StyledProperty<int> SelectedPlayerIndexProperty = AvaloniaProperty.Register<BetSizingWizard, int>(nameof(SelectedPlayerIndex), 0, defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);

    /// <summary>
    /// Getter-only, so hosts can read whether each tab is showing but cannot set it through a
    /// binding.
    /// </summary>
    public static readonly DirectProperty<BetSizingWizard, bool> IsShowingIpTabProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, bool>(nameof(IsShowingIpTab), o => o.IsShowingIpTab);

    public static readonly DirectProperty<BetSizingWizard, bool> IsShowingOopTabProperty = AvaloniaProperty.RegisterDirect<BetSizingWizard, bool>(nameof(IsShowingOopTab), o => o.IsShowingOopTab);
}
