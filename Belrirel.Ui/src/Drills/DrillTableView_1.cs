/*
 * Builds the child controls of DrillTableView in code. The session panel gets its host and size
 * bindings from named elements and from the root's responsive size. Two inline dialogs each stack
 * a centered view over a skrim border, and those views take their DataContext from the
 * DecisionDetailViewModel and PosthandViewModel properties. CreateSkrim reads theme resources and
 * keeps a default background or opacity when a resource is missing or has another type.
 */
namespace Belrirel.Ui.Features.Drills
{
    using global::Avalonia;
    using global::Avalonia.Controls;
    using global::Avalonia.Data;
    using global::Avalonia.Input;
    using global::Avalonia.Interactivity;
    using global::Avalonia.Layout;
    using global::Avalonia.Media;
    using global::Belrirel.AvaloniaControls;
    using global::Belrirel.AvaloniaTheme.Responsive;

    partial class DrillTableView : global::Avalonia.Controls.UserControl
    {
        private Control CreateSessionPanel()
        {
            var panel = new DrillSessionPanelView();
            panel.Bind(Transporter.LargeProperty, new Binding { ElementName = "sessionPanelColumnHost" });
            panel.Bind(Transporter.MediumProperty, new Binding { ElementName = "sessionPanelColumnHost" });
            // The size binding is set only when a control named "root" is found; otherwise
            // Transporter.SizeProperty stays unbound.
            var root = this.FindControl<Control>("root");
            if (root is not null)
                panel.Bind(Transporter.SizeProperty, root.GetObservable((AvaloniaProperty)ResponsiveSizing.SizeProperty));
            panel.Bind(Transporter.SmallProperty, new Binding { ElementName = "sessionPanelSheetHost" });
            return panel;
        }

        private Control CreateDecisionDetailDialog()
        {
            var host = new Panel();
            var skrim = CreateSkrim();
            // Direct plus Bubble routing lets taps on the skrim itself, or bubbling up from inside
            // it, reach OnDecisionDetailSkrimTapped.
            skrim.AddHandler(InputElement.TappedEvent, OnDecisionDetailSkrimTapped, RoutingStrategies.Direct | RoutingStrategies.Bubble);
            host.Children.Add(skrim);

            var detail = new DrillDecisionDetailView
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };
            DialogBehavior.SetIsInlineDialog(detail, true);
            detail.Bind(DataContextProperty, new Binding("DecisionDetailViewModel"));
            // The skrim is added first, so the Panel draws it beneath the detail view.
            host.Children.Add(detail);
            return host;
        }

        private Control CreatePosthandDialog()
        {
            var host = new Panel();
            // This skrim has no tap handler, so tapping outside the posthand view does nothing
            // here.
            host.Children.Add(CreateSkrim());

            var posthand = new DrillPosthandView
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };
            DialogBehavior.SetIsInlineDialog(posthand, true);
            posthand.Bind(DataContextProperty, new Binding("PosthandViewModel"));
            host.Children.Add(posthand);
            return host;
        }

        private Border CreateSkrim()
        {
            var skrim = new Border();
            if (this.FindResource("DialogHostSkrimBackground") is IBrush background)
                skrim.Background = background;
            if (this.FindResource("DialogHostSkrimOpacity") is double opacity)
                skrim.Opacity = opacity;
            return skrim;
        }
    }
}
