using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Belrirel.Api.Contracts.Notifications.Models;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Ui.Shared.UserConfiguration.Options;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Inline editor body for a single bet/raise size group: a header, a flat list of size-rows
/// (enabled switch, value field, suffix selector per slot), and a Done action row.
/// </summary>
public partial class BetSizingEditView : UserControl
{
    /// <summary>
    /// Default maximum number of simultaneously enabled size slots; the cap can be changed per
    /// instance via <see cref="MaxEnabledSlots"/>. A value less than 1 disables the cap entirely.
    /// </summary>
    private const int DefaultMaxEnabledSlots = 3;

    #region Inner types

    /// <summary>One selectable suffix for a size-slot: suffix enum + display label.</summary>
    public sealed record SuffixOption(SizeSuffix Suffix, string Label);

    /// <summary>
    /// Array order is the order offered in each row's selector. A slot's SelectedIndex is an index
    /// into this order after filtering.
    /// </summary>
    private static readonly SuffixOption[] AllSuffixes =
    {
        new(SizeSuffix.Percent, "%"),
        new(SizeSuffix.Multiplier,      "X"),
        new(SizeSuffix.Geometric,  "Geo"),
    };

    #endregion

    private readonly List<BetSizingSlotModel> _observedSlots;
    private INotifyCollectionChanged? _observedSlotCollection;
    private bool _isRevertingSlotToggle;

    #region Constructor

    public BetSizingEditView()
    {
        _observedSlots = new List<BetSizingSlotModel>();
        // Matches the true defaults of both visibility properties, so all suffixes show before any
        // change handler runs.
        _availableSuffixes = new ObservableCollection<SuffixOption>(AllSuffixes);
        _suffixColumnCount = AllSuffixes.Length;

        InitializeComponent();
        // Tunnel routing lets this handler see typed text before the TextBox inserts it, so
        // setting Handled here keeps the character out of the field.
        AddHandler(InputElement.TextInputEvent, OnTextInput, RoutingStrategies.Tunnel, handledEventsToo: false);
    }

    /// <summary>
    /// Gates keystrokes entering a row's value field: digits pass, the culture's decimal
    /// separator passes once (on an empty field or over a full selection it becomes a leading
    /// "0" plus separator), and anything else is handled and dropped.
    /// </summary>
    private static void OnTextInput(object? sender, TextInputEventArgs e)
    {
        // Only value fields carrying the "row-input" class are filtered; any other TextBox inside
        // this view takes input unchanged.
        if (e.Source is not TextBox box || !box.Classes.Contains("row-input")) return;

        var dec = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        var text = e.Text;
        if (string.IsNullOrEmpty(text) || char.IsDigit(text[0]))
            return; // digits always pass
        if (text == dec)
        {
            // Prepend a leading zero only when the typed decimal lands on an empty field or
            // as the first keystroke of a full select-all overwrite.
            if (string.IsNullOrEmpty(box.Text) || box.SelectedText == box.Text)
            {
                // With a culture whose separator is ",", typing "," into an empty field gives
                // "0,". The caret moves to the end so the next digit lands after the separator.
                box.Text = "0" + dec;
                box.CaretIndex = box.Text.Length;
                e.Handled = true;
                return;
            }
            // A second separator falls through to the final Handled and is dropped, so a field
            // holds at most one.
            if (!box.Text.Contains(dec)) return; // pass through so the input system inserts it
        }
        // Reaching here means a letter, sign, space or a rejected separator.
        e.Handled = true;
    }

    #endregion

    #region Avalonia properties

    public string Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public IEnumerable? Slots
    {
        get => GetValue(SlotsProperty);
        set => SetValue(SlotsProperty, value);
    }

    public bool IsGeoVisible
    {
        get => GetValue(IsGeoVisibleProperty);
        set => SetValue(IsGeoVisibleProperty, value);
    }

    public bool IsMultiplierVisible
    {
        get => GetValue(IsMultiplierVisibleProperty);
        set => SetValue(IsMultiplierVisibleProperty, value);
    }

    public ICommand? CloseCommand
    {
        get => GetValue(CloseCommandProperty);
        set => SetValue(CloseCommandProperty, value);
    }

    /// <summary>
    /// Maximum number of simultaneously enabled size slots; toggling a slot beyond this cap
    /// is reverted with a warning notice.
    /// Values &lt; 1 disable the cap.
    /// </summary>
    public int MaxEnabledSlots
    {
        get => GetValue(MaxEnabledSlotsProperty);
        set => SetValue(MaxEnabledSlotsProperty, value);
    }

