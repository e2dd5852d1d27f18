/*
 * Builds a phone-sized report screen as one Avalonia control tree and returns its outer Border as
 * an object. Build_21 creates the combo matrix first so a class binding can be attached to it. It
 * then nests the matrix in a three-row grid: a header with a back button, a row preview and a
 * column caption; a pair of radio buttons choosing whose range is shown; and a scrolling column of
 * hand lists, the matrix, a summary card, loading and error messages and a stats strip. Almost
 * every value comes from bindings with no explicit source, so they all resolve against the
 * DataContext the tree inherits once attached. Item templates and panels are handed to Build_22,
 * Build_23 and Build_24, which receive the same service provider and run later, whenever the items
 * controls ask for them.
 */
#pragma warning disable CS0219, CS1591, CS8037
#pragma warning disable XAOBS002

#nullable disable
namespace Belrirel.Ui.Features.Reports
{
    public partial class AggregatedReportMobileView : global::Avalonia.Controls.UserControl
    {
        private partial class aac
        {
            /// <summary>
            /// Each call builds a fresh tree, so every caller gets its own controls. The service
            /// provider is used at once for the form-factor check and the static resource lookups,
            /// and the template lambdas capture it for later calls.
            /// </summary>
            public static object Build_21(global::System.IServiceProvider serviceProvider)
            {
                // Created ahead of the tree so BindClass can be applied to it through this
                // variable. The same instance is later placed as the second child of the scrolling
                // stack.
                var comboGroupMatrix = new global::Belrirel.AvaloniaControls.ComboGroupMatrix()
                {
                    // The "!" indexer turns each Binding into a live binding on that property.
                    // ActiveGroup is two-way, so a group chosen in the matrix is written back to
                    // the view model as well as read from it. Visibility and RangeDisplay both
                    // read CurrentRangeMatrix; the IsNotNull converter maps a null matrix to
                    // false, so the control collapses instead of showing with nothing to display.
                    [!global::Belrirel.AvaloniaControls.ComboGroupMatrix.ActiveComboGroupProperty] = new global::Avalonia.Data.Binding("ActiveGroup") { Mode = global::Avalonia.Data.BindingMode.TwoWay },
                    [!global::Belrirel.AvaloniaControls.ComboGroupMatrix.ForegroundProperty] = new global::Avalonia.Data.Binding("HasRangeView.IsRangeStale"),
                    [!global::Belrirel.AvaloniaControls.ComboGroupMatrix.IsVisibleProperty] = new global::Avalonia.Data.Binding("CurrentRangeMatrix") { Converter = global::Avalonia.Data.Converters.ObjectConverters.IsNotNull },
                    [!global::Belrirel.AvaloniaControls.ComboGroupMatrix.RangeDisplayProperty] = new global::Avalonia.Data.Binding("CurrentRangeMatrix"),
                    UpdateActiveComboGroupOnHover = false
                };
                // Adds the "report-stale" style class while IsRangeStale is true and removes it
                // when it turns false, so styles keyed on that class can restyle the matrix
                // without touching its bindings. The final null means no anchor is passed.
                global::Avalonia.StyledElementExtensions.BindClass(comboGroupMatrix, "report-stale", new global::Avalonia.Data.Binding("IsRangeStale"), null);

