/*
 * Builds Avalonia control themes and styles in C# for a theme derived from Styles: a plain content
 * page, a page with a scrolling body and a sticky header, a page header bar with a chevron button
 * on the left, and a sheet with rounded top corners over a scrim. Each method assembles its object
 * tree in a single expression, pairing Setters with ControlTemplates whose named PART_ elements
 * take their values from the templated control, either by TemplateBinding or by a Binding whose
 * source is the TemplatedParent. Brushes, paddings and margins come from keyed values that
 * Resource returns, so the look follows whatever those keys hold. The methods keep no fields of
 * their own and can run in any order.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Svg.Skia;

namespace Belrirel.AvaloniaControls;

public partial class BelrirelTheme : Styles
{
    /// <summary>
    /// Builds the ScrollableContentPage theme. A root Panel holds the ScrollViewer and then the
    /// left button as overlapping children, so the button sits above the scrolled area at the top
    /// and does not move when the content scrolls. The button runs LeftButtonCommand and shows only
    /// while HasLeftButton is true. Its Svg Path is a full avares URI, and Height 25 sets the icon
    /// size.
    /// </summary>
    private void StickyPageTemplate()
    {
        // With TargetType set to ScrollableContentPage, the TemplateBindings below can read that
        // control's own properties, such as InlineHeader, StickyHeader and StickyHeaderHeight.
        var toAdd = new ControlTheme()
        {
            TargetType = typeof(ScrollableContentPage),
            Setters =
            {
                new Setter
                {
                    // This is only a default brush from the SurfaceBrush key. A value set directly
                    // on the page still wins, because theme setters rank below local values.
                    Property = ScrollableContentPage.StickyHeaderBackgroundProperty,
                    Value = this.Resource("SurfaceBrush")
                },
                new Setter
                {
                    Property = TemplatedControl.TemplateProperty,
                    Value = new ControlTemplate
                    {
                        Content = new Panel
                        {
                            Children =
                            {
                                new ScrollViewer
                                {
                                    // Inside the scroll area, a Panel rather than a stack holds
                                    // two children. Both start at the top-left, and the later
                                    // sticky header paints over the start of the stacked content.
                                    // The sticky header takes its height from StickyHeaderHeight,
                                    // aligns to the top, and binds its background and box shadow
                                    // to StickyHeaderBackground and TitleShadow. Its padding comes
                                    // from the StickyHeaderPadding key.
                                    Name = "PART_ScrollViewer",
                                    Content = new Panel()
                                    {
                                        Children =
                                        {
                                            new StackPanel
                                            {
                                                // The inline header comes first and the main content
                                                // sits under it, so the inline header scrolls away
                                                // with the content. Because its margin is written as
                                                // a [!...] entry, the InlineHeaderMargin value is
                                                // applied as a binding rather than copied in once.
                                                Children =
                                                {
                                                    new ContentPresenter()
                                                    {
                                                        Name = "PART_InlineHeader",
                                                        [!Layoutable.MarginProperty] = this.Resource("InlineHeaderMargin"),
                                                        [!ContentPresenter.ContentProperty] = new TemplateBinding(ScrollableContentPage.InlineHeaderProperty),
                                                    },
                                                    new ContentPresenter
                                                    {
                                                        Name = "PART_MainContent",
                                                        [!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty)
                                                    }
                                                },
                                            },
                                            new ContentPresenter()
                                            {
                                                Name = "PART_StickyHeader",
                                                [!Layoutable.HeightProperty] = new TemplateBinding(ScrollableContentPage.StickyHeaderHeightProperty),
                                                [!ContentPresenter.PaddingProperty] = this.Resource("StickyHeaderPadding"),
                                                VerticalAlignment = VerticalAlignment.Top,
                                                [!ContentPresenter.BackgroundProperty] =
                                                    new TemplateBinding(ScrollableContentPage.StickyHeaderBackgroundProperty),
                                                [!ContentPresenter.BoxShadowProperty] =
                                                    new TemplateBinding(ScrollableContentPage.TitleShadowProperty),
                                                [!ContentPresenter.ContentProperty] =
                                                    new TemplateBinding(ScrollableContentPage.StickyHeaderProperty)
                                            },
                                        }
                                    }
                                },
                                new Button
                                {
                                    VerticalAlignment = VerticalAlignment.Top,
                                    Classes = { "btn-clear" },
                                    [!Button.CommandProperty] = new TemplateBinding(ScrollableContentPage.LeftButtonCommandProperty),
                                    [!Visual.IsVisibleProperty] = new TemplateBinding(ScrollableContentPage.HasLeftButtonProperty),
                                    Content = new Svg(new Uri("avares://Belrirel.AvaloniaControls/"))
                                    {
                                        Height = 25,
                                        Path = "avares://Belrirel.AvaloniaControls/Assets/Icons/chevron-left.svg"
                                    }
                                }
                            }
                        }
                    }
                }
            }
        };
    }

    /// <summary>
    /// Builds the PageHeader theme. A Border draws the header's own Background, BorderBrush,
    /// BorderThickness and TitleShadow, with padding taken from the PageHeaderPadding key.
    /// </summary>
    private void PageHeaderTemplate()
    {
        var s = new ControlTheme()
        {
            TargetType = typeof(PageHeader),
            Setters =
            {
                new Setter
                {
                    // The Border keeps ClipToBounds false, so nothing is cut off at its edges,
                    // while the inner DockPanel sets it true and clips its own children to its
                    // area.
                    Property = TemplatedControl.TemplateProperty,
                    Value = new ControlTemplate
                    {
                        Content = new Border()
                        {
                            [!Decorator.PaddingProperty] = this.Resource("PageHeaderPadding"),
                            [!Border.BackgroundProperty] =
                                new TemplateBinding(TemplatedControl.BackgroundProperty),
                            [!Border.BorderBrushProperty] =
                                new TemplateBinding(TemplatedControl.BorderBrushProperty),
                            [!Border.BorderThicknessProperty] =
                                new TemplateBinding(TemplatedControl.BorderThicknessProperty),
                            [!Border.BoxShadowProperty] =
                                new TemplateBinding(PageHeader.TitleShadowProperty),
                            ClipToBounds = false,
                            Child = new DockPanel
                            {
                                ClipToBounds = true,
                                Children =
                                {
                                    new Button
                                    {
                                        // The button docks to the left. The content presenter, as
                                        // the last child, takes the remaining width, because
                                        // DockPanel fills the leftover space with its last child
                                        // by default. When HasLeftButton is false, the hidden
                                        // button takes no space, and the content then starts at
                                        // the left edge inside the padding.
                                        VerticalAlignment = VerticalAlignment.Top,
                                        Classes = { "btn-clear" },
                                        [!Button.CommandProperty] = new TemplateBinding(PageHeader.LeftButtonCommandProperty),
                                        [DockPanel.DockProperty] = Dock.Left,
                                        [!Visual.IsVisibleProperty] = new TemplateBinding(PageHeader.HasLeftButtonProperty),
                                        Content = new Svg(new Uri("avares://Belrirel.AvaloniaControls/"))
                                        {
                                            Height = 25,
                                            Path = "avares://Belrirel.AvaloniaControls/Assets/Icons/chevron-left.svg"
                                        }
                                    },
                                    new ContentPresenter()
                                    {
                                        Name = "PART_HeaderContent",
                                        [!ContentPresenter.ContentProperty] =
                                            new TemplateBinding(ContentControl.ContentProperty)
                                    },
                                }
                            }
                        },
                    }
                }
            }
        };
    }

    /// <summary>
    /// Builds the ContentPage theme. A DockPanel puts a header presenter at the top and fills the
    /// rest with a Panel, in which a DisplayHeader is layered over the main content.
    /// </summary>
    private void PageTemplate()
    {
        var toAdd = new ControlTheme()
        {
            TargetType = typeof(ContentPage),
            Setters =
            {
                new Setter()
                {
                    Property = TemplatedControl.TemplateProperty,
                    Value = new ControlTemplate
                    {
                        Content = new DockPanel
                        {
                            Children =
                            {
                                new ContentPresenter
                                {
                                    // Dock.Top gives this presenter its desired height at the top.
                                    // The Panel that follows is the last child, so it takes all
                                    // the space below.
                                    [DockPanel.DockProperty] = Dock.Top,
                                    Name = "PART_HeaderContent",
                                    [!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty),
                                },
                                new Panel
                                {
                                    Children =
                                    {
                                        new ContentPresenter()
                                        {
                                            // DisplayHeader is added after the main presenter in
                                            // the same Panel, so it is drawn over it. Its Header
                                            // is wired through Bind with
                                            // DisplayPage.HeaderProperty rather than through a
                                            // TemplateBinding.
                                            Name = "PART_MainContent",
                                            [!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty),
                                        },
                                        new DisplayHeader()
                                        {
                                            [!DisplayHeader.HeaderProperty] = this.Bind(DisplayPage.HeaderProperty),
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        };
    }

    /// <summary>
    /// Builds the Sheet theme together with two selector styles for parts of its template,
    /// PART_Panel and PART_Skrim.
    /// </summary>
    private void SheetTemplate()
    {
        // The selector matches a Panel named PART_Panel inside the template of a Panel. It turns
        // on ClipToBounds, so anything that extends past that panel's area is cut off.
        var panel = new Style(s => s.OfType<Panel>().Template().Name("PART_Panel"))
        {
            Setters =
            {
                new Setter(Panel.ClipToBoundsProperty, true),
            }
        };
        
        // The scrim part gets an arrow cursor and a solid brush. 0xFF000000 is read as ARGB, so
        // alpha FF with zero red, green and blue gives opaque black.
        var skrim = new Style(s => s.OfType<Panel>().Template().Name("PART_Skrim"))
        {
            Setters =
            {
                new Setter(Panel.CursorProperty, new Cursor(StandardCursorType.Arrow)),
                new Setter(Panel.BackgroundProperty, new SolidColorBrush(Color.FromUInt32(0xFF000000)))
            }
        };

        // CornerRadius takes top-left, top-right, bottom-right and bottom-left in that order. (10,
        // 10, 0, 0) therefore rounds only the two top corners. Background and the scrim brush
        // default to the SurfaceContainerBrush and SheetSkrimBackground keys.
        var toAdd = new ControlTheme()
        {
            TargetType = typeof(Sheet),
            Setters =
            {
                new Setter(Sheet.CornerRadiusProperty, new CornerRadius(10, 10, 0, 0)),
                new Setter
                {
                    Property = Sheet.BackgroundProperty,
                    Value = this.Resource("SurfaceContainerBrush")
                },
                new Setter
                {
                    Property = Sheet.SkrimBackgroundProperty,
                    Value = this.Resource("SheetSkrimBackground")
                },
                new Setter
                {
                    Property = TemplatedControl.TemplateProperty,
                    Value = new ControlTemplate
                    {
                        Content = new Panel()
                        {
                            Name = "PART_Panel",
                            Children =
                            {
                                new Panel()
                                {
                                    // These are Bindings with a TemplatedParent source, and each
                                    // Path comes from nameof. Renaming a Sheet property therefore
                                    // fails at compile time instead of silently breaking the path.
                                    // Both the scrim and the content presenter bind IsVisible to
                                    // IsOpen, so closing the sheet hides both at once. The scrim's
                                    // opacity follows SkrimOpacity. The presenter copies the
                                    // Sheet's own alignments, so a Sheet with VerticalAlignment
                                    // Bottom places its content at the bottom of PART_Panel. Its
                                    // padding comes from ContentPadding and its box shadow from
                                    // Shadow.
                                    Name = "PART_Skrim",
                                    [!Panel.BackgroundProperty] = new Binding()
                                    {
                                        Path = nameof(Sheet.SkrimBackground),
                                        RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                                    },
                                    [!Panel.OpacityProperty] = new Binding()
                                    {
                                        Path = nameof(Sheet.SkrimOpacity),
                                        RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                                    },
                                    [!Visual.IsVisibleProperty] = new Binding()
                                    {
                                        Path = nameof(Sheet.IsOpen),
                                        RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent),
                                        
                                    },
                                },
                                new ContentPresenter()
                                {
                                    ClipToBounds = true,
                                    [!ContentPresenter.BackgroundProperty] = new Binding()
                                    {
                                        Path = nameof(Sheet.Background),
                                        RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                                    },
                                    [!ContentPresenter.BorderThicknessProperty] = new Binding()
                                    {
                                        Path = nameof(Sheet.BorderThickness),
                                        RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                                    },
                                    [!ContentPresenter.BorderBrushProperty] = new Binding()
                                    {
                                        Path = nameof(Sheet.BorderBrush),
                                        RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                                    },
                                    [!ContentPresenter.CornerRadiusProperty] = new Binding()
                                    {
                                        Path = nameof(Sheet.CornerRadius),
                                        RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                                    },
                                    [!ContentPresenter.VerticalAlignmentProperty] = new Binding()
                                    {
                                        Path = nameof(Sheet.VerticalAlignment),
                                        RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                                    },
                                    [!ContentPresenter.HorizontalAlignmentProperty] = new Binding()
                                    {
                                        Path = nameof(Sheet.HorizontalAlignment),
                                        RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                                    },
                                    [!ContentPresenter.PaddingProperty] = new Binding()
                                    {
                                        Path = nameof(Sheet.ContentPadding),
                                        RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                                    },
                                    [!ContentPresenter.BoxShadowProperty] = new Binding()
                                    {
                                        Path = nameof(Sheet.Shadow),
                                        RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                                    },
                                    [!ContentPresenter.IsVisibleProperty] = new Binding()
                                    {
                                        Path = nameof(Sheet.IsOpen),
                                        RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent),
                                    },
                                    [!ContentPresenter.ContentProperty] = new Binding()
                                    {
                                        Path = nameof(Sheet.Content),
                                        RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                                    }
                                }
                            }
                        }
                    }
                },
            }
        };
    }

    /// <summary>
    /// Builds a style that takes the sticky header's padding from the page instead of from a fixed
    /// resource.
    /// </summary>
    private void StickyHeaderPadding()
    {
        // The selector matches any ContentPresenter named PART_StickyHeader. Its padding is bound
        // to StickyHeaderWithHazePadding on the templated parent, so the padding changes whenever
        // that property changes on the ScrollableContentPage.
        var stickyHeaderPadding = new Style(s => s.OfType<ContentPresenter>().Name("PART_StickyHeader"))
        {
            Setters =
            {
                new Setter(ContentPresenter.PaddingProperty, new Binding()
                {
                    Path = nameof(ScrollableContentPage.StickyHeaderWithHazePadding),
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                })
            }
        };
    }
}
