/*
 * Builds, on each call, the visual tree for a templated control whose template properties belong
 * to InlineAlert: a horizontal StackPanel holding a 16×16 single-tone SVG icon followed by a
 * TextBlock. Each of the three elements is named and registered in the context's name scope so it
 * can be found by its PART_ name. Template bindings tie the icon's visibility to HasIcon, the icon
 * stroke and text colour to Foreground, and the text to Text. Each element's BeginInit precedes
 * its property assignments and EndInit follows them, and the root is closed last.
 */
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Avalonia.Styling.Styles
    {
        private partial class d
        {
            /// <summary>
            /// Takes the service provider for the current load, creates a fresh context from it,
            /// and returns the finished StackPanel as an object.
            /// </summary>
            public static object Build_22(global::System.IServiceProvider serviceProvider)
            {
                var context = CreateContext(serviceProvider);

                // The root becomes the context's intermediate root before any child exists, so
                // children built below are attached under it.
                context.IntermediateRoot = new global::Avalonia.Controls.StackPanel();
                var rootObject = context.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)(rootObject)).BeginInit();
                var rootPanel = (global::Avalonia.Controls.StackPanel)rootObject;
                // Makes the root the current parent while its children are built; PopParent at the
                // end must balance this push.
                context.PushParent(rootPanel);
                var rootInit = rootObject;
                var root = rootPanel;
                ((global::Avalonia.StyledElement)rootPanel).Name = "PART_Root";
                var p_0 = rootPanel;
                // The registered name lets the root be looked up as PART_Root; values below use
                // Template priority, so a local value set on the part outranks them.
                context.AvaloniaNameScope.Register("PART_Root", p_0);

                ((global::Avalonia.AvaloniaObject)root).SetValue(global::Avalonia.Controls.StackPanel.OrientationProperty,
                    global::Avalonia.Layout.Orientation.Horizontal, global::Avalonia.Data.BindingPriority.Template);
                ((global::Avalonia.AvaloniaObject)root).SetValue(global::Avalonia.Controls.StackPanel.SpacingProperty,
                    (double)8, global::Avalonia.Data.BindingPriority.Template);

                {
                    // textChildren below is this same Children collection, so the order of the two
                    // Add calls puts the icon first, to the left of the text.
                    var rootChildren = ((global::Avalonia.Controls.Panel)root).Children;

                    // The SVG control receives the context in its constructor and is added to the
                    // panel before its properties are set, inside its own BeginInit/EndInit pair.
                    var icon = new global::Belrirel.AvaloniaTheme.SingleToneSvg(context);
                    var iconElement = icon;
                    ((global::System.ComponentModel.ISupportInitialize)(icon)).BeginInit();
                    ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)rootChildren).Add(icon);
                    var iconInit = iconElement;
                    var iconTarget = iconElement;
                    ((global::Avalonia.StyledElement)iconElement).Name = "PART_Icon";
                    var p_1 = iconElement;
                    // Width and height of 16 fix the icon size; IsVisible follows HasIcon, so when
                    // HasIcon is false the icon is hidden and takes up no space in the row.
                    context.AvaloniaNameScope.Register("PART_Icon", p_1);
                    ((global::Avalonia.AvaloniaObject)iconTarget).SetValue(global::Avalonia.Layout.Layoutable.WidthProperty,
                        (double)16, global::Avalonia.Data.BindingPriority.Template);
                    ((global::Avalonia.AvaloniaObject)iconTarget).SetValue(global::Avalonia.Layout.Layoutable.HeightProperty,
                        (double)16, global::Avalonia.Data.BindingPriority.Template);
                    ((global::Avalonia.AvaloniaObject)iconTarget).Bind(global::Avalonia.Visual.IsVisibleProperty,
                        new global::Avalonia.Data.TemplateBinding(Belrirel.AvaloniaTheme.InlineAlert.HasIconProperty)
                            .ProvideValue());
                    ((global::Avalonia.AvaloniaObject)iconTarget).SetValue(global::Belrirel.AvaloniaTheme.StyledSvg.PathProperty,
                        "avares://Belrirel.AvaloniaTheme/Assets/Icons/info.svg", global::Avalonia.Data.BindingPriority.Template);
                    ((global::Avalonia.AvaloniaObject)iconTarget).Bind(
                        global::Belrirel.AvaloniaTheme.SingleToneSvg.StrokeProperty,
                        new global::Avalonia.Data.TemplateBinding(Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty)
                            .ProvideValue());
                    ((global::System.ComponentModel.ISupportInitialize)(iconInit)).EndInit();

                    var textChildren = ((global::Avalonia.Controls.Panel)root).Children;

                    // The TextBlock takes Foreground from the templated control, the same source
                    // as the icon stroke, so both always share one colour.
                    var text = new global::Avalonia.Controls.TextBlock();
                    var textElement = text;
                    ((global::System.ComponentModel.ISupportInitialize)(text)).BeginInit();
                    ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)textChildren).Add(text);
                    var textInit = textElement;
                    var textTarget = textElement;
                    ((global::Avalonia.StyledElement)textElement).Name = "PART_Text";
                    var p_2 = textElement;
                    // NoWrap keeps the text on one line; a horizontal StackPanel measures children
                    // with unbounded width, so wrapping would not take effect anyway.
                    context.AvaloniaNameScope.Register("PART_Text", p_2);
                    ((global::Avalonia.AvaloniaObject)textTarget).Bind(global::Avalonia.Controls.TextBlock.ForegroundProperty,
                        new global::Avalonia.Data.TemplateBinding(Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty)
                            .ProvideValue());
                    ((global::Avalonia.AvaloniaObject)textTarget).Bind(global::Avalonia.Controls.TextBlock.TextProperty,
                        new global::Avalonia.Data.TemplateBinding(Belrirel.AvaloniaTheme.InlineAlert.TextProperty)
                            .ProvideValue());
                    ((global::Avalonia.AvaloniaObject)textTarget).SetValue(
                        global::Avalonia.Controls.TextBlock.TextWrappingProperty, global::Avalonia.Media.TextWrapping.NoWrap,
                        global::Avalonia.Data.BindingPriority.Template);
                    ((global::System.ComponentModel.ISupportInitialize)(textInit)).EndInit();
                }

                // Pops the root pushed earlier, then ends the root's initialization only after
                // both children are complete.
                context.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(rootInit)).EndInit();
                // Returns the object that was stored as the intermediate root, not a copy.
                return rootObject;
            }
        }
    }
}
