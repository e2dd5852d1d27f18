/*
 * Holds a fixed list of scatter points and works out the data rectangle a plot should cover.
 * Bounds uses SharedBounds when it is set; otherwise it measures the points once and caches the
 * result, skipping non-finite coordinates and padding each axis with PlotScale.Pad. Union merges
 * several models' Bounds into one enclosing box. Empty input falls back to the unit box 0..1 on
 * both axes.
 */
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.AvaloniaControls.Plots;

// A flat buffer of scatter points in data coordinates. The ObservableProperties
// are view configuration: axis titles and axis formatting.
public sealed partial class ScatterPlotModel : PlotModel
{
	private PlotBounds? _bounds;

	public ScatterPlotModel(IReadOnlyList<ScatterPoint> points) => Points = points;

	public IReadOnlyList<ScatterPoint> Points { get; }

	public override int Count => Points.Count;

	// When several plots render as a linked group, each one carries the group's
	// shared bounds here. When unset, Bounds measures this plot's own points instead.
	public PlotBounds? SharedBounds { get; set; }

	/// <summary>
	/// Measure runs at most once per model, on the first read while SharedBounds is null, and later
	/// reads reuse _bounds.
	/// </summary>
	public PlotBounds Bounds => SharedBounds ?? (_bounds ??= Measure());

	public static PlotBounds Union(IReadOnlyList<ScatterPlotModel> plots)
	{
		if (plots.Count == 0)
			return new PlotBounds(MinX: 0, MaxX: 1, MinY: 0, MaxY: 1);

		// Seeding from the first plot avoids sentinel values; for example, X ranges 0..2 and 1..4
		// merge to 0..4.
		var union = plots[0].Bounds;
		var (minX, maxX, minY, maxY) = (union.MinX, union.MaxX, union.MinY, union.MaxY);

		for (var i = 1; i < plots.Count; i++)
		{
			var bounds = plots[i].Bounds;
			minX = Math.Min(minX, bounds.MinX);
			maxX = Math.Max(maxX, bounds.MaxX);
			minY = Math.Min(minY, bounds.MinY);
			maxY = Math.Max(maxY, bounds.MaxY);
		}

		return new PlotBounds(minX, maxX, minY, maxY);
	}

	private PlotBounds Measure()
	{
		if (Points.Count == 0)
			return new PlotBounds(MinX: 0, MaxX: 1, MinY: 0, MaxY: 1);

		var minX = double.MaxValue;
		var maxX = double.MinValue;
		var minY = double.MaxValue;
		var maxY = double.MinValue;

		foreach (var point in Points)
		{
			// NaN or infinite coordinates are skipped so that one bad point cannot stretch an axis
			// to infinity.
			if (!double.IsFinite(point.X) || !double.IsFinite(point.Y))
				continue;

			minX = Math.Min(minX, point.X);
			maxX = Math.Max(maxX, point.X);
			minY = Math.Min(minY, point.Y);
			maxY = Math.Max(maxY, point.Y);
		}

		// Only true when no point had finite coordinates, since the sentinels were never replaced.
		if (minX > maxX)
			return new PlotBounds(MinX: 0, MaxX: 1, MinY: 0, MaxY: 1);

		return new PlotBounds(
			MinX: minX - PlotScale.Pad(minX, maxX),
			MaxX: maxX + PlotScale.Pad(minX, maxX),
			MinY: minY - PlotScale.Pad(minY, maxY),
			MaxY: maxY + PlotScale.Pad(minY, maxY));
	}

	[ObservableProperty] private PlotAxisFormat? _xFormat;
	[ObservableProperty] private PlotAxisFormat? _yFormat;

	[ObservableProperty]
	private string _xLabel = string.Empty;

	[ObservableProperty]
	private string _yLabel = string.Empty;
}

public readonly record struct ScatterPoint(
	double X,
	double Y,
	Color? Color = null,
	double Opacity = 1.0);

public readonly record struct PlotBounds(
	double MinX,
	double MaxX,
	double MinY,
	double MaxY)
{
	public double RangeX => MaxX - MinX;
	public double RangeY => MaxY - MinY;
}
