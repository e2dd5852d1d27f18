/*
 * Turns a player's range into two lists of hand-category rows, one for made hands and one for
 * draws, each showing how the range's weighted combos in that category split across the strategy's
 * actions. Setting RangeDisplay, MadeHands or DrawHands rebuilds both lists. When a row is
 * toggled, it calls back into the control. The control then maps every selected row's name back to
 * its enum value and passes both lists, with FilterMode, to SelectionsChangedCommand. ClearCommand
 * deselects every row while muting the per-row callbacks, then sends one notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using CommunityToolkit.Mvvm.Input;
using Poker.Enums;
using System.Windows.Input;
using Belrirel.AvaloniaControls.RangeViews;

namespace Belrirel.AvaloniaControls;

public partial class HandCategorySelector : UserControl
{
		public static readonly StyledProperty<PlayerRangeDisplayModel?> RangeDisplayProperty =
				AvaloniaProperty.Register<HandCategorySelector, PlayerRangeDisplayModel?>(nameof(RangeDisplay));

		public PlayerRangeDisplayModel? RangeDisplay
		{
				get => GetValue(RangeDisplayProperty);
				set => SetValue(RangeDisplayProperty, value);
		}

		public static readonly StyledProperty<Dictionary<MadeHandValue, HashSet<string>>?> MadeHandsProperty =
				AvaloniaProperty.Register<HandCategorySelector, Dictionary<MadeHandValue, HashSet<string>>?>(nameof(MadeHands));

		/// <summary>
		/// Display names double as lookup keys for the reverse table below, so each name must be
		/// unique within this dictionary. A duplicate would make ToDictionary throw when the type
		/// is initialized.
		/// </summary>
		internal static readonly Dictionary<MadeHandValue, string> _madeValueLookup =
				new()
				{
						[MadeHandValue.None]            = "not in range",
						[MadeHandValue.Nothing]         = "nothing",
						[MadeHandValue.KingHigh]        = "king high",
						[MadeHandValue.AceHigh]         = "ace high",
						[MadeHandValue.UnderPair]       = "under pair",
						[MadeHandValue.LowPair]         = "low pair",
						[MadeHandValue.ThirdPair]       = "3rd pair",
						[MadeHandValue.SecondPair]      = "2nd pair",
						[MadeHandValue.TopPair]         = "top pair",
						[MadeHandValue.OverPair]        = "over pair",
						[MadeHandValue.TwoPair]         = "two pair",
						[MadeHandValue.Trips]           = "trips",
						[MadeHandValue.Set]             = "set",
						[MadeHandValue.Straight]        = "straight",
						[MadeHandValue.Flush]           = "flush",
						[MadeHandValue.FullHouse]       = "full house",
						[MadeHandValue.TopFullHouse]    = "top full house",
						[MadeHandValue.Quads]           = "quads",
						[MadeHandValue.StraightFlush]   = "straight flush",
				};

		/// <summary>
		/// Static initializers run in textual order, so _madeValueLookup is already filled here.
		/// NotifySelectionsChanged uses this table to turn a row's HandCategoryName back into its
		/// enum value.
		/// </summary>
		private static readonly Dictionary<string, MadeHandValue> _reverseMadeValueLookup =
				_madeValueLookup.ToDictionary(x => x.Value, x => x.Key);

		public Dictionary<MadeHandValue, HashSet<string>>? MadeHands
		{
				get => GetValue(MadeHandsProperty);
				set => SetValue(MadeHandsProperty, value);
		}

		public static readonly StyledProperty<Dictionary<DrawHandValue, HashSet<string>>?> DrawHandsProperty =
				AvaloniaProperty.Register<HandCategorySelector, Dictionary<DrawHandValue, HashSet<string>>?>(nameof(DrawHands));

		internal static readonly Dictionary<DrawHandValue, string> _drawValueLookup =
				new()
				{
						[DrawHandValue.NotInRange]            = "not in range",
						[DrawHandValue.NoDraw]          = "no draw",
						[DrawHandValue.StraightDraw4Outs]         = "SD 4 outs",
						[DrawHandValue.StraightDraw8Outs]       = "SD 8 outs",
						[DrawHandValue.FlushDraw]       = "flush draw",
						[DrawHandValue.ComboDraw]       = "combo draw",
				};

		/// <summary>
		/// Same reverse mapping for draw rows. Its entries need names distinct only from each
		/// other, not from the made-hand names.
		/// </summary>
		private static readonly Dictionary<string, DrawHandValue> _reverseDrawValueLookup =
				_drawValueLookup.ToDictionary(x => x.Value, x => x.Key);

		public Dictionary<DrawHandValue, HashSet<string>>? DrawHands
		{
				get => GetValue(DrawHandsProperty);
				set => SetValue(DrawHandsProperty, value);
		}

		public static readonly StyledProperty<IList<HandCategoryDisplayModel>?> MadeHandsListProperty =
				AvaloniaProperty.Register<HandCategorySelector, IList<HandCategoryDisplayModel>?>(nameof(MadeHandsList));

		public IList<HandCategoryDisplayModel>? MadeHandsList
		{
				get => GetValue(MadeHandsListProperty);
				set => SetValue(MadeHandsListProperty, value);
		}

		public static readonly StyledProperty<IList<HandCategoryDisplayModel>?> DrawHandsListProperty =
				AvaloniaProperty.Register<HandCategorySelector, IList<HandCategoryDisplayModel>?>(nameof(DrawHandsList));

		public IList<HandCategoryDisplayModel>? DrawHandsList
		{
				get => GetValue(DrawHandsListProperty);
				set => SetValue(DrawHandsListProperty, value);
		}

		/// <summary>
		/// Read-only to bindings. Only NotifySelectionsChanged sets it, to true when at least one
		/// row in either list is selected.
		/// </summary>
		public static readonly DirectProperty<HandCategorySelector, bool> IsFilterActiveProperty =
				AvaloniaProperty.RegisterDirect<HandCategorySelector, bool>(
						nameof(IsFilterActive),
						o => o.IsFilterActive);

		private bool _isFilterActive;
		public bool IsFilterActive
		{
				get => _isFilterActive;
				private set => SetAndRaise(IsFilterActiveProperty, ref _isFilterActive, value);
		}

		/// <summary>
		/// True while ClearSelections is deselecting rows, so each row's SelectionChanged callback
		/// is ignored instead of firing one notification per row.
		/// </summary>
		private bool _isClearing;

		public ICommand ClearCommand { get; }

		public static readonly DirectProperty<HandCategorySelector, ICommand?> SelectionsChangedCommandProperty =
				AvaloniaProperty.RegisterDirect<HandCategorySelector, ICommand?>(
						nameof(SelectionsChangedCommand),
						o => o.SelectionsChangedCommand,
						(o, v) => o.SelectionsChangedCommand = v);

		private ICommand? _selectionsChangedCommand;
		public ICommand? SelectionsChangedCommand
		{
				get => _selectionsChangedCommand;
				set => SetAndRaise(SelectionsChangedCommandProperty, ref _selectionsChangedCommand, value);
		}

		public static readonly StyledProperty<HandFilterMode> FilterModeProperty =
				AvaloniaProperty.Register<HandCategorySelector, HandFilterMode>(
						nameof(FilterMode),
						defaultValue: HandFilterMode.And);

		public HandFilterMode FilterMode
		{
				get => GetValue(FilterModeProperty);
				set => SetValue(FilterModeProperty, value);
		}

		public HandCategorySelector()
		{
				// NotifySelectionsChanged and ClearSelections enumerate the two lists without null
				// checks. These empty starting values keep them usable before any rows are built.
				SetCurrentValue(MadeHandsProperty, new Dictionary<MadeHandValue, HashSet<string>>());
				SetCurrentValue(DrawHandsProperty, new Dictionary<DrawHandValue, HashSet<string>>());
				SetCurrentValue(MadeHandsListProperty, new List<HandCategoryDisplayModel>());
				SetCurrentValue(DrawHandsListProperty, new List<HandCategoryDisplayModel>());
				ClearCommand = new RelayCommand(ClearSelections);
				InitializeComponent();
		}

		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
		{
				base.OnPropertyChanged(change);

				// A change to any of the three inputs rebuilds both row lists from scratch.
				if (change.Property == RangeDisplayProperty
						|| change.Property == DrawHandsProperty
						|| change.Property == MadeHandsProperty)
				{
						RepopulateLists();
				}
				else if (change.Property == FilterModeProperty)
				{
						// The selection itself is unchanged, but the consumer receives the new
						// mode so it can reapply the filter.
						NotifySelectionsChanged();
				}
		}

		private void RepopulateLists()
		{
				// Until both a strategy and its brushes exist, nothing is rebuilt and the lists
				// keep their previous rows.
				if (RangeDisplay?.Strategy == null || RangeDisplay.StrategyBrushes == null)
						return;

				// Rebuilding creates new row objects without copying IsSelected. If a filter was
				// active, a fresh notification reports the rebuilt lists' selection state so the
				// consumer does not keep a stale filter.
				var prevFilterActive = IsFilterActive;

				MadeHandsList = BuildRows((RangeDisplay, MadeHands, _madeValueLookup));
				DrawHandsList = BuildRows((RangeDisplay, DrawHands, _drawValueLookup));

				if (prevFilterActive)
						NotifySelectionsChanged();
		}

		private List<HandCategoryDisplayModel> BuildRows<TValue>(
				(PlayerRangeDisplayModel rangeDisplay, Dictionary<TValue, HashSet<string>>? handsByValue, Dictionary<TValue, string> names) input
		) where TValue : struct, Enum
		{
				var (rangeDisplay, handsByValue, names) = input;
				// Denominator for PercentOfRange: the summed weight of every combo in the range,
				// not just this category.
				var totalRangeWeight = rangeDisplay.ComboRangeWeights.Values.Sum();

				var rows = new List<HandCategoryDisplayModel>();

				// A null category dictionary yields no rows.
				foreach (var (value, combos) in handsByValue ?? new Dictionary<TValue, HashSet<string>>())
				{
						var stratCombos = new List<float>();

						foreach (var stratPlay in rangeDisplay.Strategy)
						{
								float stratCombosCount = 0;

								// For each action, a combo counts as its range weight times the
								// frequency the action takes it. For example, combos weighted 1
								// and 0.5, with action A at frequency 1 and 0 and action B at 0
								// and 1, give stratCombos [1, 0.5] and a sum of 1.5. That yields
								// frequencies of about [0.667, 0.333] and CombosCount 1.5, and
								// with a total range weight of 10, PercentOfRange 0.15.
								foreach (var combo in combos)
								{
										float comboWeight = rangeDisplay.ComboRangeWeights[combo];
										float comboFreq = stratPlay.ComboFrequencies[combo];

										stratCombosCount += comboWeight * comboFreq;
								}

								stratCombos.Add(stratCombosCount);
						}

						var stratCombosSum = stratCombos.Sum();

						// Categories with no weighted combos under any action get no row. Skipping
						// them also keeps the frequency division below from dividing by zero.
						if (stratCombosSum == 0)
								continue;

						rows.Add(new HandCategoryDisplayModel
						{
								HandCategoryName = names[value],
								OrderPriority = Convert.ToInt32(value),
								StrategyFrequencies = stratCombos.Select(c => c / stratCombosSum).ToList(),
								StrategyBrushes = rangeDisplay.StrategyBrushes.ToList(),
								MatrixTextBrush = rangeDisplay.MatrixTextBrush,
								CombosCount = stratCombosSum,
								PercentOfRange = stratCombosSum / totalRangeWeight,
								SelectionChanged = OnRowSelectionChanged
						});
				}

				// Sorts descending by the enum's numeric value, so higher-valued categories appear
				// first.
				rows.Sort((a, b) => b.OrderPriority.CompareTo(a.OrderPriority));

				return rows;
		}

		private void OnRowSelectionChanged(HandCategoryDisplayModel row)
		{
				// Suppresses per-row notifications during a bulk clear; ClearSelections sends one
				// at the end.
				if (_isClearing)
						return;

				NotifySelectionsChanged();
		}

		private void ClearSelections()
		{
				// The finally block resets the flag even if a setter throws, otherwise every later
				// row toggle would be ignored.
				_isClearing = true;
				try
				{
						foreach (var row in MadeHandsList.Concat(DrawHandsList))
								row.IsSelected = false;
				}
				finally
				{
						_isClearing = false;
				}

				// One notification after all rows are cleared, which sets IsFilterActive to false.
				NotifySelectionsChanged();
		}

		private void NotifySelectionsChanged()
		{
				// Relies on each HandCategoryName having come from the same lookup table in
				// BuildRows, so the reverse lookup finds it.
				var selectedMadeValues = MadeHandsList
						.Where(row => row.IsSelected)
						.Select(row => _reverseMadeValueLookup[row.HandCategoryName])
						.ToList();

				var selectedDrawValues = DrawHandsList
						.Where(row => row.IsSelected)
						.Select(row => _reverseDrawValueLookup[row.HandCategoryName])
						.ToList();

				// Recomputed on every notification, so it matches the lists exactly after a
				// toggle, a clear or a rebuild.
				IsFilterActive = selectedMadeValues.Count + selectedDrawValues.Count > 0;

				// The parameter is a tuple of (List<MadeHandValue>, List<DrawHandValue>,
				// HandFilterMode), so the bound command must accept that shape. Execute is called
				// without checking CanExecute.
				SelectionsChangedCommand?.Execute((selectedMadeValues, selectedDrawValues, FilterMode));
		}
}
