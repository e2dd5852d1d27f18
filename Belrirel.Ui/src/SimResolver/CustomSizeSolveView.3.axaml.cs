/*
 * Builds, in code, the templates and theme used by the custom-size solve view. A control theme
 * replaces the DataValidationErrors template so that wrapped content shows with no error
 * adornment. A data template lays out one street's sizing inputs as a label column beside a field
 * column, bound to the bet, raise, donk and all-in properties of the street view model. Small
 * panel factories supply a one-row uniform grid or a vertical stack for items hosts.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Styling;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.SimResolver;

public partial class CustomSizeSolveView : UserControl
{
    /// <summary>
    /// The template is only a ContentPresenter that forwards Content and ContentTemplate through
    /// template bindings, so no error text is drawn. The presenter is registered in the template's
    /// name scope under PART_ContentPresenter so the templated control can find it.
    /// </summary>
    private static ControlTheme CreateDataValidationErrorsTheme() =>
        new(typeof(DataValidationErrors))
        {
            Setters =
            {
                new Setter(TemplatedControl.TemplateProperty,
                    new FuncControlTemplate<DataValidationErrors>((_, scope) => new ContentPresenter
                    {
                        Name = "PART_ContentPresenter",
                        [!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty),
                        [!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty)
                    }.RegisterInNameScope(scope)))
            }
        };

    /// <summary>
    /// The template ignores its data argument and creates fresh controls each time. All plain
    /// bindings resolve against the street sizing view model that becomes the DataContext.
    /// </summary>
    private static FuncDataTemplate<SimResolverStreetSizingViewModel> CreateStreetSizingTemplate() =>
        new((_, _) =>
        {
            // The donk field is wrapped in a slot panel so that style classes can be toggled on
            // the wrapper while the field itself only shows or hides.
            var donkSlot = new Panel
            {
                Classes = { "field-slot", "donk-slot" },
                Children =
                {
                    new SizeListField
                    {
                        // Shows the donk field only while StreetDonk is true on this street.
                        [!Visual.IsVisibleProperty] = new Binding(nameof(SimResolverStreetSizingViewModel.StreetDonk)),
                        Kind = SizeListKind.Donk,
                        [!TextBox.TextProperty] = new Binding(nameof(SimResolverStreetSizingViewModel.DonkSizing))
                    }
                }
            };
            // Binds to the IsDonk property on the DataContext of the nearest ancestor ItemsControl
            // rather than this street. The player-donk class is present while that value is true.
            donkSlot.BindClass(
                "player-donk",
                new Binding("DataContext." + nameof(SimResolverPlayerViewModel.IsDonk))
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                    {
                        AncestorType = typeof(ItemsControl)
                    }
                },
                null!);
            // The street-donk class follows this street's own StreetDonk flag. The slot can
            // therefore carry both classes at once, either one, or neither.
            donkSlot.BindClass(
                "street-donk",
                new Binding(nameof(SimResolverStreetSizingViewModel.StreetDonk)),
                null!);

            // Auto sizes the first column to the labels and * gives the fields the rest of the
            // width.
            return new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("Auto,*"),
                Children =
                {
                    new StackPanel
                    {
                        // Both columns use Spacing 8, so each label sits level with its field. The
                        // DONK label binds to the same StreetDonk flag as the donk field.
                        Width = 64,
                        Classes = { "street-labels" },
                        Spacing = 8,
                        Children =
                        {
                            new TextBlock
                            {
                                Classes = { "section-label", "row-label" },
                                Text = "BET"
                            },
                            new TextBlock
                            {
                                Classes = { "section-label", "row-label" },
                                Text = "RAISE"
                            },
                            new TextBlock
                            {
                                Classes = { "section-label", "row-label" },
                                [!Visual.IsVisibleProperty] = new Binding(nameof(SimResolverStreetSizingViewModel.StreetDonk)),
                                Text = "DONK"
                            },
                            new TextBlock
                            {
                                Classes = { "section-label", "row-label" },
                                Text = "ALL-IN"
                            }
                        }
                    },
                    new StackPanel
                    {
                        [Grid.ColumnProperty] = 1,
                        Spacing = 8,
                        Children =
                        {
                            new SizeListField
                            {
                                // Kind sets the list type of each SizeListField, and its Text is
                                // two-way bound to the matching sizing string.
                                Kind = SizeListKind.Bet,
                                [!TextBox.TextProperty] = new Binding(nameof(SimResolverStreetSizingViewModel.BetSizing))
                            },
                            new SizeListField
                            {
                                Kind = SizeListKind.Raise,
                                [!TextBox.TextProperty] = new Binding(nameof(SimResolverStreetSizingViewModel.RaiseSizing))
                            },
                            donkSlot,
                            new Panel
                            {
                                Classes = { "field-slot" },
                                Children =
                                {
                                    new ToggleSwitch
                                    {
                                        // The all-in switch is wrapped in a field-slot panel like
                                        // the donk field. It is bound to AllIn.
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Center,
                                        Classes = { "s" },
                                        [!ToggleButton.IsCheckedProperty] = new Binding(nameof(SimResolverStreetSizingViewModel.AllIn))
                                    }
                                }
                            }
                        }
                    }
                }
            };
        });

    /// <summary>
    /// Rows = 1 keeps every item on one row in equal-width columns with 12 between them.
    /// </summary>
    private static FuncTemplate<Panel?> CreateUniformRowPanel() =>
        new(() => new UniformGrid { ColumnSpacing = 12, Rows = 1 });

    /// <summary>
    /// Stacks items vertically with 16 between each.
    /// </summary>
    private static FuncTemplate<Panel?> CreateStackedPanel() =>
        new(() => new StackPanel { Spacing = 16 });

    /// <summary>
    /// Builds the same one-row, equal-width grid with 12 column spacing as the first uniform row
    /// panel.
    /// </summary>
    private static FuncTemplate<Panel?> CreateSecondUniformRowPanel() =>
        new(() => new UniformGrid { ColumnSpacing = 12, Rows = 1 });
}
