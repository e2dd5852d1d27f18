/*
 * Builds in code the overview panel for a quiz: a scroll viewer holding the card list, the title
 * and description, the status, hand and score rows, and the author block. Nearly all content binds
 * by path to the data context's Quiz object, so the panel follows changes to that object. The
 * scroll viewer's Transporter properties are bound to named elements looked up through this
 * control's name scope. The two static helpers build the element and status bindings that the
 * panel uses more than once.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Media;
using Avalonia.Styling;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;
using Belrirel.AvaloniaTheme.Responsive;
using Belrirel.Ui.Shared.Teltetec;

namespace Belrirel.Ui.Features.Teltetec
{
	public partial class TeltetecHomeView : UserControl
	{
		private Control CreateOverviewContent()
		{
			// The null-forgiving operator only silences the warning; without an attached scope,
			// null flows into every element binding below.
			INameScope nameScope = NameScope.GetNameScope(this)!;

			var statusBadge = new BadgeStatus
			{
				HorizontalAlignment = HorizontalAlignment.Right,
				Classes = { "m" },
			};
			// Each class turns on while Quiz.Status equals its value, so a Completed status sets
			// only "success"; the three values differ, so at most one class is active at a time.
			statusBadge.BindClass("neutral", StatusEquals(TeltetecQuizStatus.NotStarted), null!);
			statusBadge.BindClass("success", StatusEquals(TeltetecQuizStatus.Completed), null!);
			statusBadge.BindClass("warning", StatusEquals(TeltetecQuizStatus.InProgress), null!);
			// These nested styles apply only to this badge and map each class to its label, so the
			// badge text follows the status without a converter.
			statusBadge.Styles.Add(new Style(x => x.OfType<BadgeStatus>())
			{
				Children =
				{
					new Style(x => x.Nesting().Class("success"))
					{
						Setters = { new Setter(BadgeStatus.TextProperty, "Completed") },
					},
					new Style(x => x.Nesting().Class("warning"))
					{
						Setters = { new Setter(BadgeStatus.TextProperty, "Unfinished") },
					},
					new Style(x => x.Nesting().Class("neutral"))
					{
						Setters = { new Setter(BadgeStatus.TextProperty, "Not started") },
					},
				},
			});

			// An element binding without a property path delivers the element itself; Large and
			// Medium share the full host, Small gets the small host, and Size tracks root's
			// ResponsiveSizing value.
			return new ScrollViewer
			{
				[!Transporter.LargeProperty] = ElementBinding(nameScope, "fullTeltetecOverviewHost"),
				[!Transporter.MediumProperty] = ElementBinding(nameScope, "fullTeltetecOverviewHost"),
				[!Transporter.SizeProperty] = new CompiledBinding(new CompiledBindingPathBuilder()
					.ElementName(nameScope, "root")
					.Property(ResponsiveSizing.SizeProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
					.Build()),
				[!Transporter.SmallProperty] = ElementBinding(nameScope, "smallTeltetecOverviewHost"),
				Content = new StackPanel
				{
					Spacing = 24,
					Children =
					{
						new ItemsControl
						{
							// The item template ignores its data argument, so each card built by
							// CreateCardItem picks up its item through the inherited data context.
							[!ItemsControl.ItemsSourceProperty] = new Binding("Quiz.Cards"),
							ItemsPanel = new FuncTemplate<Panel?>(CreateCardsItemsPanel),
							ItemTemplate = new FuncDataTemplate<object>((_, _) => CreateCardItem()),
						},
						new StackPanel
						{
							Spacing = 8,
							Children =
							{
								new TextBlock
								{
									// FindResource runs once here rather than binding, and the
									// "as" cast gives null for a missing or non-brush resource,
									// leaving the default foreground.
									Classes = { "h2" },
									Foreground = this.FindResource("BrushGreyscale050") as IBrush,
									[!TextBlock.TextProperty] = new Binding("Quiz.Title"),
									TextWrapping = TextWrapping.Wrap,
								},
								new TextBlock
								{
									Classes = { "body" },
									Foreground = this.FindResource("BrushGreyscale100") as IBrush,
									[!TextBlock.InlinesProperty] = new Binding("Quiz.Description")
									{
										Converter = BelrirelConverters.TeltetecMarkupToInlines,
									},
									TextWrapping = TextWrapping.Wrap,
								},
							},
						},
						new StackPanel
						{
							Spacing = 16,
							Children =
							{
								new Divider { Classes = { "horizontal" } },
								new DockPanel
								{
									Children =
									{
										new TextBlock
										{
											// The label docks left and the last child fills the
											// rest, where right alignment pushes the badge to the
											// far edge.
											[DockPanel.DockProperty] = Dock.Left,
											Text = "Status:",
										},
										statusBadge,
									},
								},
								new DockPanel
								{
									[!Visual.IsVisibleProperty] = new Binding("Quiz.Status")
									{
										ConverterParameter = TeltetecQuizStatus.NotStarted,
										Converter = ObjectConverters.NotEqual,
									},
									Children =
									{
										new TextBlock
										{
											// This row is hidden while Quiz.Status equals
											// NotStarted, so the decision chips appear only once
											// the quiz has begun.
											[DockPanel.DockProperty] = Dock.Left,
											Text = "Hand:",
										},
										new TeltetecDecisionChipBar
										{
											HorizontalAlignment = HorizontalAlignment.Right,
											[!TeltetecDecisionChipBar.DecisionsProperty] = new Binding("Quiz.Decisions"),
										},
									},
								},
								new DockPanel
								{
									[!Visual.IsVisibleProperty] = new Binding("Quiz.Score")
									{
										Converter = ObjectConverters.IsNotNull,
									},
									Children =
									{
										new TextBlock
										{
											// The row shows only when Quiz.Score is non-null, and
											// P0 renders a fraction as a whole percent, e.g. 0.875
											// as 88 with the culture's percent sign.
											[DockPanel.DockProperty] = Dock.Left,
											Text = "Your score:",
										},
										new TextBlock
										{
											HorizontalAlignment = HorizontalAlignment.Right,
											[!TextBlock.TextProperty] = new Binding("Quiz.Score")
											{
												StringFormat = "{0:P0}",
												FallbackValue = "-",
											},
										},
									},
								},
								new Divider { Classes = { "horizontal" } },
							},
						},
						new StackPanel
						{
							Spacing = 8,
							Children =
							{
								new StackPanel
								{
									Orientation = Orientation.Horizontal,
									Spacing = 8,
									Children =
									{
										new Border
										{
											// A corner radius at least half the 32-pixel size,
											// with clipping on, crops the avatar to a circle.
											Width = 32,
											Height = 32,
											ClipToBounds = true,
											CornerRadius = new CornerRadius(32),
											Child = new Image
											{
												Width = 32,
												Height = 32,
												[!Image.SourceProperty] = new Binding("Quiz.AuthorAvatar"),
											},
										},
										new TextBlock
										{
											VerticalAlignment = VerticalAlignment.Center,
											Classes = { "h5" },
											Foreground = this.FindResource("BrushGreyscale050") as IBrush,
											[!TextBlock.TextProperty] = new Binding("Quiz.AuthorName"),
										},
									},
								},
								new TextBlock
								{
									Classes = { "body-small" },
									Foreground = this.FindResource("BrushGreyscale100") as IBrush,
									[!TextBlock.TextProperty] = new Binding("Quiz.AuthorDescription"),
									TextWrapping = TextWrapping.Wrap,
								},
							},
						},
					},
				},
			};
		}

		private static CompiledBinding ElementBinding(INameScope nameScope, string elementName)
		{
			// The path ends at the named element, so the target receives that element instance.
			return new CompiledBinding(new CompiledBindingPathBuilder().ElementName(nameScope, elementName).Build());
		}

		private static Binding StatusEquals(TeltetecQuizStatus status)
		{
			// The Equal converter compares Quiz.Status to the parameter, yielding true only for
			// the given status.
			return new Binding("Quiz.Status")
			{
				Converter = ObjectConverters.Equal,
				ConverterParameter = status,
			};
		}
	}
}
