/*
 * Edits the bet-size presets for two players on the turn and river, and keeps them in step with an
 * OnDemandSolveConfig. Assigning Configuration triggers LoadFromConfig, which parses each preset
 * string into a fresh ObservableCollection of slot models, sorts it, and swaps it in through its
 * direct property; the four all-in flags are copied into styled properties. The constructor builds
 * commands that pass a card id and size category to ToggleSlot or OnEditClicked. SaveToConfig
 * writes every collection back as a preset string and an active-size string, along with the all-in
 * flags. OnPropertyChanged routes name changes to UpdateCardTitles and player-index changes to
 * UpdateTabVisibility.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Ui.Shared.UserConfiguration.Configs;
using Belrirel.Ui.Shared.UserConfiguration.Options;

namespace Belrirel.AvaloniaControls
{
    public partial class BetSizingWizard : UserControl
    {
        /// <summary>
        /// Compile-time limit of three, tied by its name to enabled slots per collection.
        /// </summary>
        private const int MaxEnabledSlotsPerCollection = 3;

        private CardId _editingCardId;
        private SizeCategory _editingCategory;
        private string[]? _editSnapshot;
        /// <summary>
        /// The configuration object last loaded by LoadFromConfig, compared by reference. For
        /// example, set config A, then null, then A again: the null assignment returns early
        /// without clearing this field, so the second A is recognised and not reparsed. The slot
        /// collections then keep any edits made since the first load.
        /// </summary>
        private OnDemandSolveConfig? _loadedConfiguration;

        /// <summary>
        /// The player name feeds the card titles and copy-button labels; OnPropertyChanged calls
        /// UpdateCardTitles whenever this or OopNameProperty changes.
        /// </summary>
        public static readonly StyledProperty<string> IpNameProperty =
            AvaloniaProperty.Register<BetSizingWizard, string>(nameof(IpName));

        public static readonly StyledProperty<string> OopNameProperty =
            AvaloniaProperty.Register<BetSizingWizard, string>(nameof(OopName));

        public static readonly StyledProperty<bool> IsShowingTurnProperty =
            AvaloniaProperty.Register<BetSizingWizard, bool>(nameof(IsShowingTurn));

        public static readonly StyledProperty<System.Windows.Input.ICommand?> SaveCommandProperty =
            AvaloniaProperty.Register<BetSizingWizard, System.Windows.Input.ICommand?>(nameof(SaveCommand));

        public static readonly StyledProperty<object?> SaveButtonContentProperty =
            AvaloniaProperty.Register<BetSizingWizard, object?>(nameof(SaveButtonContent));

        public static readonly StyledProperty<bool> IsSaveEnabledProperty =
            AvaloniaProperty.Register<BetSizingWizard, bool>(nameof(IsSaveEnabled));

        /// <summary>
        /// A change to this property is the only path into LoadFromConfig. Changing fields inside
        /// the same object does not raise it, so those changes are not reloaded.
        /// </summary>
        public static readonly StyledProperty<OnDemandSolveConfig?> ConfigurationProperty =
            AvaloniaProperty.Register<BetSizingWizard, OnDemandSolveConfig?>(nameof(Configuration));

        /// <summary>
        /// These wrappers only forward to GetValue and SetValue. Bindings write the styled value
        /// directly and skip them, so any reaction to a change belongs in OnPropertyChanged and not
        /// in these setters.
        /// </summary>
        public string IpName
        {
            get => GetValue(IpNameProperty);
            set => SetValue(IpNameProperty, value);
        }

        public string OopName
        {
            get => GetValue(OopNameProperty);
            set => SetValue(OopNameProperty, value);
        }

        public bool IsShowingTurn
        {
            get => GetValue(IsShowingTurnProperty);
            set => SetValue(IsShowingTurnProperty, value);
        }

        public System.Windows.Input.ICommand? SaveCommand
        {
            get => GetValue(SaveCommandProperty);
            set => SetValue(SaveCommandProperty, value);
        }

        public object? SaveButtonContent
        {
            get => GetValue(SaveButtonContentProperty);
            set => SetValue(SaveButtonContentProperty, value);
        }

        public bool IsSaveEnabled
        {
            get => GetValue(IsSaveEnabledProperty);
            set => SetValue(IsSaveEnabledProperty, value);
        }

        public OnDemandSolveConfig? Configuration
        {
            get => GetValue(ConfigurationProperty);
            set => SetValue(ConfigurationProperty, value);
        }

        /// <summary>
        /// This slot collection and the nine that follow are direct properties backed by plain
        /// fields. LoadSlotCollection replaces each collection as a whole by passing the field by
        /// ref to SetAndRaise. Bindings are therefore told through the property that a new
        /// collection object exists, rather than through collection-change events alone.
        /// </summary>
        public static readonly DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>> IpTurnBetsProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, ObservableCollection<BetSizingSlotModel>>(
                nameof(IpTurnBets), o => o.IpTurnBets, (o, v) => o.IpTurnBets = v);
        /// <summary>
        /// Starts as an empty collection, so bindings never see null before a configuration is
        /// loaded.
        /// </summary>
        private ObservableCollection<BetSizingSlotModel> _ipTurnBets = new();
        public ObservableCollection<BetSizingSlotModel> IpTurnBets
        {
            get => _ipTurnBets;
            private set => SetAndRaise(IpTurnBetsProperty, ref _ipTurnBets, value);
        }

        public static readonly DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>> IpTurnRaisesProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, ObservableCollection<BetSizingSlotModel>>(
                nameof(IpTurnRaises), o => o.IpTurnRaises, (o, v) => o.IpTurnRaises = v);
        private ObservableCollection<BetSizingSlotModel> _ipTurnRaises = new();
        public ObservableCollection<BetSizingSlotModel> IpTurnRaises
        {
            get => _ipTurnRaises;
            private set => SetAndRaise(IpTurnRaisesProperty, ref _ipTurnRaises, value);
        }

        public static readonly DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>> IpRiverBetsProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, ObservableCollection<BetSizingSlotModel>>(
                nameof(IpRiverBets), o => o.IpRiverBets, (o, v) => o.IpRiverBets = v);
        private ObservableCollection<BetSizingSlotModel> _ipRiverBets = new();
        public ObservableCollection<BetSizingSlotModel> IpRiverBets
        {
            get => _ipRiverBets;
            private set => SetAndRaise(IpRiverBetsProperty, ref _ipRiverBets, value);
        }

        public static readonly DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>> IpRiverRaisesProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, ObservableCollection<BetSizingSlotModel>>(
                nameof(IpRiverRaises), o => o.IpRiverRaises, (o, v) => o.IpRiverRaises = v);
        private ObservableCollection<BetSizingSlotModel> _ipRiverRaises = new();
        public ObservableCollection<BetSizingSlotModel> IpRiverRaises
        {
            get => _ipRiverRaises;
            private set => SetAndRaise(IpRiverRaisesProperty, ref _ipRiverRaises, value);
        }

        public static readonly DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>> OopTurnBetsProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, ObservableCollection<BetSizingSlotModel>>(
                nameof(OopTurnBets), o => o.OopTurnBets, (o, v) => o.OopTurnBets = v);
        private ObservableCollection<BetSizingSlotModel> _oopTurnBets = new();
        public ObservableCollection<BetSizingSlotModel> OopTurnBets
        {
            get => _oopTurnBets;
            private set => SetAndRaise(OopTurnBetsProperty, ref _oopTurnBets, value);
        }

        public static readonly DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>> OopTurnRaisesProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, ObservableCollection<BetSizingSlotModel>>(
                nameof(OopTurnRaises), o => o.OopTurnRaises, (o, v) => o.OopTurnRaises = v);
        private ObservableCollection<BetSizingSlotModel> _oopTurnRaises = new();
        public ObservableCollection<BetSizingSlotModel> OopTurnRaises
        {
            get => _oopTurnRaises;
            private set => SetAndRaise(OopTurnRaisesProperty, ref _oopTurnRaises, value);
        }

        /// <summary>
        /// Donk collections exist only for the OOP side, on both turn and river; the IP side has
        /// only bets and raises.
        /// </summary>
        public static readonly DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>> OopTurnDonksProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, ObservableCollection<BetSizingSlotModel>>(
                nameof(OopTurnDonks), o => o.OopTurnDonks, (o, v) => o.OopTurnDonks = v);
        private ObservableCollection<BetSizingSlotModel> _oopTurnDonks = new();
        public ObservableCollection<BetSizingSlotModel> OopTurnDonks
        {
            get => _oopTurnDonks;
            private set => SetAndRaise(OopTurnDonksProperty, ref _oopTurnDonks, value);
        }

        public static readonly DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>> OopRiverBetsProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, ObservableCollection<BetSizingSlotModel>>(
                nameof(OopRiverBets), o => o.OopRiverBets, (o, v) => o.OopRiverBets = v);
        private ObservableCollection<BetSizingSlotModel> _oopRiverBets = new();
        public ObservableCollection<BetSizingSlotModel> OopRiverBets
        {
            get => _oopRiverBets;
            private set => SetAndRaise(OopRiverBetsProperty, ref _oopRiverBets, value);
        }

        public static readonly DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>> OopRiverRaisesProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, ObservableCollection<BetSizingSlotModel>>(
                nameof(OopRiverRaises), o => o.OopRiverRaises, (o, v) => o.OopRiverRaises = v);
        private ObservableCollection<BetSizingSlotModel> _oopRiverRaises = new();
        public ObservableCollection<BetSizingSlotModel> OopRiverRaises
        {
            get => _oopRiverRaises;
            private set => SetAndRaise(OopRiverRaisesProperty, ref _oopRiverRaises, value);
        }

        public static readonly DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>> OopRiverDonksProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, ObservableCollection<BetSizingSlotModel>>(
                nameof(OopRiverDonks), o => o.OopRiverDonks, (o, v) => o.OopRiverDonks = v);
        private ObservableCollection<BetSizingSlotModel> _oopRiverDonks = new();
        public ObservableCollection<BetSizingSlotModel> OopRiverDonks
        {
            get => _oopRiverDonks;
            private set => SetAndRaise(OopRiverDonksProperty, ref _oopRiverDonks, value);
        }

        /// <summary>
        /// The all-in flags are styled properties with public setters, so the view can bind them
        /// two-way. LoadFromConfig fills them from the config's AddAllin values, and SaveToConfig
        /// writes them back.
        /// </summary>
        public static readonly StyledProperty<bool> IpTurnAllInProperty =
            AvaloniaProperty.Register<BetSizingWizard, bool>(nameof(IpTurnAllIn));
        public bool IpTurnAllIn
        {
            get => GetValue(IpTurnAllInProperty);
            set => SetValue(IpTurnAllInProperty, value);
        }

        public static readonly StyledProperty<bool> IpRiverAllInProperty =
            AvaloniaProperty.Register<BetSizingWizard, bool>(nameof(IpRiverAllIn));
        public bool IpRiverAllIn
        {
            get => GetValue(IpRiverAllInProperty);
            set => SetValue(IpRiverAllInProperty, value);
        }

        public static readonly StyledProperty<bool> OopTurnAllInProperty =
            AvaloniaProperty.Register<BetSizingWizard, bool>(nameof(OopTurnAllIn));
        public bool OopTurnAllIn
        {
            get => GetValue(OopTurnAllInProperty);
            set => SetValue(OopTurnAllInProperty, value);
        }

        public static readonly StyledProperty<bool> OopRiverAllInProperty =
            AvaloniaProperty.Register<BetSizingWizard, bool>(nameof(OopRiverAllIn));
        public bool OopRiverAllIn
        {
            get => GetValue(OopRiverAllInProperty);
            set => SetValue(OopRiverAllInProperty, value);
        }

        /// <summary>
        /// The editing flags have private setters, so only this class can change them; the
        /// registered setter lambda can still reach the setter because it is declared inside the
        /// class.
        /// </summary>
        public static readonly DirectProperty<BetSizingWizard, bool> IsEditingIpTurnProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, bool>(nameof(IsEditingIpTurn), o => o.IsEditingIpTurn, (o, v) => o.IsEditingIpTurn = v);
        private bool _isEditingIpTurn;
        public bool IsEditingIpTurn
        {
            get => _isEditingIpTurn;
            private set => SetAndRaise(IsEditingIpTurnProperty, ref _isEditingIpTurn, value);
        }

        public static readonly DirectProperty<BetSizingWizard, bool> IsEditingIpRiverProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, bool>(nameof(IsEditingIpRiver), o => o.IsEditingIpRiver, (o, v) => o.IsEditingIpRiver = v);
        private bool _isEditingIpRiver;
        public bool IsEditingIpRiver
        {
            get => _isEditingIpRiver;
            private set => SetAndRaise(IsEditingIpRiverProperty, ref _isEditingIpRiver, value);
        }

        public static readonly DirectProperty<BetSizingWizard, bool> IsEditingOopTurnProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, bool>(nameof(IsEditingOopTurn), o => o.IsEditingOopTurn, (o, v) => o.IsEditingOopTurn = v);
        private bool _isEditingOopTurn;
        public bool IsEditingOopTurn
        {
            get => _isEditingOopTurn;
            private set => SetAndRaise(IsEditingOopTurnProperty, ref _isEditingOopTurn, value);
        }

        public static readonly DirectProperty<BetSizingWizard, bool> IsEditingOopRiverProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, bool>(nameof(IsEditingOopRiver), o => o.IsEditingOopRiver, (o, v) => o.IsEditingOopRiver = v);
        private bool _isEditingOopRiver;
        public bool IsEditingOopRiver
        {
            get => _isEditingOopRiver;
            private set => SetAndRaise(IsEditingOopRiverProperty, ref _isEditingOopRiver, value);
        }

        /// <summary>
        /// Placeholder label that stays in place until UpdateCardTitles first runs after a name
        /// property changes.
        /// </summary>
        private string _copyToOopLabel = "Copy to OOP";
        public string CopyToOopLabel
        {
            get => _copyToOopLabel;
            private set => SetAndRaise(CopyToOopLabelProperty, ref _copyToOopLabel, value);
        }
        public static readonly DirectProperty<BetSizingWizard, string> CopyToOopLabelProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, string>(nameof(CopyToOopLabel), o => o.CopyToOopLabel, (o, v) => o.CopyToOopLabel = v);

        private string _copyToIpLabel = "Copy to IP";
        public string CopyToIpLabel
        {
            get => _copyToIpLabel;
            private set => SetAndRaise(CopyToIpLabelProperty, ref _copyToIpLabel, value);
        }
        public static readonly DirectProperty<BetSizingWizard, string> CopyToIpLabelProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, string>(nameof(CopyToIpLabel), o => o.CopyToIpLabel, (o, v) => o.CopyToIpLabel = v);

        /// <summary>
        /// The card titles below start from generic player labels and are replaced as a set by
        /// UpdateCardTitles.
        /// </summary>
        private string _ipTurnTitle = "IP - TURN";
        public string IpTurnTitle
        {
            get => _ipTurnTitle;
            private set => SetAndRaise(IpTurnTitleProperty, ref _ipTurnTitle, value);
        }
        public static readonly DirectProperty<BetSizingWizard, string> IpTurnTitleProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, string>(nameof(IpTurnTitle), o => o.IpTurnTitle, (o, v) => o.IpTurnTitle = v);

        private string _ipRiverTitle = "IP - RIVER";
        public string IpRiverTitle
        {
            get => _ipRiverTitle;
            private set => SetAndRaise(IpRiverTitleProperty, ref _ipRiverTitle, value);
        }
        public static readonly DirectProperty<BetSizingWizard, string> IpRiverTitleProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, string>(nameof(IpRiverTitle), o => o.IpRiverTitle, (o, v) => o.IpRiverTitle = v);

        private string _oopTurnTitle = "OOP - TURN";
        public string OopTurnTitle
        {
            get => _oopTurnTitle;
            private set => SetAndRaise(OopTurnTitleProperty, ref _oopTurnTitle, value);
        }
        public static readonly DirectProperty<BetSizingWizard, string> OopTurnTitleProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, string>(nameof(OopTurnTitle), o => o.OopTurnTitle, (o, v) => o.OopTurnTitle = v);

        private string _oopRiverTitle = "OOP - RIVER";
        public string OopRiverTitle
        {
            get => _oopRiverTitle;
            private set => SetAndRaise(OopRiverTitleProperty, ref _oopRiverTitle, value);
        }
        public static readonly DirectProperty<BetSizingWizard, string> OopRiverTitleProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, string>(nameof(OopRiverTitle), o => o.OopRiverTitle, (o, v) => o.OopRiverTitle = v);

        /// <summary>
        /// Rebuilds all six strings from both names on every call, even when only one name changed.
        /// For example, IpName "BTN" and OopName "BB" give "BTN - TURN", "BB - RIVER" and "Copy to
        /// BB". A null name formats as empty, which gives " - TURN".
        /// </summary>
        private void UpdateCardTitles()
        {
            IpTurnTitle = $"{IpName} - TURN";
            IpRiverTitle = $"{IpName} - RIVER";
            OopTurnTitle = $"{OopName} - TURN";
            OopRiverTitle = $"{OopName} - RIVER";
            CopyToOopLabel = $"Copy to {OopName}";
            CopyToIpLabel = $"Copy to {IpName}";
        }

        /// <summary>
        /// Starts empty; nothing in this class assigns it a value at construction.
        /// </summary>
        private string _editViewTitle = string.Empty;
        public string EditViewTitle
        {
            get => _editViewTitle;
            private set => SetAndRaise(EditViewTitleProperty, ref _editViewTitle, value);
        }
        public static readonly DirectProperty<BetSizingWizard, string> EditViewTitleProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, string>(nameof(EditViewTitle), o => o.EditViewTitle, (o, v) => o.EditViewTitle = v);

        /// <summary>
        /// Nullable and starts null, unlike the ten slot collections, which start as empty
        /// collections.
        /// </summary>
        private ObservableCollection<BetSizingSlotModel>? _editViewSlots;
        public ObservableCollection<BetSizingSlotModel>? EditViewSlots
        {
            get => _editViewSlots;
            private set => SetAndRaise(EditViewSlotsProperty, ref _editViewSlots, value);
        }
        public static readonly DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>?> EditViewSlotsProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, ObservableCollection<BetSizingSlotModel>?>(nameof(EditViewSlots), o => o.EditViewSlots, (o, v) => o.EditViewSlots = v);

        /// <summary>
        /// Both edit-view visibility flags default to true.
        /// </summary>
        private bool _editViewIsGeoVisible = true;
        public bool EditViewIsGeoVisible
        {
            get => _editViewIsGeoVisible;
            private set => SetAndRaise(EditViewIsGeoVisibleProperty, ref _editViewIsGeoVisible, value);
        }
        public static readonly DirectProperty<BetSizingWizard, bool> EditViewIsGeoVisibleProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, bool>(nameof(EditViewIsGeoVisible), o => o.EditViewIsGeoVisible, (o, v) => o.EditViewIsGeoVisible = v);

        private bool _editViewIsMultiplierVisible = true;
        public bool EditViewIsMultiplierVisible
        {
            get => _editViewIsMultiplierVisible;
            private set => SetAndRaise(EditViewIsMultiplierVisibleProperty, ref _editViewIsMultiplierVisible, value);
        }
        public static readonly DirectProperty<BetSizingWizard, bool> EditViewIsMultiplierVisibleProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, bool>(nameof(EditViewIsMultiplierVisible), o => o.EditViewIsMultiplierVisible, (o, v) => o.EditViewIsMultiplierVisible = v);

        /// <summary>
        /// Styled int that defaults to 0. Changes reach UpdateTabVisibility through
        /// OnPropertyChanged.
        /// </summary>
        public static readonly StyledProperty<int> SelectedPlayerIndexProperty =
            AvaloniaProperty.Register<BetSizingWizard, int>(nameof(SelectedPlayerIndex));
        public int SelectedPlayerIndex
        {
            get => GetValue(SelectedPlayerIndexProperty);
            set => SetValue(SelectedPlayerIndexProperty, value);
        }

        /// <summary>
        /// Initialised to true to match the default SelectedPlayerIndex of 0. A styled property's
        /// default value raises no change, so UpdateTabVisibility would not set this at start-up.
        /// </summary>
        private bool _isShowingIpTab = true;
        public bool IsShowingIpTab
        {
            get => _isShowingIpTab;
            private set => SetAndRaise(IsShowingIpTabProperty, ref _isShowingIpTab, value);
        }
        public static readonly DirectProperty<BetSizingWizard, bool> IsShowingIpTabProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, bool>(nameof(IsShowingIpTab), o => o.IsShowingIpTab, (o, v) => o.IsShowingIpTab = v);

        private bool _isShowingOopTab;
        public bool IsShowingOopTab
        {
            get => _isShowingOopTab;
            private set => SetAndRaise(IsShowingOopTabProperty, ref _isShowingOopTab, value);
        }
        public static readonly DirectProperty<BetSizingWizard, bool> IsShowingOopTabProperty =
            AvaloniaProperty.RegisterDirect<BetSizingWizard, bool>(nameof(IsShowingOopTab), o => o.IsShowingOopTab, (o, v) => o.IsShowingOopTab = v);

        /// <summary>
        /// Index 0 shows the IP tab and index 1 shows the OOP tab; any other value, such as -1,
        /// hides both.
        /// </summary>
        private void UpdateTabVisibility()
        {
            IsShowingIpTab = SelectedPlayerIndex == 0;
            IsShowingOopTab = SelectedPlayerIndex == 1;
        }

        /// <summary>
        /// The command properties are get-only and raise no change notification. Building them
        /// before InitializeComponent means the markup's bindings find real instances rather than
        /// null.
        /// </summary>
        public BetSizingWizard()
        {
            // Ten toggle commands are created here: bet and raise for each IP street, plus bet,
            // raise and donk for each OOP street. The int parameter is the slot index that the
            // view passes in.
            IpTurnBetToggleCommand = new RelayCommand<int>(i => ToggleSlot(CardId.IpTurn, SizeCategory.Bet, i));
            IpTurnRaiseToggleCommand = new RelayCommand<int>(i => ToggleSlot(CardId.IpTurn, SizeCategory.Raise, i));
            IpRiverBetToggleCommand = new RelayCommand<int>(i => ToggleSlot(CardId.IpRiver, SizeCategory.Bet, i));
            IpRiverRaiseToggleCommand = new RelayCommand<int>(i => ToggleSlot(CardId.IpRiver, SizeCategory.Raise, i));
            OopTurnBetToggleCommand = new RelayCommand<int>(i => ToggleSlot(CardId.OopTurn, SizeCategory.Bet, i));
            OopTurnRaiseToggleCommand = new RelayCommand<int>(i => ToggleSlot(CardId.OopTurn, SizeCategory.Raise, i));
            OopTurnDonkToggleCommand = new RelayCommand<int>(i => ToggleSlot(CardId.OopTurn, SizeCategory.Donk, i));
            OopRiverBetToggleCommand = new RelayCommand<int>(i => ToggleSlot(CardId.OopRiver, SizeCategory.Bet, i));
            OopRiverRaiseToggleCommand = new RelayCommand<int>(i => ToggleSlot(CardId.OopRiver, SizeCategory.Raise, i));
            OopRiverDonkToggleCommand = new RelayCommand<int>(i => ToggleSlot(CardId.OopRiver, SizeCategory.Donk, i));

            // The edit commands take no parameter; each closes over its own card id and size
            // category.
            IpTurnBetEditCommand = new RelayCommand(() => OnEditClicked(CardId.IpTurn, SizeCategory.Bet));
            IpTurnRaiseEditCommand = new RelayCommand(() => OnEditClicked(CardId.IpTurn, SizeCategory.Raise));
            IpRiverBetEditCommand = new RelayCommand(() => OnEditClicked(CardId.IpRiver, SizeCategory.Bet));
            IpRiverRaiseEditCommand = new RelayCommand(() => OnEditClicked(CardId.IpRiver, SizeCategory.Raise));
            OopTurnBetEditCommand = new RelayCommand(() => OnEditClicked(CardId.OopTurn, SizeCategory.Bet));
            OopTurnRaiseEditCommand = new RelayCommand(() => OnEditClicked(CardId.OopTurn, SizeCategory.Raise));
            OopTurnDonkEditCommand = new RelayCommand(() => OnEditClicked(CardId.OopTurn, SizeCategory.Donk));
            OopRiverBetEditCommand = new RelayCommand(() => OnEditClicked(CardId.OopRiver, SizeCategory.Bet));
            OopRiverRaiseEditCommand = new RelayCommand(() => OnEditClicked(CardId.OopRiver, SizeCategory.Raise));
            OopRiverDonkEditCommand = new RelayCommand(() => OnEditClicked(CardId.OopRiver, SizeCategory.Donk));

            // The remaining commands point at instance methods directly instead of lambdas,
            // because they need no arguments.
            DismissEditViewCommand = new RelayCommand(OnDismissEditView);
            SaveSizesCommand = new RelayCommand(OnSaveSizes);
            CopyIpToOopCommand = new RelayCommand(OnCopyIpToOop);
            CopyOopToIpCommand = new RelayCommand(OnCopyOopToIp);

            InitializeComponent();
        }

        public System.Windows.Input.ICommand IpTurnBetToggleCommand { get; }
        public System.Windows.Input.ICommand IpTurnRaiseToggleCommand { get; }
        public System.Windows.Input.ICommand IpRiverBetToggleCommand { get; }
        public System.Windows.Input.ICommand IpRiverRaiseToggleCommand { get; }
        public System.Windows.Input.ICommand OopTurnBetToggleCommand { get; }
        public System.Windows.Input.ICommand OopTurnRaiseToggleCommand { get; }
        public System.Windows.Input.ICommand OopTurnDonkToggleCommand { get; }
        public System.Windows.Input.ICommand OopRiverBetToggleCommand { get; }
        public System.Windows.Input.ICommand OopRiverRaiseToggleCommand { get; }
        public System.Windows.Input.ICommand OopRiverDonkToggleCommand { get; }

        public System.Windows.Input.ICommand IpTurnBetEditCommand { get; }
        public System.Windows.Input.ICommand IpTurnRaiseEditCommand { get; }
        public System.Windows.Input.ICommand IpRiverBetEditCommand { get; }
        public System.Windows.Input.ICommand IpRiverRaiseEditCommand { get; }
        public System.Windows.Input.ICommand OopTurnBetEditCommand { get; }
        public System.Windows.Input.ICommand OopTurnRaiseEditCommand { get; }
        public System.Windows.Input.ICommand OopTurnDonkEditCommand { get; }
        public System.Windows.Input.ICommand OopRiverBetEditCommand { get; }
        public System.Windows.Input.ICommand OopRiverRaiseEditCommand { get; }
        public System.Windows.Input.ICommand OopRiverDonkEditCommand { get; }

        public System.Windows.Input.ICommand DismissEditViewCommand { get; }
        public System.Windows.Input.ICommand SaveSizesCommand { get; }
        public System.Windows.Input.ICommand CopyIpToOopCommand { get; }
        public System.Windows.Input.ICommand CopyOopToIpCommand { get; }

        /// <summary>
        /// Calls the base first so Avalonia's own handling runs before the control reacts.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            // Returns early after loading, because each call reports a single property, so the
            // name and index checks cannot also apply.
            if (change.Property == ConfigurationProperty)
            {
                LoadFromConfig();
                return;
            }
            if (change.Property == IpNameProperty || change.Property == OopNameProperty)
            {
                UpdateCardTitles();
            }
            else if (change.Property == SelectedPlayerIndexProperty)
            {
                UpdateTabVisibility();
            }
        }

        /// <summary>
        /// Leaves the current collections and flags untouched when Configuration is null, and also
        /// when the same object is assigned again.
        /// </summary>
        private void LoadFromConfig()
        {
            OnDemandSolveConfig? config = Configuration;
            if (config is null) return;
            if (ReferenceEquals(config, _loadedConfiguration)) return;

            // Called on the config before any preset string is read, so parsing sees the strings
            // as EnsurePresets leaves them.
            config.EnsurePresets();

            // Each call builds a new collection and replaces the old one, so slot models bound to
            // the previous configuration are discarded rather than reused.
            LoadSlotCollection(ref _ipTurnBets, IpTurnBetsProperty, config.IpTurnBetPresetSizes);
            LoadSlotCollection(ref _ipTurnRaises, IpTurnRaisesProperty, config.IpTurnRaisePresetSizes);
            LoadSlotCollection(ref _ipRiverBets, IpRiverBetsProperty, config.IpRiverBetPresetSizes);
            LoadSlotCollection(ref _ipRiverRaises, IpRiverRaisesProperty, config.IpRiverRaisePresetSizes);
            LoadSlotCollection(ref _oopTurnBets, OopTurnBetsProperty, config.OopTurnBetPresetSizes);
            LoadSlotCollection(ref _oopTurnRaises, OopTurnRaisesProperty, config.OopTurnRaisePresetSizes);
            LoadSlotCollection(ref _oopTurnDonks, OopTurnDonksProperty, config.OopTurnDonkPresetSizes);
            LoadSlotCollection(ref _oopRiverBets, OopRiverBetsProperty, config.OopRiverBetPresetSizes);
            LoadSlotCollection(ref _oopRiverRaises, OopRiverRaisesProperty, config.OopRiverRaisePresetSizes);
            LoadSlotCollection(ref _oopRiverDonks, OopRiverDonksProperty, config.OopRiverDonkPresetSizes);

            // The all-in setters go through SetValue, which raises OnPropertyChanged; those
            // changes do not match any branch there, so they cause no reload.
            IpTurnAllIn = config.IpTurnAddAllin;
            IpRiverAllIn = config.IpRiverAddAllin;
            OopTurnAllIn = config.OopTurnAddAllin;
            OopRiverAllIn = config.OopRiverAddAllin;

            // Recorded only after every collection and flag is set. If parsing throws partway
            // through, the object is not marked as loaded, and assigning it again retries the
            // load.
            _loadedConfiguration = config;
        }

        /// <summary>
        /// Rebuilds one slot collection from a preset string and installs it through the given
        /// direct property. The field is passed by ref so that SetAndRaise replaces exactly the
        /// backing field behind the property.
        /// </summary>
        private void LoadSlotCollection(ref ObservableCollection<BetSizingSlotModel> field, DirectProperty<BetSizingWizard, ObservableCollection<BetSizingSlotModel>> property, string presetCsv)
        {
            // Each parsed entry is a (value, suffix, isEnabled) tuple. An empty result yields an
            // empty collection, not null.
            var presets = OnDemandSolveConfig.ParsePresets(presetCsv);
            var collection = new ObservableCollection<BetSizingSlotModel>();
            for (int i = 0; i < presets.Count; i++)
            {
                var (value, suffix, isEnabled) = presets[i];
                // Index is set in parse order before sorting, so it records the slot's position in
                // the preset string and not its place in the collection after SortSlotsByValue
                // runs. For presets parsed as 75, 33, 50, the indexes are 0, 1, 2 whatever order
                // the sort leaves.
                collection.Add(new BetSizingSlotModel { Index = i, Value = value, Suffix = suffix, IsEnabled = isEnabled });
            }
            SortSlotsByValue(collection);
            // The new collection is filled and sorted before it is published, so bindings receive
            // it complete.
            SetAndRaise(property, ref field, collection);
        }

        /// <summary>
        /// Writes into the same Configuration object in place, and does nothing when it is null. It
        /// does not touch _loadedConfiguration, so the written-back object is still recognised and
        /// is not reparsed if it is assigned again.
        /// </summary>
        private void SaveToConfig()
        {
            OnDemandSolveConfig? config = Configuration;
            if (config is null) return;

            // The preset strings keep every slot, enabled or not, so a later load can rebuild the
            // full list with its on and off states.
            config.IpTurnBetPresetSizes = SavePresets(_ipTurnBets);
            config.IpTurnRaisePresetSizes = SavePresets(_ipTurnRaises);
            config.IpRiverBetPresetSizes = SavePresets(_ipRiverBets);
            config.IpRiverRaisePresetSizes = SavePresets(_ipRiverRaises);
            config.OopTurnBetPresetSizes = SavePresets(_oopTurnBets);
            config.OopTurnRaisePresetSizes = SavePresets(_oopTurnRaises);
            config.OopTurnDonkPresetSizes = SavePresets(_oopTurnDonks);
            config.OopRiverBetPresetSizes = SavePresets(_oopRiverBets);
            config.OopRiverRaisePresetSizes = SavePresets(_oopRiverRaises);
            config.OopRiverDonkPresetSizes = SavePresets(_oopRiverDonks);

            // A second string is written per collection from the same slot models, through
            // SaveActive. Both sets of strings come from one state, so they cannot drift apart
            // within a single save.
            config.IpTurnBetSizes = SaveActive(_ipTurnBets);
            config.IpTurnRaiseSizes = SaveActive(_ipTurnRaises);
            config.IpRiverBetSizes = SaveActive(_ipRiverBets);
            config.IpRiverRaiseSizes = SaveActive(_ipRiverRaises);
            config.OopTurnBetSizes = SaveActive(_oopTurnBets);
            config.OopTurnRaiseSizes = SaveActive(_oopTurnRaises);
            config.OopTurnDonkSizes = SaveActive(_oopTurnDonks);
            config.OopRiverBetSizes = SaveActive(_oopRiverBets);
            config.OopRiverRaiseSizes = SaveActive(_oopRiverRaises);
            config.OopRiverDonkSizes = SaveActive(_oopRiverDonks);

            // The all-in flags are copied as they are; they are independent of the slot
            // collections.
            config.IpTurnAddAllin = IpTurnAllIn;
            config.IpRiverAddAllin = IpRiverAllIn;
            config.OopTurnAddAllin = OopTurnAllIn;
            config.OopRiverAddAllin = OopRiverAllIn;
        }

        /// <summary>
        /// Projects each slot to (Value, Suffix, IsEnabled) in collection order, meaning the order
        /// after sorting. A load followed by a save can therefore store the presets in a different
        /// order than they were read. Disabled slots are kept, each carrying its flag.
        /// </summary>
        private static string SavePresets(ObservableCollection<BetSizingSlotModel> collection)
        {
            return OnDemandSolveConfig.FormatPresets(
                collection.Select(s => (s.Value, s.Suffix, s.IsEnabled)));
        }
    }
}
