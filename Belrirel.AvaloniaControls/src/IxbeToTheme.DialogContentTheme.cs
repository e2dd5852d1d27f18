/*
 * Builds, in code, the control theme that gives DialogContent its look: default property values, a
 * template factory, one frame style per placement and margin styles for the header and footer
 * presenters. CreateDialogContentTheme registers BuildDialogContentTemplate as the template. Its
 * nested styles then reach into the built tree by type and by the part names the builder gives and
 * registers, so a part name must match on both sides. The template reads the control only through
 * template bindings: Header, Title, Subtitle, the commands and Footer each decide which parts are
 * visible.
 */
#region

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;

using Belrirel.AvaloniaTheme;
using Belrirel.Ui.Shared.Dialogs;

#endregion

namespace Belrirel.AvaloniaControls;

public partial class IxbeToTheme : Styles {
	/// <summary>
	///     The <see cref="DialogContent" /> theme: the template below, and for each placement the
	///     alignment, corners and border of its frame (PART_Frame).
	/// </summary>
	internal static ControlTheme CreateDialogContentTheme() {
		// Setters in a ControlTheme are defaults, so a value set on the DialogContent itself or by
		// a later style wins over them.
		var theme = new ControlTheme(typeof(DialogContent));
		// A dynamic resource follows theme changes at run time; the frame takes this brush through
		// its template binding on Background.
		theme.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale800")));
		theme.Add(new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
		theme.Add(new Setter(DialogContent.ContentPaddingProperty, new DynamicResourceExtension("DialogContentPadding")));
		// A fixed 400 rather than a resource, unlike the padding above it.
		theme.Add(new Setter(DialogContent.DrawerWidthProperty, 400d));
		// The factory runs each time the template is applied and gets that template's name scope.
		// It ignores the templated control, so every link to the control goes through bindings
		// made in the builder.
		theme.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<DialogContent>((_, scope) => BuildDialogContentTemplate(scope))));

		// Passed as an object, so CreateFrameStyle takes either this resource reference or a
		// literal CornerRadius.
		var radius = new DynamicResourceExtension("DialogCornerRadius");
		// Panels and sheets round only their two top corners.
		var panelRadius = new CornerRadius(16, 16, 0, 0);
		// Popup and Drawer pass no border thickness, so their frame keeps whatever BorderThickness
		// DialogFrame gets elsewhere, while the other three placements zero it.
		theme.Add(CreateFrameStyle(DialogPlacement.Popup, HorizontalAlignment.Center, VerticalAlignment.Center, radius, null));
		// A drawer hugs the right edge at full height.
		theme.Add(CreateFrameStyle(DialogPlacement.Drawer, HorizontalAlignment.Right, VerticalAlignment.Stretch, radius, null));
		// Viewport fills the whole area with square corners and no border.
		theme.Add(CreateFrameStyle(DialogPlacement.Viewport, HorizontalAlignment.Stretch, VerticalAlignment.Stretch, new CornerRadius(0), new Thickness(0)));
		theme.Add(CreateFrameStyle(DialogPlacement.Panel, HorizontalAlignment.Stretch, VerticalAlignment.Stretch, panelRadius, new Thickness(0)));
		// A sheet spans the width and sits on the bottom edge, with its height taken from its
		// content.
		theme.Add(CreateFrameStyle(DialogPlacement.Sheet, HorizontalAlignment.Stretch, VerticalAlignment.Bottom, panelRadius, new Thickness(0)));

