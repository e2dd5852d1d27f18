/*
 * Defines the selectable items behind the report filter lists, which pass IsSelected straight
 * through to the base SelectionOption. A category option holds one of three states: no totals,
 * totals known to be empty, or filled totals. Filled totals carry a weight, a share of the group
 * and action-frequency segments for drawing. A facet option carries only a count.
 */
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Api.Contracts.Reports.Models;
using Belrirel.AvaloniaControls;
using Belrirel.Ui.Features.Reports.Services;
using Belrirel.Ui.Features.Reports.Table;

namespace Belrirel.Ui.Features.Reports.Filters;

public sealed partial class ReportCategoryOption<T>(T value, string displayText)
    : SelectionOption<T>(value, displayText), IReportCategoryOption
{
    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShareText))]
    private double _share;

    /// <summary>
    /// Отличает «нет данных» от нулевого веса: без этого пустая ветка в фильтре
    /// неотличима от очень узкого спота.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsEmpty))]
    private bool _hasTotals;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsEmpty))]
    private double _weight;

    /// <summary>
    /// Частоты действий в ветке. Пустой список — рисовать нечего.
    /// </summary>
    [ObservableProperty]
    private IReadOnlyList<ReportStrategySegment> _segments = System.Array.Empty<ReportStrategySegment>();

    public string ShareText => ReportFormat.Percent(Share);

    /// <summary>
    /// Empty only once totals are known. After ClearTotals, or before any totals arrive, a zero
    /// weight is not shown as empty.
    /// </summary>
    public bool IsEmpty => HasTotals && Weight <= 0;

    public void SetTotals(
        ReportCategoryTotal total,
        double groupWeight,
        IReadOnlyList<ReportAction> actions)
    {
        // DataIndex, не индекс среди видимых: скрытое действие внутри дерева оставляет
        // дырку в ActionFreqs, и придвинутый bucket назвал бы частоту чужого действия.
        var segments = new List<ReportStrategySegment>(actions.Count);
        foreach (var action in actions)
        {
            // An index outside ActionFreqs counts as zero frequency, so that action is dropped
            // instead of throwing.
            var weight = action.DataIndex >= 0 && action.DataIndex < total.ActionFreqs.Count
                ? total.ActionFreqs[action.DataIndex]
                : 0;
            if (weight > 0)
                segments.Add(new ReportStrategySegment(weight, action.Color, action.Label));
        }

        Segments = segments;
        Weight = total.Weight;
        // For example, a weight of 3 in a group of 12 gives 0.25. A group weight of zero gives 0
        // instead of dividing by zero.
        Share = groupWeight > 0 ? total.Weight / groupWeight : 0;
        // Set last so that Weight already holds its new value when this notification recomputes
        // IsEmpty.
        HasTotals = true;
    }

    /// <summary>
    /// Marks the branch as known to hold nothing, so IsEmpty becomes true. ClearTotals below
    /// instead returns to the no-data state, where IsEmpty is false.
    /// </summary>
    public void SetEmpty()
    {
        Segments = System.Array.Empty<ReportStrategySegment>();
        Weight = 0;
        Share = 0;
        HasTotals = true;
    }

    public void ClearTotals()
    {
        Segments = System.Array.Empty<ReportStrategySegment>();
        Weight = 0;
        Share = 0;
        HasTotals = false;
    }

    bool IReportCategoryOption.IsSelected
    {
        get => IsSelected;
        set => IsSelected = value;
    }
}

public sealed partial class ReportFacetOption<T>(T value, string displayText)
    : SelectionOption<T>(value, displayText), IReportFacetOption
{
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsEmpty))]
    private int _count;

    /// <summary>
    /// Only an exact zero is empty.
    /// </summary>
    public bool IsEmpty => Count == 0;

    bool IReportFacetOption.IsSelected
    {
        get => IsSelected;
        set => IsSelected = value;
    }
}
