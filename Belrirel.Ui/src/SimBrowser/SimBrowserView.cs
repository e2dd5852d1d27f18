/*
 * Builds the sim browser's controls in code rather than markup: a horizontal wrap panel with a
 * chip template for selectable options, two heatmap views and a file panel. Every binding is set
 * by property path, so each control reads its values from the data context it inherits. In the
 * file panel, a close button sits over a gated content area whose visibility follows
 * IsFilePanelOpen.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;
using Belrirel.Ui.Features.SimBrowser.TurnReport;

namespace Belrirel.Ui.Features.SimBrowser
{
    public partial class SimBrowserView : UserControl
    {
        private static partial class TemplateBuilders
        {
            public static object CreateOptionsPanel()
            {
                var panel = new WrapPanel();
                // Setting the orientation at Template priority lets a local value set later take
                // precedence over it.
                panel.SetValue(WrapPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
                return panel;
            }

            public static object CreateOptionTemplate()
            {
                // Both lambda arguments are ignored, so the chip's Label and IsActive bindings
                // resolve against the SelectionOption item it is given as data context.
                return new FuncDataTemplate<SelectionOption>((_, _) => CreateOptionChip());
            }

            public static SelectionRadioChip CreateOptionChip()
            {
                var chip = new SelectionRadioChip();
                chip.Classes.Add("xs");
                chip.Bind(ContentControl.ContentProperty, new Binding("Label"));
                // TwoWay mode makes checking or unchecking the chip write back to IsActive.
                chip.Bind(ToggleButton.IsCheckedProperty, new Binding("IsActive") { Mode = BindingMode.TwoWay });
                return chip;
            }

            public static TurnHeatmapView CreateTurnHeatmapView()
            {
                var view = new TurnHeatmapView();
                view.Bind(StyledElement.DataContextProperty, new Binding("TurnHeatmap"));
                return view;
            }

            public static TurnHeatmapClassesView CreateTurnHeatmapClassesView()
            {
                var view = new TurnHeatmapClassesView();
                view.Bind(StyledElement.DataContextProperty, new Binding("TurnHeatmap"));
                return view;
            }

            public static Border CreateFilePanel()
            {
                var border = new Border();
                // Binding to the Bounds.Height of the element named "root" keeps the panel no
                // taller than that element as it resizes.
                border.Bind(Layoutable.MaxHeightProperty, new Binding("Bounds.Height") { ElementName = "root" });
                border.VerticalAlignment = VerticalAlignment.Stretch;
                // A resource observable, unlike a one-time lookup, lets the background follow
                // later changes to SurfaceBrush.
                border.Bind(Border.BackgroundProperty, border.GetResourceObservable("SurfaceBrush"));

                var panel = new Panel();
                border.Child = panel;

                var closeButton = new CloseButton
                {
                    Margin = new Thickness(15, 7, 15, 7),
                    VerticalAlignment = VerticalAlignment.Top,
                };
                panel.Children.Add(closeButton);
                closeButton.Classes.Add("xs");
                closeButton.Bind(Button.CommandProperty, new Binding("HideFilePanelCommand"));
                // The gate is added after the button and would otherwise draw over it in the
                // Panel; ZIndex 1 keeps the button on top.
                closeButton.ZIndex = 1;

                var gate = new DeferredGate();
                panel.Children.Add(gate);
                gate.Bind(Visual.IsVisibleProperty, new Binding("IsFilePanelOpen"));
                // Each call of the factory builds new content inside its own NameScope, so names
                // within it stay apart from the surrounding scope.
                gate.DeferredContent = new Func<IServiceProvider, object>(_ => new TemplateResult<Control>(CreateFilePanelContent(), new NameScope()));

                return border;
            }
        }
    }
}