    /// <summary>
    /// Suffix options filtered by feature visibility (Multiplier/Geometric); their order is
    /// pushed to each slot as its suffix mapping.
    /// </summary>
    public ObservableCollection<SuffixOption> AvailableSuffixes
    {
        get => _availableSuffixes;
        private set => SetAndRaise(AvailableSuffixesProperty, ref _availableSuffixes, value);
    }

    /// <summary>
    /// Number of equal-width suffix columns (= <see cref="AvailableSuffixes"/>.Count) used by
    /// each row's suffix selector.
    /// </summary>
    public int SuffixColumnCount
    {
        get => _suffixColumnCount;
        private set => SetAndRaise(SuffixColumnCountProperty, ref _suffixColumnCount, value);
    }

    #endregion

    #region Property change handling

    static BetSizingEditView()
    {
        IsGeoVisibleProperty.Changed.AddClassHandler<BetSizingEditView>((v, _) =>
        {
            v.RebuildAvailableSuffixes();
        });

        IsMultiplierVisibleProperty.Changed.AddClassHandler<BetSizingEditView>((v, _) =>
        {
            v.RebuildAvailableSuffixes();
        });

        SlotsProperty.Changed.AddClassHandler<BetSizingEditView>((v, _) =>
        {
            v.ApplySuffixMappingToSlots();
        });
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        if (change.Property == SlotsProperty)
        {
            RefreshSlotSubscriptions();
        }
    }

    #endregion

    #region Suffix availability

    private void RebuildAvailableSuffixes()
    {
        // Filtering keeps the AllSuffixes order, and Percentage is never removed. With both flags
        // off only "%" is left and the column count is 1.
        var filtered = AllSuffixes.Where(s =>
            (s.Suffix != SizeSuffix.Multiplier     || IsMultiplierVisible) &&
            (s.Suffix != SizeSuffix.Geometric || IsGeoVisible)
        ).ToList();

        AvailableSuffixes = new ObservableCollection<SuffixOption>(filtered);
        SuffixColumnCount = filtered.Count;
        // Hiding a suffix shifts indices. With Raise hidden the order is [Percentage, Geometric],
        // so index 1 now means Geometric and every slot needs the new mapping.
        ApplySuffixMappingToSlots();
    }

    /// <summary>
    /// Pushes the current available suffix order to slots so each row's selected index maps
    /// to the right suffix.
    /// </summary>
    private void ApplySuffixMappingToSlots()
    {
        if (Slots is null) return;
        var order = _availableSuffixes.Select(s => s.Suffix).ToArray();
        foreach (var slot in Slots)
        {
            if (slot is BetSizingSlotModel m)
                m.SetSuffixMapping(order);
        }
    }

    #endregion

    #region Slot subscription

    private void RefreshSlotSubscriptions()
    {
        // Old collection and slot handlers are detached first, so an assigned-away collection
        // stops driving the cap check.
        ClearSlotSubscriptions();

        if (Slots is INotifyCollectionChanged observableCollection)
        {
            _observedSlotCollection = observableCollection;
            _observedSlotCollection.CollectionChanged += OnSlotsCollectionChanged;
        }

        foreach (var slot in EnumerateSlots())
            ObserveSlot(slot);
    }

    private void ClearSlotSubscriptions()
    {
        if (_observedSlotCollection is not null)
        {
            _observedSlotCollection.CollectionChanged -= OnSlotsCollectionChanged;
            _observedSlotCollection = null;
        }

        foreach (var slot in _observedSlots)
            slot.PropertyChanged -= OnSlotPropertyChanged;

        _observedSlots.Clear();
    }

    private void OnSlotsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // A Reset carries no OldItems, so subscriptions are rebuilt from the collection's current
        // contents.
        if (e.Action == NotifyCollectionChangedAction.Reset)
        {
            RefreshSlotSubscriptions();
            ApplySuffixMappingToSlots();
            return;
        }

        if (e.OldItems is not null)
        {
            foreach (var slot in e.OldItems.OfType<BetSizingSlotModel>())
                UnobserveSlot(slot);
        }

        if (e.NewItems is not null)
        {
            foreach (var slot in e.NewItems.OfType<BetSizingSlotModel>())
                ObserveSlot(slot);
        }