                // The outer Border is what the method returns; everything else hangs below its
                // Grid child.
                var root = new global::Avalonia.Controls.Border()
                {
                    // DynamicResource looks the brush up by key in the tree's resources and keeps
                    // following it, so a later resource or theme change repaints the background
                    // without rebuilding the view.
                    [!global::Avalonia.Controls.Border.BackgroundProperty] = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale900"),
                    Child = new global::Avalonia.Controls.Grid()
                    {
                        // Rows are Auto, Auto, Star: the header and the side picker take only the
                        // height they need, and the scroll viewer in row 2 gets whatever remains.
                        // The 0 given with Auto is ignored by the grid, while the 1 with Star is
                        // that row's share of the leftover space.
                        RowDefinitions = new global::Avalonia.Controls.RowDefinitions() { new global::Avalonia.Controls.RowDefinition(new global::Avalonia.Controls.GridLength(0, global::Avalonia.Controls.GridUnitType.Auto)), new global::Avalonia.Controls.RowDefinition(new global::Avalonia.Controls.GridLength(0, global::Avalonia.Controls.GridUnitType.Auto)), new global::Avalonia.Controls.RowDefinition(new global::Avalonia.Controls.GridLength(1, global::Avalonia.Controls.GridUnitType.Star)) },
                        Children = 
                        {
                            new global::Avalonia.Controls.Grid()
                            {
                                // Header row. Thickness takes left, top, right, bottom, so the
                                // margin is 4 on the left, 8 above, 12 on the right and 4 below,
                                // and ColumnSpacing puts 4 between neighbouring columns. With
                                // columns Auto, Auto, Star, the back button and the row preview
                                // take their own width and the caption gets the rest.
                                [global::Avalonia.Controls.Grid.RowProperty] = 0,
                                Margin = new global::Avalonia.Thickness(4, 8, 12, 4),
                                ColumnDefinitions = new global::Avalonia.Controls.ColumnDefinitions() { new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0, global::Avalonia.Controls.GridUnitType.Auto)), new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0, global::Avalonia.Controls.GridUnitType.Auto)), new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(1, global::Avalonia.Controls.GridUnitType.Star)) },
                                ColumnSpacing = 4,
                                Children = 
                                {
                                    new global::Belrirel.AvaloniaTheme.BackButton()
                                    {
                                        // The back button sits in the first Auto column with a
                                        // margin of 8 on every side, so that column is the
                                        // button's width plus 16. Its command comes from
                                        // BackCommand on the DataContext; if the binding yields
                                        // null, clicking does nothing.
                                        [global::Avalonia.Controls.Grid.ColumnProperty] = 0,
                                        Margin = new global::Avalonia.Thickness(8),
                                        VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center,
                                        Classes = 
                                        {
                                            "xs"
                                        },
                                        [!global::Avalonia.Controls.Button.CommandProperty] = new global::Avalonia.Data.Binding("BackCommand"),
                                        [global::Avalonia.Controls.ToolTip.TipProperty] = "Back to the report"
                                    },
                                    new global::Belrirel.Ui.Features.Reports.Table.ReportRowControl()
                                    {
                                        // The fixed Width of 101 makes the second Auto column 101
                                        // wide whatever the row holds. The control draws DetailRow
                                        // with the renderer from CurrentCardRenderer and the
                                        // layout from CurrentTableLayout, so a change to any of
                                        // the three refreshes the preview.
                                        [global::Avalonia.Controls.Grid.ColumnProperty] = 1,
                                        Width = 101,
                                        VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center,
                                        Classes = 
                                        {
                                            "plain"
                                        },
                                        [!global::Belrirel.Ui.Features.Reports.Table.ReportRowControl.CardStyleProperty] = new global::Avalonia.Data.Binding("CurrentCardRenderer"),
                                        [!global::Belrirel.Ui.Features.Reports.Table.ReportRowControl.LayoutProperty] = new global::Avalonia.Data.Binding("CurrentTableLayout"),
                                        [!global::Belrirel.Ui.Features.Reports.Table.ReportRowControl.RowProperty] = new global::Avalonia.Data.Binding("DetailRow")
                                    },
                                    new global::Avalonia.Controls.TextBlock()
                                    {
                                        // The caption fills the Star column and is cut off with an
                                        // ellipsis at a character boundary when too long, instead
                                        // of wrapping or widening the header. The path indexes
                                        // twice and shows the first entry of the first collection
                                        // in SelectedColHeaders. If either level is missing, the
                                        // binding yields no value and Text keeps its default.
                                        [global::Avalonia.Controls.Grid.ColumnProperty] = 2,
                                        Classes = 
                                        {
                                            "detail-texture"
                                        },
                                        TextTrimming = global::Avalonia.Media.TextTrimming.CharacterEllipsis,
                                        [!global::Avalonia.Controls.TextBlock.TextProperty] = new global::Avalonia.Data.Binding("SelectedColHeaders[0][0]")
                                    }
                                }
                            },
                            new global::Avalonia.Controls.StackPanel()
                            {
                                // Side picker row. Its left and right margins of 12 match those of
                                // the scrolling content below, so the two line up. The tooltip is
                                // set on the panel, so it appears when hovering either radio
                                // button.
                                [global::Avalonia.Controls.Grid.RowProperty] = 1,
                                Margin = new global::Avalonia.Thickness(12, 0, 12, 8),
                                Orientation = global::Avalonia.Layout.Orientation.Horizontal,
                                Spacing = 16,
                                [global::Avalonia.Controls.ToolTip.TipProperty] = "Whose range the matrix shows on this board. The acting player's shows their strategy; the other player's shows only their range.",
                                Children = 
                                {
                                    new global::Avalonia.Controls.RadioButton()
                                    {
                                        // Both radio buttons share one GroupName, so checking one
                                        // unchecks the other. This one is bound to
                                        // IsSelfSideShown; toggle buttons bind IsChecked two-way
                                        // by default, so clicking it writes true back, and being
                                        // unchecked by its partner writes false.
                                        Classes = 
                                        {
                                            "s"
                                        },
                                        GroupName = "ReportRangeSideMobile",
                                        [!global::Avalonia.Controls.ContentControl.ContentProperty] = new global::Avalonia.Data.Binding("SelfName"),
                                        [!global::Avalonia.Controls.Primitives.ToggleButton.IsCheckedProperty] = new global::Avalonia.Data.Binding("IsSelfSideShown")
                                    },
                                    new global::Avalonia.Controls.RadioButton()
                                    {
                                        // The "!" prefix in the path negates the value, so this
                                        // button is checked exactly when IsSelfSideShown is false.
                                        // A click here reaches the view model through the first
                                        // button, which the shared group unchecks and which then
                                        // writes false back. Its label comes from OpponentName,
                                        // the first button's from SelfName.
                                        Classes = 
                                        {
                                            "s"
                                        },
                                        GroupName = "ReportRangeSideMobile",
                                        [!global::Avalonia.Controls.ContentControl.ContentProperty] = new global::Avalonia.Data.Binding("OpponentName"),
                                        [!global::Avalonia.Controls.Primitives.ToggleButton.IsCheckedProperty] = new global::Avalonia.Data.Binding("!IsSelfSideShown")
                                    }
                                }
                            },
                            new global::Avalonia.Controls.ScrollViewer()
                            {
                                // The scroll viewer fills the Star row. With horizontal scrolling
                                // disabled, its content is measured against the viewport width, so
                                // wrapping text and star columns inside stay within the screen.
                                // The ternary picks Hidden when the form-factor check reports a
                                // mobile device, and Auto (shown only on overflow) otherwise; in
                                // both cases the content still scrolls.
                                [global::Avalonia.Controls.Grid.RowProperty] = 2,
                                [global::Belrirel.AvaloniaTheme.ScrollBarOptions.PlacementProperty] = global::Belrirel.AvaloniaTheme.ScrollBarPlacement.Inset,
                                HorizontalScrollBarVisibility = global::Avalonia.Controls.Primitives.ScrollBarVisibility.Disabled,
                                VerticalScrollBarVisibility = !global::Avalonia.Markup.Xaml.MarkupExtensions.OnFormFactorExtension.ShouldProvideOption(serviceProvider, global::Avalonia.Platform.FormFactorType.Mobile) ? global::Avalonia.Controls.Primitives.ScrollBarVisibility.Auto : global::Avalonia.Controls.Primitives.ScrollBarVisibility.Hidden,
                                Content = new global::Avalonia.Controls.StackPanel()
                                {
                                    // Vertical stack of all the content blocks, with 12 between
                                    // them. A block whose IsVisible is false takes no space. The
                                    // bottom margin of 16 leaves room under the last block when
                                    // scrolled to the end.
                                    Margin = new global::Avalonia.Thickness(12, 0, 12, 16),
                                    Spacing = 12,
                                    Children = 
                                    {
                                        new global::Avalonia.Controls.ItemsControl()
                                        {
                                            // Hand list, shown only while CurrentRangeMatrix is
                                            // non-null. The matrix uses the same test, so the two
                                            // appear and disappear together. Each item in
                                            // HandsControls is matched against the DataTemplates
                                            // in order: an AggregatedReportViewModel item is built
                                            // by Build_22, and any other item is offered to the
                                            // ActionChipTemplate resource. That StaticResource is
                                            // resolved once, here, while the tree is built. The
                                            // panel template calls Build_23 each time a panel is
                                            // needed, so no panel instance is shared.
                                            [!global::Avalonia.Visual.IsVisibleProperty] = new global::Avalonia.Data.Binding("CurrentRangeMatrix") { Converter = global::Avalonia.Data.Converters.ObjectConverters.IsNotNull },
                                            [!global::Avalonia.Controls.ItemsControl.ItemsSourceProperty] = new global::Avalonia.Data.Binding("HandsControls"),
                                            DataTemplates = 
                                            {
                                                new global::Avalonia.Controls.Templates.FuncDataTemplate<global::Belrirel.Ui.Features.Reports.AggregatedReportViewModel>((_, _) => (global::Avalonia.Controls.Control)Build_22(serviceProvider)),
                                                (global::Avalonia.Controls.Templates.IDataTemplate)new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension("ActionChipTemplate").ProvideValue(serviceProvider)
                                            },
                                            ItemsPanel = new global::Avalonia.Controls.Templates.FuncTemplate<global::Avalonia.Controls.Panel>(() => (global::Avalonia.Controls.Panel)Build_23(serviceProvider))
                                        },
                                        comboGroupMatrix,
                                        new global::Avalonia.Controls.Border()
                                        {
                                            // Summary card, shown while HasSummaryContent is true.
                                            // Its inner bindings all go through
                                            // SummaryCardIdentity, so if that object is null those
                                            // paths yield no values even while the card is
                                            // visible.
                                            Classes = 
                                            {
                                                "hand-card",
                                                "inline"
                                            },
                                            [!global::Avalonia.Visual.IsVisibleProperty] = new global::Avalonia.Data.Binding("HasSummaryContent"),
                                            Child = new global::Avalonia.Controls.StackPanel()
                                            {
                                                // Stacks the title row, the action list and the
                                                // equity line with 8 between them.
                                                Spacing = 8,
                                                Children = 
                                                {
                                                    new global::Avalonia.Controls.Grid()
                                                    {
                                                        // Star then Auto: the close button keeps its natural
                                                        // width at the right edge and the title takes all
                                                        // the remaining width. The title sets no column, so
                                                        // it falls into column 0 by default.
                                                        ColumnDefinitions = new global::Avalonia.Controls.ColumnDefinitions() { new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(1, global::Avalonia.Controls.GridUnitType.Star)), new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0, global::Avalonia.Controls.GridUnitType.Auto)) },
                                                        Children = 
                                                        {
                                                            new global::Avalonia.Controls.TextBlock()
                                                            {
                                                                // Vertically centred so the title lines up with the
                                                                // close button when their heights differ.
                                                                VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center,
                                                                Classes = 
                                                                {
                                                                    "hand-card-title"
                                                                },
                                                                [!global::Avalonia.Controls.TextBlock.TextProperty] = new global::Avalonia.Data.Binding("SummaryCardIdentity.SummaryDisplayText")
                                                            },
                                                            new global::Belrirel.AvaloniaTheme.CloseButton()
                                                            {
                                                                // Clicking runs ClearReportSelectionCommand. The
                                                                // card's only visibility condition is
                                                                // HasSummaryContent, so it disappears only if
                                                                // running the command makes that false.
                                                                [global::Avalonia.Controls.Grid.ColumnProperty] = 1,
                                                                Classes = 
                                                                {
                                                                    "xs",
                                                                    "summary-clear"
                                                                },
                                                                [!global::Avalonia.Controls.Button.CommandProperty] = new global::Avalonia.Data.Binding("ClearReportSelectionCommand"),
                                                                [global::Avalonia.Controls.ToolTip.TipProperty] = "Put the card away"
                                                            }
                                                        }
                                                    },
                                                    new global::Avalonia.Controls.ItemsControl()
                                                    {
                                                        // Action list inside the card: hidden when
                                                        // HasActions is false, with items from Actions. Each
                                                        // item is drawn by the HandCardActionTemplate
                                                        // resource, resolved once at build time. Unlike the
                                                        // hand list, it uses a single ItemTemplate rather
                                                        // than a type-matched set. Build_24 supplies a new
                                                        // panel whenever one is needed.
                                                        [!global::Avalonia.Visual.IsVisibleProperty] = new global::Avalonia.Data.Binding("SummaryCardIdentity.HasActions"),
                                                        ItemTemplate = (global::Avalonia.Controls.Templates.IDataTemplate)new global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension("HandCardActionTemplate").ProvideValue(serviceProvider),
                                                        [!global::Avalonia.Controls.ItemsControl.ItemsSourceProperty] = new global::Avalonia.Data.Binding("SummaryCardIdentity.Actions"),
                                                        ItemsPanel = new global::Avalonia.Controls.Templates.FuncTemplate<global::Avalonia.Controls.Panel>(() => (global::Avalonia.Controls.Panel)Build_24(serviceProvider))
                                                    },
                                                    new global::Avalonia.Controls.StackPanel()
                                                    {
                                                        // Label and value sit side by side with 6 between
                                                        // them.
                                                        Orientation = global::Avalonia.Layout.Orientation.Horizontal,
                                                        Spacing = 6,
                                                        Children = 
                                                        {
                                                            new global::Avalonia.Controls.TextBlock()
                                                            {
                                                                // The zero margin is set as a local value, so it
                                                                // overrides any margin a style for "facet-label"
                                                                // would otherwise apply.
                                                                Margin = new global::Avalonia.Thickness(0, 0, 0, 0),
                                                                Classes = 
                                                                {
                                                                    "facet-label"
                                                                },
                                                                Text = "EQUITY"
                                                            },
                                                            new global::Avalonia.Controls.TextBlock()
                                                            {
                                                                // Shows EquityText exactly as given; no StringFormat
                                                                // or converter is set, so any formatting must
                                                                // already be in the bound value.
                                                                Classes = 
                                                                {
                                                                    "hand-card-value"
                                                                },
                                                                [!global::Avalonia.Controls.TextBlock.TextProperty] = new global::Avalonia.Data.Binding("SummaryCardIdentity.EquityText")
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        },
                                        new global::Avalonia.Controls.TextBlock()
                                        {
                                            // Loading text, shown while IsPreparing is true. Its
                                            // visibility is independent of LoadError, so this text
                                            // and the error block both show when both conditions
                                            // hold.
                                            Classes = 
                                            {
                                                "report-status"
                                            },
                                            Margin = new global::Avalonia.Thickness(8),
                                            HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Center,
                                            [!global::Avalonia.Visual.IsVisibleProperty] = new global::Avalonia.Data.Binding("IsPreparing"),
                                            Text = "Loading…"
                                        },
                                        new global::Avalonia.Controls.StackPanel()
                                        {
                                            // Error block, shown while LoadError is non-null; the
                                            // same property also supplies the message text.
                                            Margin = new global::Avalonia.Thickness(8),
                                            HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Center,
                                            Spacing = 10,
                                            [!global::Avalonia.Visual.IsVisibleProperty] = new global::Avalonia.Data.Binding("LoadError") { Converter = global::Avalonia.Data.Converters.ObjectConverters.IsNotNull },
                                            Children = 
                                            {
                                                new global::Avalonia.Controls.TextBlock()
                                                {
                                                    // The foreground comes from a DynamicResource, so it
                                                    // follows resource changes. The text is centred and
                                                    // wraps, which works because the scroll viewer caps
                                                    // the content width.
                                                    Classes = 
                                                    {
                                                        "body-small"
                                                    },
                                                    [!global::Avalonia.Controls.TextBlock.ForegroundProperty] = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension("BrushGreyscale300"),
                                                    TextAlignment = global::Avalonia.Media.TextAlignment.Center,
                                                    TextWrapping = global::Avalonia.Media.TextWrapping.Wrap,
                                                    [!global::Avalonia.Controls.TextBlock.TextProperty] = new global::Avalonia.Data.Binding("LoadError")
                                                },
                                                new global::Belrirel.AvaloniaTheme.OutlineButton()
                                                {
                                                    // The retry button has its own visibility from
                                                    // CanRetryLoad, and it sits inside the error panel.
                                                    // It therefore appears only when LoadError is
                                                    // non-null and CanRetryLoad is true, so an error can
                                                    // be shown without a way to retry.
                                                    HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Center,
                                                    Classes = 
                                                    {
                                                        "secondary",
                                                        "s"
                                                    },
                                                    [!global::Avalonia.Controls.Button.CommandProperty] = new global::Avalonia.Data.Binding("RetryLoadCommand"),
                                                    Content = "Retry",
                                                    [!global::Avalonia.Visual.IsVisibleProperty] = new global::Avalonia.Data.Binding("CanRetryLoad")
                                                }
                                            }
                                        },
                                        new global::Avalonia.Controls.Grid()
                                        {
                                            // Stats strip, shown while SelectedRowStats is
                                            // non-null. Three Star columns of weight 1 split the
                                            // width equally; for example, a 300-wide strip gives
                                            // each column 100.
                                            [!global::Avalonia.Visual.IsVisibleProperty] = new global::Avalonia.Data.Binding("SelectedRowStats") { Converter = global::Avalonia.Data.Converters.ObjectConverters.IsNotNull },
                                            ColumnDefinitions = new global::Avalonia.Controls.ColumnDefinitions() { new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(1, global::Avalonia.Controls.GridUnitType.Star)), new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(1, global::Avalonia.Controls.GridUnitType.Star)), new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(1, global::Avalonia.Controls.GridUnitType.Star)) },
                                            Children = 
                                            {
                                                new global::Avalonia.Controls.StackPanel()
                                                {
                                                    // Each stat is a label stacked above a value. The
                                                    // shared "stat" class lets one style govern all
                                                    // three columns.
                                                    [global::Avalonia.Controls.Grid.ColumnProperty] = 0,
                                                    Classes = 
                                                    {
                                                        "stat"
                                                    },
                                                    Children = 
                                                    {
                                                        new global::Avalonia.Controls.TextBlock()
                                                        {
                                                            // Fixed label text. Only the value beneath it is
                                                            // bound.
                                                            Classes = 
                                                            {
                                                                "stat-label"
                                                            },
                                                            Text = "Combos"
                                                        },
                                                        new global::Avalonia.Controls.TextBlock()
                                                        {
                                                            // Reads SelectedCombos from SelectedRowStats. The
                                                            // whole strip is hidden while that object is null,
                                                            // so this path only shows a value while the object
                                                            // exists.
                                                            Classes = 
                                                            {
                                                                "stat-value"
                                                            },
                                                            [!global::Avalonia.Controls.TextBlock.TextProperty] = new global::Avalonia.Data.Binding("SelectedRowStats.SelectedCombos")
                                                        }
                                                    }
                                                },
                                                new global::Avalonia.Controls.StackPanel()
                                                {
                                                    [global::Avalonia.Controls.Grid.ColumnProperty] = 1,
                                                    Classes = 
                                                    {
                                                        "stat"
                                                    },
                                                    Children = 
                                                    {
                                                        new global::Avalonia.Controls.TextBlock()
                                                        {
                                                            // StringFormat puts the bound value after the fixed
                                                            // prefix; for example, an EquityLabel of "X" reads
                                                            // "EQ X".
                                                            Classes = 
                                                            {
                                                                "stat-label"
                                                            },
                                                            [!global::Avalonia.Controls.TextBlock.TextProperty] = new global::Avalonia.Data.Binding("EquityLabel") { StringFormat = "EQ {0}" }
                                                        },
                                                        new global::Avalonia.Controls.TextBlock()
                                                        {
                                                            // Reads SelectedEquity from the same
                                                            // SelectedRowStats object as the combos column, with
                                                            // no formatting applied here.
                                                            Classes = 
                                                            {
                                                                "stat-value"
                                                            },
                                                            [!global::Avalonia.Controls.TextBlock.TextProperty] = new global::Avalonia.Data.Binding("SelectedRowStats.SelectedEquity")
                                                        }
                                                    }
                                                },
                                                new global::Avalonia.Controls.StackPanel()
                                                {
                                                    [global::Avalonia.Controls.Grid.ColumnProperty] = 2,
                                                    Classes = 
                                                    {
                                                        "stat"
                                                    },
                                                    Children = 
                                                    {
                                                        new global::Avalonia.Controls.TextBlock()
                                                        {
                                                            Classes = 
                                                            {
                                                                "stat-label"
                                                            },
                                                            [!global::Avalonia.Controls.TextBlock.TextProperty] = new global::Avalonia.Data.Binding("EquityLabel") { StringFormat = "EV {0}" }
                                                        },
                                                        new global::Avalonia.Controls.TextBlock()
                                                        {
                                                            Classes = 
                                                            {
                                                                "stat-value"
                                                            },
                                                            [!global::Avalonia.Controls.TextBlock.TextProperty] = new global::Avalonia.Data.Binding("SelectedRowStats.SelectedConfCol")
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                };
                // Returns the Border typed as object. The matrix and every other child are already
                // attached beneath it, so the caller only has to place this one control.
                return root;
            }
        }
    }
}
