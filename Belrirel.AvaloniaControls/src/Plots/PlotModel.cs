using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.AvaloniaControls.Plots;

/// <summary>Geometry-free base: what you're looking at, and what you've marked.</summary>
///
/// <remarks>
/// A model carries <b>roles</b>, not colours. Points are either "selected" or
/// not; the chart decides how each is drawn.
/// </remarks>
public abstract partial class PlotModel : ObservableObject
{
  /// <summary>
  /// This set is the source of truth; SelectedIndices is only a sorted snapshot of it, rebuilt by
  /// Publish after every change.
  /// </summary>
  private readonly HashSet<int> _selected = [];
  private readonly HashSet<int> _inactive = [];

  /// <summary>
  /// The row the pointer is over, or <c>-1</c>. The chart writes this
  /// directly: it is the one place that knows about the pointer.
  /// </summary>
  [ObservableProperty] private int _hoveredIndex = -1;

  /// <summary>Where the pointer is, in data coordinates.</summary>
  [ObservableProperty] private double _hoveredX;

  /// <summary>The ordinate counterpart of <see cref="HoveredX"/>.</summary>
  [ObservableProperty] private double _hoveredY;

  /// <summary>The selection, ascending. What is being explained right now.</summary>
  [ObservableProperty] private IReadOnlyList<int> _selectedIndices = [];

  /// <summary>
  /// Keyboard focus: one point, the one Tab is on. The model keeps it current
  /// through <see cref="Focus"/>; <c>-1</c> is nothing focused.
  /// </summary>
  [ObservableProperty] private int _focusedIndex = -1;

  /// <summary>
  /// The visible part of the plot. Setting it to its own value raises nothing.
  /// </summary>
  [NotifyPropertyChangedFor(nameof(IsZoomed))]
  [ObservableProperty]
  private PlotViewport _viewport = PlotViewport.Full;

  /// <summary>How many rows the model holds.</summary>
  public abstract int Count { get; }

  /// <summary>Fires when <see cref="Select"/> or <see cref="ClearSelection"/> changes membership.</summary>
  public event Action? SelectionChanged;

  /// <summary>Whether any row is selected.</summary>
  public bool HasSelection => SelectedIndices.Count > 0;

  /// <summary>
  /// Whether the viewport shows less than the whole model.
  /// </summary>
  public bool IsZoomed => !Viewport.IsFull;

  /// <summary>
  /// Reads the set rather than the list, so lookup does not depend on selection size and agrees
  /// with SelectedIndices after each Publish.
  /// </summary>
  public bool IsSelected(int index) => _selected.Contains(index);

  /// <summary>Whether <paramref name="index"/> counts toward the fit: the current window.</summary>
  public bool IsActive(int index) => !_inactive.Contains(index);

  /// <summary>How many rows lie outside the window.</summary>
  public int InactiveCount => _inactive.Count;

  /// <summary>Mark the rows that lie outside the window.</summary>
  /// <remarks>
  /// Replaces any earlier marking; indices outside the model are ignored.
  /// </remarks>
  public void SetInactive(IEnumerable<int> indices)
  {
    _inactive.Clear();
    foreach (int i in indices)
      if (i >= 0 && i < Count)
        _inactive.Add(i);
    // InactiveCount is computed, so its change is raised by hand, and it is raised even when the
    // marking is unchanged.
    OnPropertyChanged(nameof(InactiveCount));
  }

  /// <summary>
  /// Clearing first makes this a replacement. Add publishes even when the new set equals the old
  /// one.
  /// </summary>
  public void Select(IEnumerable<int> indices)
  {
    _selected.Clear();
    Add(indices);
  }

  public void AddToSelection(IEnumerable<int> indices) => Add(indices);

  /// <summary>Move keyboard focus to <paramref name="index"/>, or to nothing.</summary>
  /// <remarks>
  /// An index outside the model means nothing focused. Focusing the current
  /// focus again does nothing, so no step is re-announced.
  /// </remarks>
  public void Focus(int index)
  {
    // Every out-of-range index collapses to -1, so two different invalid indices count as the same
    // "nothing focused".
    int focus = index >= 0 && index < Count ? index : -1;
    if (focus == FocusedIndex)
      return;
    // The property is set before the event fires, so FocusChanged handlers read the new focus.
    FocusedIndex = focus;
    FocusChanged?.Invoke();
  }

  /// <summary>Drop keyboard focus: the command Escape runs.</summary>
  public void ClearFocus() => Focus(-1);

  public event Action? FocusChanged;

  /// <summary>
  /// Show the whole model again.
  /// </summary>
  public void ResetView() => Viewport = PlotViewport.Full;

  public void ClearSelection()
  {
    // Returning here means clearing an empty selection raises no notification.
    if (_selected.Count == 0)
      return;
    _selected.Clear();
    Publish();
  }

  /// <summary>Record what the pointer is over.</summary>
  internal void SetHover(int index, double x, double y)
  {
    // Three separate notifications in this order: a HoveredIndex handler still sees the previous
    // coordinates.
    HoveredIndex = index;
    HoveredX = x;
    HoveredY = y;
  }

  private void Add(IEnumerable<int> indices)
  {
    foreach (int i in indices)
      if (i >= 0 && i < Count)
        _selected.Add(i);
    Publish();
  }

  private void Publish()
  {
    // A fresh list each time, so the property always raises even when the contents match,
    // ascending whatever order the indices arrived in.
    SelectedIndices = [.. _selected.Order()];
    // HasSelection is computed from SelectedIndices, so it must be raised after the list is
    // replaced.
    OnPropertyChanged(nameof(HasSelection));
    SelectionChanged?.Invoke();
  }
}