        // Newly added slots have no mapping until this runs; it is reapplied to all slots.
        ApplySuffixMappingToSlots();
    }

    private void ObserveSlot(BetSizingSlotModel slot)
    {
        // Prevents a second PropertyChanged subscription when the same slot is observed again.
        if (_observedSlots.Contains(slot)) return;
        _observedSlots.Add(slot);
        slot.PropertyChanged += OnSlotPropertyChanged;
    }

    private void UnobserveSlot(BetSizingSlotModel slot)
    {
        // A slot that was never observed has no handler to remove.
        if (!_observedSlots.Remove(slot)) return;
        slot.PropertyChanged -= OnSlotPropertyChanged;
    }

    /// <summary>Reverts an enable-toggle that would push the user past <see cref="MaxEnabledSlots"/>.</summary>
    private void OnSlotPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Writing IsEnabled below raises PropertyChanged into this same handler; the flag makes
        // that nested call return at once.
        if (_isRevertingSlotToggle)
            return;
        if (e.PropertyName != nameof(BetSizingSlotModel.IsEnabled))
            return;
        // Only switching a slot on is checked; switching one off never triggers a revert.
        if (sender is not BetSizingSlotModel slot || !slot.IsEnabled)
            return;
        if (MaxEnabledSlots <= 0)
            return;
        // The count already includes the slot just enabled. With a cap of 3, enabling a fourth
        // gives 4 > 3 and is reverted, while reaching exactly 3 is allowed.
        if (EnumerateSlots().Count(s => s.IsEnabled) <= MaxEnabledSlots)
            return;

        // try/finally keeps the flag from staying true if the setter throws, which would otherwise
        // skip every later cap check.
        _isRevertingSlotToggle = true;
        try
        {
            slot.IsEnabled = false;
        }
        finally
        {
            _isRevertingSlotToggle = false;
        }

        ShowSelectionLimitWarning();
    }

    /// <summary>
    /// Items of other types are ignored, and a null Slots counts as no slots.
    /// </summary>
    private IEnumerable<BetSizingSlotModel> EnumerateSlots()
        => Slots?.OfType<BetSizingSlotModel>() ?? Enumerable.Empty<BetSizingSlotModel>();

    /// <summary>Pushes a transient selection-limit notice.</summary>
    private void ShowSelectionLimitWarning()
    {
        // Without a presentation scope or interaction service the toggle is still reverted, just
        // with no notice shown.
        var interactionService = PresentationScope.GetScope(this)?.GetOptionalService<IInteractionService>();
        if (interactionService is null)
            return;

        interactionService.PushNotification(new Notification
        {
            Title     = $"Maximum {MaxEnabledSlots} sizes per action",
            Message   = "Remove a size before adding another.",
            Level     = NotificationLevel.Warning,
            Scope     = NotificationScope.Global,
            Tag       = NotificationTag.SimBrowser,
            ExpiresAtUtc = DateTimeOffset.UtcNow.AddSeconds(6)
        });
    }

    #endregion

    #region Avalonia properties (cont.)

    public static readonly StyledProperty<string> TitleProperty =
        AvaloniaProperty.Register<BetSizingEditView, string>(nameof(Title), "Edit Sizes");

    public static readonly StyledProperty<IEnumerable?> SlotsProperty =
        AvaloniaProperty.Register<BetSizingEditView, IEnumerable?>(nameof(Slots));

    public static readonly StyledProperty<bool> IsGeoVisibleProperty =
        AvaloniaProperty.Register<BetSizingEditView, bool>(nameof(IsGeoVisible), defaultValue: true);

    public static readonly StyledProperty<bool> IsMultiplierVisibleProperty =
        AvaloniaProperty.Register<BetSizingEditView, bool>(nameof(IsMultiplierVisible), defaultValue: true);

    public static readonly StyledProperty<ICommand?> CloseCommandProperty =
        AvaloniaProperty.Register<BetSizingEditView, ICommand?>(nameof(CloseCommand));

    public static readonly StyledProperty<int> MaxEnabledSlotsProperty =
        AvaloniaProperty.Register<BetSizingEditView, int>(nameof(MaxEnabledSlots), defaultValue: DefaultMaxEnabledSlots);

    private ObservableCollection<SuffixOption> _availableSuffixes;

    public static readonly DirectProperty<BetSizingEditView, ObservableCollection<SuffixOption>> AvailableSuffixesProperty =
        AvaloniaProperty.RegisterDirect<BetSizingEditView, ObservableCollection<SuffixOption>>(
            nameof(AvailableSuffixes), o => o.AvailableSuffixes);

    private int _suffixColumnCount;

    public static readonly DirectProperty<BetSizingEditView, int> SuffixColumnCountProperty =
        AvaloniaProperty.RegisterDirect<BetSizingEditView, int>(
            nameof(SuffixColumnCount), o => o.SuffixColumnCount);

    #endregion
}
