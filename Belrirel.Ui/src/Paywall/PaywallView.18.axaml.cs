/*
 * Builds the paywall screen's per-product purchase buttons in code and forwards the chevron tap as
 * the app bar's back event. Each plan button reads ProductId, Title and PriceText from its own
 * data item. Its command and enabled state come from the DataContext of the element named Root, so
 * one view-model command serves every product. The product template passes each
 * MobilePlanProductDisplay item to CreateMobilePlanProductContent.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Transformation;
using Belrirel.AvaloniaTheme;
using Belrirel.Ui.Services.Store;

namespace Belrirel.Ui.Features.Paywall;

public partial class PaywallView : UserControl
{
    public PaywallView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Re-raises the click as the AppBarService back-button routed event, with this view as the
    /// source.
    /// </summary>
    private void OnChevronMenuClick(object? sender, RoutedEventArgs e) => RaiseEvent(new RoutedEventArgs(AppBarService.Event_BackButtonClick));

    private Control CreateMobilePlanButton()
    {
        return new ClearButton
        {
            Padding = new Thickness(0),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            HorizontalContentAlignment = HorizontalAlignment.Stretch,
            [!Button.CommandProperty] = new Binding("DataContext.PurchaseCommand") { ElementName = "Root" },
            [!Button.CommandParameterProperty] = new Binding("ProductId"),
            [!InputElement.IsEnabledProperty] = new Binding("DataContext.CanPurchase") { ElementName = "Root" },
            Content = new Border
            {
                Height = 66,
                Padding = new Thickness(14, 12, 12, 12),
                Background = this.FindResource("BrushGreyscale800") as IBrush,
                BorderBrush = this.FindResource("BrushGreyscale700") as IBrush,
                BorderThickness = new Thickness(2),
                CornerRadius = new CornerRadius(12),
                Child = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitions("*,Auto"),
                    ColumnSpacing = 12,
                    Children =
                    {
                        new StackPanel
                        {
                            VerticalAlignment = VerticalAlignment.Center,
                            Spacing = 2,
                            Children =
                            {
                                new TextBlock
                                {
                                    Classes = { "label-s" },
                                    Foreground = this.FindResource("BrushGreyscale050") as IBrush,
                                    [!TextBlock.TextProperty] = new Binding("Title") { StringFormat = "Start free - {0}" }
                                },
                                new TextBlock
                                {
                                    Classes = { "label-xs" },
                                    Foreground = this.FindResource("BrushGreyscale200") as IBrush,
                                    [!TextBlock.TextProperty] = new Binding("PriceText") { StringFormat = "7 days free, then {0}" }
                                }
                            }
                        },
                        new Grid
                        {
                            [Grid.ColumnProperty] = 1,
                            Width = 24,
                            Height = 24,
                            VerticalAlignment = VerticalAlignment.Center,
                            Children =
                            {
                                new Avalonia.Svg.Skia.Svg(new System.Uri("avares://Belrirel.AvaloniaTheme/"))
                                {
                                    Width = 24,
                                    Height = 24,
                                    HorizontalAlignment = HorizontalAlignment.Center,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    Path = "avares://Belrirel.AvaloniaTheme/Assets/Icons/arrows-button-left.svg",
                                    RenderTransform = TransformOperations.Parse("scalex(-1)")
                                }
                            }
                        }
                    }
                }
            }
        };
    }

    /// <summary>
    /// Both lambda arguments, the item and the name scope, are ignored, so the built content
    /// reaches the item only through its inherited DataContext.
    /// </summary>
    private IDataTemplate CreateMobilePlanProductTemplate() =>
        new FuncDataTemplate<MobilePlanProductDisplay>((_, _) => CreateMobilePlanProductContent());
}