		// Nesting().Template() matches inside the template of the DialogContent being styled, so
		// these styles affect only its own parts.
		var header = new Style(x => x.Nesting().Template().OfType<ContentPresenter>().Name("PART_HeaderPresenter"));
		// The header presenter only shows when Header is set, so this 20 above and below never
		// applies to the title block.
		header.Add(new Setter(Layoutable.MarginProperty, new Thickness(0, 20, 0, 20)));
		theme.Add(header);
		var footer = new Style(x => x.Nesting().Template().OfType<ContentPresenter>().Name("PART_FooterPresenter"));
		// Gives 20 on the left, right and bottom, on top of the footer border's own 16 top margin
		// and EdgePadding.
		footer.Add(new Setter(Layoutable.MarginProperty, new Thickness(20, 0, 20, 20)));
		theme.Add(footer);
		// After the plain footer style, so the stretch-footer class replaces its margin.
		var stretchFooter = new Style(x => x.Nesting().Class("stretch-footer").Template().OfType<ContentPresenter>().Name("PART_FooterPresenter"));
		stretchFooter.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
		// With the class, the footer presenter keeps only a 4 top margin, so it loses the 20 side
		// and bottom insets of the plain style.
		stretchFooter.Add(new Setter(Layoutable.MarginProperty, new Thickness(0, 4, 0, 0)));
		theme.Add(stretchFooter);
		return theme;
	}

	/// <summary>
	/// The selector matches only while Placement equals the given value, so at most one of these
	/// styles applies to the frame at a time. A placement without a style leaves the frame at
	/// DialogFrame's own alignment and corners.
	/// </summary>
	private static Style CreateFrameStyle(DialogPlacement placement, HorizontalAlignment horizontal, VerticalAlignment vertical, object cornerRadius, Thickness? borderThickness) {
		var style = new Style(x => x.Nesting().PropertyEquals(DialogContent.PlacementProperty, placement).Template().OfType<DialogFrame>().Name("PART_Frame"));
		style.Add(new Setter(Layoutable.HorizontalAlignmentProperty, horizontal));
		style.Add(new Setter(Layoutable.VerticalAlignmentProperty, vertical));
		style.Add(new Setter(TemplatedControl.CornerRadiusProperty, cornerRadius));
		// A null thickness adds no setter at all, which is different from setting zero.
		if (borderThickness is { } thickness) {
			style.Add(new Setter(TemplatedControl.BorderThicknessProperty, thickness));
		}
		return style;
	}

	/// <summary>
	///     Builds the template tree of <see cref="DialogContent" />: a <see cref="DialogFrame" />
	///     (PART_Frame) holding a three-row grid with the header, the body presenter and the
	///     footer presenter, which collapses when the footer is null.
	/// </summary>
	internal static Control BuildDialogContentTemplate(INameScope nameScope) {
		// The Name is what the style selectors match, and the scope registration lets lookups by
		// name find the part; each named part below does both.
		var frame = new DialogFrame { Name = "PART_Frame" };
		nameScope.Register("PART_Frame", frame);
		// Width comes from FrameWidth, not from the control's own Width, so the visible frame can
		// be narrower than the area the DialogContent covers. The min and max widths pass straight
		// through.
		frame[!Layoutable.WidthProperty] = new TemplateBinding(DialogContent.FrameWidthProperty);
		frame[!Layoutable.MinWidthProperty] = new TemplateBinding(Layoutable.MinWidthProperty);
		frame[!Layoutable.MaxWidthProperty] = new TemplateBinding(Layoutable.MaxWidthProperty);
		// ContentPadding pads the whole frame, body included: Avalonia 11's ScrollViewer leaves its
		// Padding out of the measure, so an edge padding on a body's ScrollViewer cut off its last line.
		frame[!TemplatedControl.PaddingProperty] = new TemplateBinding(DialogContent.ContentPaddingProperty);
		frame[!TemplatedControl.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);

		var layout = new Grid();
		frame.Content = layout;
		// Auto, star, auto: under a height limit, the header and footer keep their size and only
		// the body row shrinks.
		layout.RowDefinitions = new RowDefinitions {
			new RowDefinition(new GridLength(0, GridUnitType.Auto)),
			new RowDefinition(new GridLength(1, GridUnitType.Star)),
			new RowDefinition(new GridLength(0, GridUnitType.Auto)),
		};

		// Header row: cancel button, custom header or the title block with the close button.
		var header = new Grid();
		// With no row set, the header grid lands in row 0.
		layout.Children.Add(header);
		// EdgePadding is added inside the frame's ContentPadding, so the header and footer sit
		// further in than the body.
		header[!Layoutable.MarginProperty] = new TemplateBinding(DialogContent.EdgePaddingProperty);
		header.ColumnDefinitions = new ColumnDefinitions {
			new ColumnDefinition(new GridLength(0, GridUnitType.Auto)),
			new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
		};

		// Left in column 0, the auto column, which takes no width while the button is hidden.
		var cancelButton = new CloseButton();
		header.Children.Add(cancelButton);
		cancelButton.SetValue(Layoutable.MarginProperty, new Thickness(0, 0, 10, 0), BindingPriority.Template);
		cancelButton.Classes.Add("xs");
		cancelButton[!Button.CommandProperty] = new TemplateBinding(DialogContent.CancelCommandProperty);
		// IsCancel lets the Escape key activate the button, which runs CancelCommand.
		cancelButton.SetValue(Button.IsCancelProperty, true, BindingPriority.Template);
		cancelButton[!Visual.IsVisibleProperty] = new TemplateBinding(DialogContent.CancelCommandProperty) { Converter = ObjectConverters.IsNotNull };
		// A ZIndex of 1 draws the button above the other children of the header grid where they
		// overlap.
		cancelButton.SetValue(Visual.ZIndexProperty, 1, BindingPriority.Template);

		var headerPresenter = new ContentPresenter { Name = "PART_HeaderPresenter" };
		header.Children.Add(headerPresenter);
		nameScope.Register("PART_HeaderPresenter", headerPresenter);
		// The header presenter and the title block share column 1. Their visibility tests Header
		// with IsNotNull and IsNull, so exactly one of them shows.
		headerPresenter.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
		headerPresenter[!ContentPresenter.ContentProperty] = new TemplateBinding(DialogContent.HeaderProperty);
		headerPresenter[!Visual.IsVisibleProperty] = new TemplateBinding(DialogContent.HeaderProperty) { Converter = ObjectConverters.IsNotNull };

		var titleHeader = new Grid { Name = "PART_TitleHeader" };
		header.Children.Add(titleHeader);
		nameScope.Register("PART_TitleHeader", titleHeader);
		titleHeader.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
		titleHeader.ColumnDefinitions = new ColumnDefinitions {
			new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
			new ColumnDefinition(new GridLength(0, GridUnitType.Auto)),
		};
		titleHeader[!Visual.IsVisibleProperty] = new TemplateBinding(DialogContent.HeaderProperty) { Converter = ObjectConverters.IsNull };

		var titlePanel = new StackPanel();
		titleHeader.Children.Add(titlePanel);
		titlePanel.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
		titlePanel.SetValue(StackPanel.SpacingProperty, 2d, BindingPriority.Template);

		var title = new TextBlock { Name = "PART_Title" };
		titlePanel.Children.Add(title);
		nameScope.Register("PART_Title", title);
		title.SetValue(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat, BindingPriority.Template);
		title.SetValue(TextBlock.FontSizeProperty, 22d, BindingPriority.Template);
		title.SetValue(TextBlock.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);
		// A resource observable keeps the brush current when resources change; Bind sets it at
		// local priority.
		title.Bind(TextBlock.ForegroundProperty, title.GetResourceObservable("BrushGreyscale050"));
		title[!TextBlock.TextProperty] = new TemplateBinding(DialogContent.TitleProperty);
		title.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
		// A null or empty Title hides the text block, so it neither takes space nor adds
		// StackPanel spacing.
		title[!Visual.IsVisibleProperty] = new TemplateBinding(DialogContent.TitleProperty) { Converter = StringConverters.IsNotNullOrEmpty };

		var subtitle = new TextBlock { Name = "PART_Subtitle" };
		titlePanel.Children.Add(subtitle);
		nameScope.Register("PART_Subtitle", subtitle);
		subtitle.SetValue(TextBlock.FontFamilyProperty, GlobalFonts.Montserrat, BindingPriority.Template);
		subtitle.SetValue(TextBlock.FontSizeProperty, 13d, BindingPriority.Template);
		subtitle.Bind(TextBlock.ForegroundProperty, subtitle.GetResourceObservable("BrushGreyscale300"));
		subtitle[!TextBlock.TextProperty] = new TemplateBinding(DialogContent.SubtitleProperty);
		subtitle.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap, BindingPriority.Template);
		subtitle[!Visual.IsVisibleProperty] = new TemplateBinding(DialogContent.SubtitleProperty) { Converter = StringConverters.IsNotNullOrEmpty };

		var closeButton = new CloseButton { Name = "PART_CloseButton" };
		titleHeader.Children.Add(closeButton);
		nameScope.Register("PART_CloseButton", closeButton);
		// Top alignment keeps the button beside the first line when the title wraps to several
		// lines.
		closeButton.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
		closeButton.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Top, BindingPriority.Template);
		closeButton.Classes.Add("s");
		closeButton[!Button.CommandProperty] = new TemplateBinding(DialogContent.CloseCommandProperty);
		closeButton.SetValue(ContentControl.ContentProperty, "avares://Belrirel.AvaloniaTheme/Assets/Icons/interface-delete-1--remove-add-button-buttons-delete--Streamline-Core.svg", BindingPriority.Template);
		closeButton[!Visual.IsVisibleProperty] = new TemplateBinding(DialogContent.CloseCommandProperty) { Converter = ObjectConverters.IsNotNull };

		// Body row.
		var body = new Border();
		layout.Children.Add(body);
		// Row 1 is the star row, so the body takes the height the header and footer leave.
		body.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
		body.SetValue(Layoutable.MarginProperty, new Thickness(0, 16, 0, 0), BindingPriority.Template);

		var bodyPresenter = new ContentPresenter { Name = "PART_BodyPresenter" };
		body.Child = bodyPresenter;
		nameScope.Register("PART_BodyPresenter", bodyPresenter);
		// The content alignments pass through from the control, where the theme stretches
		// horizontal alignment by default.
		bodyPresenter[!ContentPresenter.HorizontalContentAlignmentProperty] = new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty);
		bodyPresenter[!ContentPresenter.VerticalContentAlignmentProperty] = new TemplateBinding(ContentControl.VerticalContentAlignmentProperty);
		bodyPresenter[!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty);

		// Footer row, shown only when a footer is set.
		var footer = new Border();
		layout.Children.Add(footer);
		// Hidden, the footer border takes no height in its auto row, and its 16 top margin goes
		// with it.
		footer.SetValue(Grid.RowProperty, 2, BindingPriority.Template);
		footer.SetValue(Layoutable.MarginProperty, new Thickness(0, 16, 0, 0), BindingPriority.Template);
		footer[!Decorator.PaddingProperty] = new TemplateBinding(DialogContent.EdgePaddingProperty);
		footer[!Visual.IsVisibleProperty] = new TemplateBinding(DialogContent.FooterProperty) { Converter = ObjectConverters.IsNotNull };

		var footerPresenter = new ContentPresenter { Name = "PART_FooterPresenter" };
		footer.Child = footerPresenter;
		nameScope.Register("PART_FooterPresenter", footerPresenter);
		// Centred by default, so a narrow footer sits in the middle of the row.
		footerPresenter.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
		footerPresenter[!ContentPresenter.ContentProperty] = new TemplateBinding(DialogContent.FooterProperty);

		// The frame is the template's root, so PART_Frame is what the placement styles size and
		// place.
		return frame;
	}
}
