/*
 * A two-step playing-card chooser: the user picks a rank, then one of four suits, and the result
 * is the rank string joined to a lowercase suit letter, e.g. "Q" then "h" gives "Qh". The private
 * _selectedRank and the SelectedCard property together decide which of the three read-only step
 * flags is true, through UpdateVisibilityStates. DeadCards feeds two checks: whole ranks are
 * disabled when all four of their cards are dead, and per-suit flags are set for the chosen rank.
 * These checks rerun when the property is replaced and, for observable collections, when their
 * contents change. Source-generated relay commands drive every step change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.Input;

namespace Belrirel.AvaloniaControls;

public partial class CardPicker : UserControl
{
    /// <summary>
    /// Each entry becomes one RankItem in Ranks, and card strings are built as rank plus suit
    /// letter.
    /// </summary>
    private static readonly string[] AllRanks = ["2", "3", "4", "5", "6", "7", "8", "9", "T", "J", "Q", "K", "A"];

    /// <summary>
    /// Only UpdateRankEnabledStates reads this array. The other methods spell the suit letters out
    /// themselves, so editing it does not change them.
    /// </summary>
    private static readonly string[] SuitChars = ["c", "d", "h", "s"];

    /// <summary>
    /// Built once with one item per rank. Items are updated in place through IsEnabled, never
    /// replaced.
    /// </summary>
    public ObservableCollection<RankItem> Ranks { get; } =
        new(AllRanks.Select(r => new RankItem(r)));

    // SelectedCard — two-way binding

    public static readonly StyledProperty<string?> SelectedCardProperty =
        AvaloniaProperty.Register<CardPicker, string?>(nameof(SelectedCard), null, false,
            Avalonia.Data.BindingMode.TwoWay);

    /// <summary>
    /// Every change, whether from a binding or from SelectSuit and Reset, is routed through
    /// OnPropertyChanged to OnSelectedCardChanged.
    /// </summary>
    public string? SelectedCard
    {
        get => GetValue(SelectedCardProperty);
        set => SetValue(SelectedCardProperty, value);
    }

    // DeadCards — one-way binding: set by parent to mark cards dead

    public static readonly StyledProperty<IEnumerable<string>?> DeadCardsProperty =
        AvaloniaProperty.Register<CardPicker, IEnumerable<string>?>(nameof(DeadCards));

    /// <summary>
    /// Matching uses exact, case-sensitive string equality against rank plus lowercase suit letter,
    /// so entries must use that form.
    /// </summary>
    public IEnumerable<string>? DeadCards
    {
        get => GetValue(DeadCardsProperty);
        set => SetValue(DeadCardsProperty, value);
    }

    // RepeatsPicks — one-way binding: set by parent to enable sequential pick mode

    public static readonly StyledProperty<bool> RepeatsPicksProperty =
        AvaloniaProperty.Register<CardPicker, bool>(nameof(RepeatsPicks), false);

    /// <summary>
    /// When true, each suit pick ends in Reset, which sets SelectedCard back to null. The two-way
    /// bound value then ends at null, and only CardSelectedCommand carries the chosen card.
    /// </summary>
    public bool RepeatsPicks
    {
        get => GetValue(RepeatsPicksProperty);
        set => SetValue(RepeatsPicksProperty, value);
    }

    // _cardSelectedCommand field needed for DirectProperty accessor

    private ICommand? _cardSelectedCommand;

    // CardSelectedCommand — one-way binding: called when the user confirms a card

    public static readonly DirectProperty<CardPicker, ICommand?> CardSelectedCommandProperty =
        AvaloniaProperty.RegisterDirect<CardPicker, ICommand?>(
            nameof(CardSelectedCommand),
            o => o.CardSelectedCommand,
            (o, v) => o.CardSelectedCommand = v);

    /// <summary>
    /// Called with the card string after SelectedCard is already set. CanExecute is not consulted
    /// first.
    /// </summary>
    public ICommand? CardSelectedCommand
    {
        get => _cardSelectedCommand;
        set => SetAndRaise(CardSelectedCommandProperty, ref _cardSelectedCommand, value);
    }

    // IsSelectingRank

    private bool _isSelectingRank = true;

    public static readonly DirectProperty<CardPicker, bool> IsSelectingRankProperty =
        AvaloniaProperty.RegisterDirect<CardPicker, bool>(
            nameof(IsSelectingRank),
            o => o.IsSelectingRank);

    /// <summary>
    /// Starts true so a new control opens on the rank step. The constructor recomputes it anyway.
    /// </summary>
    public bool IsSelectingRank
    {
        get => _isSelectingRank;
        private set => SetAndRaise(IsSelectingRankProperty, ref _isSelectingRank, value);
    }

    // IsSelectingSuit

    private bool _isSelectingSuit;

    public static readonly DirectProperty<CardPicker, bool> IsSelectingSuitProperty =
        AvaloniaProperty.RegisterDirect<CardPicker, bool>(
            nameof(IsSelectingSuit),
            o => o.IsSelectingSuit);

    public bool IsSelectingSuit
    {
        get => _isSelectingSuit;
        private set => SetAndRaise(IsSelectingSuitProperty, ref _isSelectingSuit, value);
    }

    // IsCardSelected

    private bool _isCardSelected;

    public static readonly DirectProperty<CardPicker, bool> IsCardSelectedProperty =
        AvaloniaProperty.RegisterDirect<CardPicker, bool>(
            nameof(IsCardSelected),
            o => o.IsCardSelected);

    public bool IsCardSelected
    {
        get => _isCardSelected;
        private set => SetAndRaise(IsCardSelectedProperty, ref _isCardSelected, value);
    }

    // SelectedRankDisplay — the chosen rank

    private string? _selectedRankDisplay;

    public static readonly DirectProperty<CardPicker, string?> SelectedRankDisplayProperty =
        AvaloniaProperty.RegisterDirect<CardPicker, string?>(
            nameof(SelectedRankDisplay),
            o => o.SelectedRankDisplay);

    /// <summary>
    /// Holds the rank only while the suit step is shown. Every other transition clears it.
    /// </summary>
    public string? SelectedRankDisplay
    {
        get => _selectedRankDisplay;
        private set => SetAndRaise(SelectedRankDisplayProperty, ref _selectedRankDisplay, value);
    }

    // PreviewCard — the complete card that was selected

    private string? _previewCard;

    public static readonly DirectProperty<CardPicker, string?> PreviewCardProperty =
        AvaloniaProperty.RegisterDirect<CardPicker, string?>(
            nameof(PreviewCard),
            o => o.PreviewCard);

    /// <summary>
    /// Follows SelectedCard, except that SelectRank and ClearRank clear it while SelectedCard keeps
    /// its value.
    /// </summary>
    public string? PreviewCard
    {
        get => _previewCard;
        private set => SetAndRaise(PreviewCardProperty, ref _previewCard, value);
    }

    // Full card strings for each suit of the selected rank.
    // These drive the PokerCard instances in the suit row.

    private string? _clubCard;

    public static readonly DirectProperty<CardPicker, string?> ClubCardProperty =
        AvaloniaProperty.RegisterDirect<CardPicker, string?>(
            nameof(ClubCard), o => o.ClubCard);

    /// <summary>
    /// Set by SelectRank and never cleared, so it keeps the last rank's value after a reset.
    /// </summary>
    public string? ClubCard
    {
        get => _clubCard;
        private set => SetAndRaise(ClubCardProperty, ref _clubCard, value);
    }

    private string? _diamondCard;

    public static readonly DirectProperty<CardPicker, string?> DiamondCardProperty =
        AvaloniaProperty.RegisterDirect<CardPicker, string?>(
            nameof(DiamondCard), o => o.DiamondCard);

    public string? DiamondCard
    {
        get => _diamondCard;
        private set => SetAndRaise(DiamondCardProperty, ref _diamondCard, value);
    }

    private string? _heartCard;

    public static readonly DirectProperty<CardPicker, string?> HeartCardProperty =
        AvaloniaProperty.RegisterDirect<CardPicker, string?>(
            nameof(HeartCard), o => o.HeartCard);

    public string? HeartCard
    {
        get => _heartCard;
        private set => SetAndRaise(HeartCardProperty, ref _heartCard, value);
    }

    private string? _spadeCard;

    public static readonly DirectProperty<CardPicker, string?> SpadeCardProperty =
        AvaloniaProperty.RegisterDirect<CardPicker, string?>(
            nameof(SpadeCard), o => o.SpadeCard);

    public string? SpadeCard
    {
        get => _spadeCard;
        private set => SetAndRaise(SpadeCardProperty, ref _spadeCard, value);
    }

    // IsXDead — true when the suit of the currently selected rank is in DeadCards.
    // Disables the matching button in the suit row.

    private bool _isClubDead;

    public static readonly DirectProperty<CardPicker, bool> IsClubDeadProperty =
        AvaloniaProperty.RegisterDirect<CardPicker, bool>(
            nameof(IsClubDead), o => o.IsClubDead);

    /// <summary>
    /// Recomputed only while a rank is chosen, so it keeps its old value otherwise.
    /// </summary>
    public bool IsClubDead
    {
        get => _isClubDead;
        private set => SetAndRaise(IsClubDeadProperty, ref _isClubDead, value);
    }

    private bool _isDiamondDead;

    public static readonly DirectProperty<CardPicker, bool> IsDiamondDeadProperty =
        AvaloniaProperty.RegisterDirect<CardPicker, bool>(
            nameof(IsDiamondDead), o => o.IsDiamondDead);

    public bool IsDiamondDead
    {
        get => _isDiamondDead;
        private set => SetAndRaise(IsDiamondDeadProperty, ref _isDiamondDead, value);
    }

    private bool _isHeartDead;

    public static readonly DirectProperty<CardPicker, bool> IsHeartDeadProperty =
        AvaloniaProperty.RegisterDirect<CardPicker, bool>(
            nameof(IsHeartDead), o => o.IsHeartDead);

    public bool IsHeartDead
    {
        get => _isHeartDead;
        private set => SetAndRaise(IsHeartDeadProperty, ref _isHeartDead, value);
    }

    private bool _isSpadeDead;

    public static readonly DirectProperty<CardPicker, bool> IsSpadeDeadProperty =
        AvaloniaProperty.RegisterDirect<CardPicker, bool>(
            nameof(IsSpadeDead), o => o.IsSpadeDead);

    public bool IsSpadeDead
    {
        get => _isSpadeDead;
        private set => SetAndRaise(IsSpadeDeadProperty, ref _isSpadeDead, value);
    }

    // The rank chosen in the first step; null while choosing a rank.
    private string? _selectedRank;

    /// <summary>
    /// Remembers the collection the handler is attached to, so it can be detached when DeadCards is
    /// replaced.
    /// </summary>
    private INotifyCollectionChanged? _deadCardsSubscription;

    public CardPicker()
    {
        InitializeComponent();
        // Sets the initial step flags. Rank enabling is not evaluated until DeadCards first
        // changes.
        UpdateVisibilityStates();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Only these two styled properties need side effects. The direct properties are set
        // privately by this class.
        if (change.Property == SelectedCardProperty)
        {
            OnSelectedCardChanged(change.GetNewValue<string?>());
        }
        else if (change.Property == DeadCardsProperty)
        {
            OnDeadCardsChanged(change.GetNewValue<IEnumerable<string>?>());
        }
    }

    private void OnSelectedCardChanged(string? newCard)
    {
        // Only null clears the chosen rank. A non-null card from outside leaves _selectedRank as
        // it was, but the visibility flags still show the card step because SelectedCard is
        // non-null.
        if (newCard is null)
        {
            _selectedRank = null;
        }

        PreviewCard = newCard;
        SelectedRankDisplay = null;
        UpdateVisibilityStates();
    }

    private void OnDeadCardsChanged(IEnumerable<string>? newValue)
    {
        // Detach from the old collection before attaching to the new one, so a replaced collection
        // no longer calls back into this control.
        if (_deadCardsSubscription is not null)
        {
            _deadCardsSubscription.CollectionChanged -= OnDeadCardsCollectionChanged;
            _deadCardsSubscription = null;
        }

        // Plain arrays or lists are read only when the property is set. Changing their contents
        // later updates nothing until a new value is assigned.
        if (newValue is INotifyCollectionChanged incc)
        {
            _deadCardsSubscription = incc;
            incc.CollectionChanged += OnDeadCardsCollectionChanged;
        }

        UpdateRankEnabledStates();

        // Suit flags only matter while a rank is chosen. UpdateSuitDeadStates returns early
        // otherwise.
        if (_selectedRank is not null)
        {
            UpdateSuitDeadStates();
        }
    }

    private void OnDeadCardsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Same refresh as a property replacement, rerun whenever the observed collection changes.
        UpdateRankEnabledStates();

        if (_selectedRank is not null)
        {
            UpdateSuitDeadStates();
        }
    }

    [RelayCommand]
    private void SelectRank(string rank)
    {
        // For example, "Q" yields ClubCard "Qc", DiamondCard "Qd", HeartCard "Qh" and SpadeCard
        // "Qs". The dead flags are computed before the step flags switch to the suit row.
        _selectedRank = rank;
        SelectedRankDisplay = rank;
        PreviewCard = null;

        ClubCard = rank + "c";
        DiamondCard = rank + "d";
        HeartCard = rank + "h";
        SpadeCard = rank + "s";

        UpdateSuitDeadStates();
        UpdateVisibilityStates();
    }

    [RelayCommand]
    private void SelectSuit(string suitChar)
    {
        var card = _selectedRank + suitChar;
        // Setting SelectedCard first runs OnSelectedCardChanged, which already sets the preview
        // and step flags. The bound value is therefore current when the command runs.
        SelectedCard = card;
        PreviewCard = card;
        SelectedRankDisplay = null;
        CardSelectedCommand?.Execute(card);

        // In repeat mode the control returns to the rank step for the next pick. Otherwise it
        // stays on the card step.
        if (RepeatsPicks)
            Reset();
        else
            UpdateVisibilityStates();
    }

    [RelayCommand]
    private void Reset()
    {
        // The rank is cleared before SelectedCard, so the change handler's recalculation lands on
        // the rank step. The explicit recalculation at the end covers the case where SelectedCard
        // was already null and raised no change.
        _selectedRank = null;
        SelectedCard = null;
        PreviewCard = null;
        SelectedRankDisplay = null;
        UpdateVisibilityStates(); // IsCardSelected=false, IsSelectingRank=true
    }

    [RelayCommand]
    private void ClearRank()
    {
        // Leaves SelectedCard untouched, so the rank step shows only if no card is selected.
        _selectedRank = null;
        PreviewCard = null;
        SelectedRankDisplay = null;
        UpdateVisibilityStates();
    }

    private void UpdateVisibilityStates()
    {
        // Exactly one of the three flags is true: rank step when nothing is chosen, suit step when
        // only a rank is chosen, card step whenever SelectedCard is set.
        IsSelectingRank = _selectedRank == null && SelectedCard == null;
        IsSelectingSuit = _selectedRank != null && SelectedCard == null;
        IsCardSelected = SelectedCard != null;
    }

    private void UpdateRankEnabledStates()
    {
        // A null DeadCards gives an empty set, which enables every rank.
        var dead = DeadCards?.ToHashSet() ?? [];
        foreach (var rankItem in Ranks)
        {
            // A rank is disabled only when all four of its cards are dead. For example, "Kc", "Kd"
            // and "Kh" dead leaves K enabled, and adding "Ks" disables it.
            var allDead = SuitChars.All(s => dead.Contains(rankItem.Rank + s));
            rankItem.IsEnabled = !allDead;
        }
    }

    private void UpdateSuitDeadStates()
    {
        if (_selectedRank is null) return;

        // The set is rebuilt on each call from the current DeadCards contents.
        var dead = DeadCards?.ToHashSet() ?? [];
        IsClubDead = dead.Contains(_selectedRank + "c");
        IsDiamondDead = dead.Contains(_selectedRank + "d");
        IsHeartDead = dead.Contains(_selectedRank + "h");
        IsSpadeDead = dead.Contains(_selectedRank + "s");
    }
}
