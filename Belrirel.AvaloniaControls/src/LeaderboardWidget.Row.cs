/*
 * Builds one leaderboard entry in code as a rounded, bordered row holding a three-column grid of
 * rank, name and score text. Each text, and the row's "even-row" style class, is bound by property
 * name to whatever item is set as the row's data context.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Animation.Easings;
using Avalonia.Rendering.Composition;
using Avalonia.Rendering.Composition.Animations;
using System.Numerics;
using Avalonia.Collections;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace Belrirel.AvaloniaControls;

public partial class LeaderboardWidget : UserControl
{
	/// <summary>
	/// Builds a single leaderboard row: rank, name and score.
	/// </summary>
	private static Control BuildLeaderboardRow()
	{
		var row = new Border
		{
			Padding = new Thickness(10, 8, 10, 8),
			Margin = new Thickness(0, 2, 0, 2),
			CornerRadius = new CornerRadius(6),
			BorderBrush = new ImmutableSolidColorBrush(0x20FFFFFF),
			MinHeight = 55,
			BorderThickness = new Thickness(1),
			HorizontalAlignment = HorizontalAlignment.Stretch
		};
		row.Classes.Add("leaderboard-row");
		// The "even-row" class is added or removed as the bound IsEven value changes, so styles
		// can give alternate rows their own look.
		row.BindClass("even-row", new Binding("IsEven"), null);

		// Columns share width 1:2:1. In a grid 400 wide, the name column gets 200 and rank and
		// score get 100 each.
		var grid = new Grid
		{
			ColumnDefinitions = new ColumnDefinitions("*,2*,*")
		};
		row.Child = grid;

		var rankText = new TextBlock
		{
			FontSize = 16,
			HorizontalAlignment = HorizontalAlignment.Left,
			Margin = new Thickness(12, 0, 0, 0),
			VerticalAlignment = VerticalAlignment.Center
		};
		Grid.SetColumn(rankText, 0);
		rankText.Bind(TextBlock.TextProperty, new Binding("Rank"));
		grid.Children.Add(rankText);

		var nameText = new TextBlock
		{
			HorizontalAlignment = HorizontalAlignment.Left,
			VerticalAlignment = VerticalAlignment.Center
		};
		Grid.SetColumn(nameText, 1);
		nameText.Bind(TextBlock.TextProperty, new Binding("Name"));
		grid.Children.Add(nameText);

		var scoreText = new TextBlock
		{
			VerticalAlignment = VerticalAlignment.Center,
			HorizontalAlignment = HorizontalAlignment.Right
		};
		Grid.SetColumn(scoreText, 2);
		// Score passes through ScoreFormat before display, while Rank and Name are shown as given.
		scoreText.Bind(TextBlock.TextProperty, new Binding("Score") { StringFormat = ScoreFormat });
		grid.Children.Add(scoreText);

		return row;
	}
}
