/*
 * Builds two control themes in code, one for DataValidationErrors and one for Divider, each with a
 * template created per control. Build_1 makes the validation theme: its control template from
 * Build_2 docks an inline error area under a content presenter, and its error template from
 * Build_3 lists the errors in a wrapping ItemsControl. Build_4 makes the Divider theme, whose
 * template from Build_5 is a Border that copies the Divider's own properties. Two helpers create
 * template bindings and bindings to DataValidationErrors attached properties.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
using System;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        private static partial class XamlClosure_4
        {
            /// <summary>
            /// The template gets each control's name scope so Build_2 can register named parts; the
            /// error template ignores its data argument because Build_3 reaches the errors through
            /// its DataContext.
            /// </summary>
            public static object Build_1(IServiceProvider c)
            {
                return new ControlTheme(typeof(DataValidationErrors))
                {
                    Setters =
                    {
                        new Setter(TemplatedControl.TemplateProperty,
                            new FuncControlTemplate<DataValidationErrors>((owner, scope) => Build_2(scope))),
                        new Setter(DataValidationErrors.ErrorTemplateProperty,
                            new FuncDataTemplate<object>((data, scope) => Build_3())),
                    }
                };
            }

            public static Control Build_2(INameScope scope)
            {
                // Child order matters: with LastChildFill true the last child added, the content
                // presenter, takes the remaining space, while the error area added first docks at
                // the bottom. Swapping the adds would make the error area fill instead.
                var dockPanel = new DockPanel();
                dockPanel.SetValue(DockPanel.LastChildFillProperty, true, BindingPriority.Template);

                var inlineErrors = new ContentControl { Name = "InlineDataValidationContentControl" };
                dockPanel.Children.Add(inlineErrors);
                // Registering in the template's name scope lets the part be found by its name
                // after the template is applied.
                inlineErrors.RegisterInNameScope(scope);
                inlineErrors.SetValue(Layoutable.MarginProperty, new Thickness(0, 4, 0, 0), BindingPriority.Template);
                var errorsBinding = CreateAttachedBinding("(DataValidationErrors.Errors)");
                errorsBinding.Priority = BindingPriority.Template;
                inlineErrors.Bind(ContentControl.ContentProperty, errorsBinding);
                BindToTemplatedParent(inlineErrors, ContentControl.ContentTemplateProperty, DataValidationErrors.ErrorTemplateProperty);
                BindToTemplatedParent(inlineErrors, StyledElement.DataContextProperty, DataValidationErrors.OwnerProperty);
                inlineErrors.SetValue(DockPanel.DockProperty, Dock.Bottom, BindingPriority.Template);
                // Visibility follows HasErrors, so the error area and its 4-pixel top margin take
                // no space while there are no errors.
                inlineErrors.Bind(Visual.IsVisibleProperty, CreateAttachedBinding("(DataValidationErrors.HasErrors)"));

                // Its PART_ name lets the templated ContentControl find the presenter that shows
                // its content.
                var contentPresenter = new ContentPresenter { Name = "PART_ContentPresenter" };
                dockPanel.Children.Add(contentPresenter);
                contentPresenter.RegisterInNameScope(scope);
                BindToTemplatedParent(contentPresenter, ContentPresenter.PaddingProperty, TemplatedControl.PaddingProperty);
                BindToTemplatedParent(contentPresenter, ContentPresenter.BackgroundProperty, TemplatedControl.BackgroundProperty);
                BindToTemplatedParent(contentPresenter, ContentPresenter.BorderThicknessProperty, TemplatedControl.BorderThicknessProperty);
                BindToTemplatedParent(contentPresenter, ContentPresenter.ContentProperty, ContentControl.ContentProperty);
                BindToTemplatedParent(contentPresenter, ContentPresenter.ContentTemplateProperty, ContentControl.ContentTemplateProperty);
                BindToTemplatedParent(contentPresenter, ContentPresenter.CornerRadiusProperty, TemplatedControl.CornerRadiusProperty);

                return dockPanel;
            }

            public static Control Build_3()
            {
                var errorList = new ItemsControl();
                // A dynamic resource follows changes to the brush resource; TextBlocks created for
                // the items inherit this foreground.
                errorList.Bind(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushError400"));
                // An empty Binding uses the DataContext itself, which is the error data given to
                // the error template, as the item list.
                errorList.Bind(ItemsControl.ItemsSourceProperty, new Binding());
                // The style matches TextBlocks inside this ItemsControl, so long messages wrap
                // instead of widening the layout.
                errorList.Styles.Add(new Style(x => x.OfType<TextBlock>())
                {
                    Setters =
                    {
                        new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap),
                    }
                });
                return errorList;
            }

            public static object Build_4(IServiceProvider c)
            {
                // The Divider takes no pointer input or focus and shows no focus adorner. By
                // default it stretches horizontally and is centred vertically, so the "horizontal"
                // class repeats the defaults and only "vertical" changes the layout.
                return new ControlTheme(typeof(Divider))
                {
                    Setters =
                    {
                        new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("BrushGreyscale700")),
                        new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1, 1, 1, 1)),
                        new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(4, 4, 4, 4)),
                        new Setter(Control.FocusAdornerProperty, null),
                        new Setter(InputElement.IsHitTestVisibleProperty, false),
                        new Setter(InputElement.FocusableProperty, false),
                        new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
                        new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                        new Setter(TemplatedControl.TemplateProperty,
                            new FuncControlTemplate((owner, scope) => Build_5())),
                    },
                    Children =
                    {
                        new Style(x => x.Nesting().Class("horizontal"))
                        {
                            // Nesting() matches the Divider itself when it carries the class.
                            Setters =
                            {
                                new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch),
                                new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center),
                            }
                        },
                        new Style(x => x.Nesting().Class("vertical"))
                        {
                            Setters =
                            {
                                new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center),
                                new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch),
                            }
                        },
                    }
                };
            }

            /// <summary>
            /// Among size properties only Height is forwarded from the Divider; the alignments are
            /// copied so the class styles also position the Border.
            /// </summary>
            public static Control Build_5()
            {
                var border = new Border();
                BindToTemplatedParent(border, Layoutable.HeightProperty, Layoutable.HeightProperty);
                BindToTemplatedParent(border, Layoutable.HorizontalAlignmentProperty, Layoutable.HorizontalAlignmentProperty);
                BindToTemplatedParent(border, Layoutable.VerticalAlignmentProperty, Layoutable.VerticalAlignmentProperty);
                BindToTemplatedParent(border, Border.BackgroundProperty, TemplatedControl.BackgroundProperty);
                BindToTemplatedParent(border, Border.BorderBrushProperty, TemplatedControl.BorderBrushProperty);
                BindToTemplatedParent(border, Border.BorderThicknessProperty, TemplatedControl.BorderThicknessProperty);
                BindToTemplatedParent(border, Border.CornerRadiusProperty, TemplatedControl.CornerRadiusProperty);
                return border;
            }

            /// <summary>
            /// TemplateBinding reads the source property from the templated parent of target, so it
            /// only takes effect on controls created inside a template.
            /// </summary>
            private static void BindToTemplatedParent(AvaloniaObject target, AvaloniaProperty property, AvaloniaProperty source)
            {
                AvaloniaObjectExtensions.Bind(target, property, (IBinding)new TemplateBinding(source), null);
            }

            /// <summary>
            /// TypeResolver ignores both arguments and always returns DataValidationErrors, so any
            /// type name in the path resolves to that class.
            /// </summary>
            private static Binding CreateAttachedBinding(string path)
            {
                return new Binding(path)
                {
                    TypeResolver = (_, _) => typeof(DataValidationErrors),
                };
            }
        }
    }
}
