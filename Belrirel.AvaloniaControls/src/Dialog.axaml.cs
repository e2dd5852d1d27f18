/*
 * Builds, in code, the control themes and templates for two dialog controls, DialogHost and
 * DialogFrame, plus a single brush. Build_110 makes the DialogHost theme: base setters, a template
 * from Build_111, then one nested style per Placement value that shows or hides the PART_Skrim
 * panel and sets the padding and alignment of PART_ContentBorder. Build_111 layers the skrim panel
 * and the content border inside one container panel and registers each part in the name scope,
 * which is how those Template() selectors find them. Build_112 makes the DialogFrame theme, whose
 * template comes from Build_113.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
using Belrirel.Ui.Shared.Dialogs;

namespace Belrirel.AvaloniaControls;

public partial class IxbeToTheme : Styles
{
    private partial class Builders
    {
        /// <summary>
        /// Returns a new solid brush on every call, with its color taken from a packed 32-bit color
        /// value.
        /// </summary>
        public static object Build_109()
        {
            return new SolidColorBrush()
            {
                Color = Color.FromUInt32(4278190080)
            };
        }

        /// <summary>
        /// Only one placement style can match at a time, since Placement holds a single value, so
        /// each style sets the same skrim and border properties the others change.
        /// </summary>
        public static object Build_110()
        {
            var theme = new ControlTheme
            {
                TargetType = typeof(DialogHost)
            };
            // The template in Build_111 never binds the host's Padding, so this value does not
            // reach the layout built there.
            theme.Add(new Setter
            {
                Property = TemplatedControl.PaddingProperty, Value = new Thickness(0, 0, 0, 0)
            });
            // FuncControlTemplate calls Build_111 for each templated host, so every host gets its
            // own container, skrim and border.
            theme.Add(new Setter
            {
                Property = TemplatedControl.TemplateProperty, Value = new FuncControlTemplate(Build_111)
            });
            // Popup sets no skrim opacity, so the skrim keeps the opacity the template gave it.
            theme.Add(new Style(x => x.Nesting().PropertyEquals(DialogHost.PlacementProperty, DialogPlacement.Popup))
            {
                Children =
                {
                    new Style(x => x.Nesting().Template().OfType<Panel>().Name("PART_Skrim"))
                    {
                        // The skrim must be shown here again because the Panel style hides it.
                        Setters =
                        {
                            new Setter
                            {
                                Property = Visual.IsVisibleProperty, Value = true
                            }
                        }
                    },
                    new Style(x => x.Nesting().Template().OfType<Border>().Name("PART_ContentBorder"))
                    {
                        Setters =
                        {
                            new Setter
                            {
                                // Popup gives the dialog a fixed 16-unit margin from every edge
                                // of the host instead of using ContentInset.
                                Property = Decorator.PaddingProperty, Value = new Thickness(16, 16, 16, 16)
                            },
                            new Setter
                            {
                                Property = Layoutable.HorizontalAlignmentProperty, Value = HorizontalAlignment.Center
                            },
                            new Setter
                            {
                                Property = Layoutable.VerticalAlignmentProperty, Value = VerticalAlignment.Center
                            }
                        }
                    }
                }
            });
            // Panel placement has no backdrop and no padding, so the content fills the host edge to
            // edge.
            theme.Add(new Style(x => x.Nesting().PropertyEquals(DialogHost.PlacementProperty, DialogPlacement.Panel))
            {
                Children =
                {
                    new Style(x => x.Nesting().Template().OfType<Panel>().Name("PART_Skrim"))
                    {
                        // With the skrim hidden, nothing is painted behind the content.
                        Setters =
                        {
                            new Setter
                            {
                                Property = Visual.IsVisibleProperty, Value = false
                            }
                        }
                    },
                    new Style(x => x.Nesting().Template().OfType<Border>().Name("PART_ContentBorder"))
                    {
                        Setters =
                        {
                            new Setter
                            {
                                // This zero padding overrides the ContentInset binding, so
                                // ContentInset has no effect in Panel placement.
                                Property = Decorator.PaddingProperty, Value = new Thickness(0, 0, 0, 0)
                            },
                            new Setter
                            {
                                Property = Layoutable.HorizontalAlignmentProperty, Value = HorizontalAlignment.Stretch
                            },
                            new Setter
                            {
                                Property = Layoutable.VerticalAlignmentProperty, Value = VerticalAlignment.Stretch
                            }
                        }
                    }
                }
            });
            // Drawer, Viewport and Sheet set no padding on the content border, so their padding
            // comes from the ContentInset binding in the template.
            theme.Add(new Style(x => x.Nesting().PropertyEquals(DialogHost.PlacementProperty, DialogPlacement.Drawer))
            {
                Children =
                {
                    new Style(x => x.Nesting().Template().OfType<Panel>().Name("PART_Skrim"))
                    {
                        // The setters here and in Viewport and Sheet are identical; only the
                        // content border's alignment differs between the three.
                        Setters =
                        {
                            new Setter
                            {
                                // The skrim is hidden only for Panel placement, so every placement
                                // that shows it sets IsVisible to true again here.
                                Property = Visual.IsVisibleProperty, Value = true
                            },
                            new Setter
                            {
                                Property = Visual.OpacityProperty, Value = new DynamicResourceExtension("DialogHostOverlaySkrimOpacity")
                            }
                        }
                    },
                    new Style(x => x.Nesting().Template().OfType<Border>().Name("PART_ContentBorder"))
                    {
                        Setters =
                        {
                            new Setter
                            {
                                // Drawer keeps full height and hugs the right edge; its width comes
                                // from the content.
                                Property = Layoutable.HorizontalAlignmentProperty, Value = HorizontalAlignment.Right
                            },
                            new Setter
                            {
                                Property = Layoutable.VerticalAlignmentProperty, Value = VerticalAlignment.Stretch
                            }
                        }
                    }
                }
            });
            // Viewport stretches the content both ways, so it fills the host minus ContentInset,
            // behind a skrim at overlay opacity.
            theme.Add(new Style(x => x.Nesting().PropertyEquals(DialogHost.PlacementProperty, DialogPlacement.Viewport))
            {
                Children =
                {
                    new Style(x => x.Nesting().Template().OfType<Panel>().Name("PART_Skrim"))
                    {
                        Setters =
                        {
                            new Setter
                            {
                                Property = Visual.IsVisibleProperty, Value = true
                            },
                            new Setter
                            {
                                Property = Visual.OpacityProperty, Value = new DynamicResourceExtension("DialogHostOverlaySkrimOpacity")
                            }
                        }
                    },
                    new Style(x => x.Nesting().Template().OfType<Border>().Name("PART_ContentBorder"))
                    {
                        Setters =
                        {
                            new Setter
                            {
                                // Stretch in both directions, with no padding setter, leaves
                                // ContentInset as the only gap to the host's edges.
                                Property = Layoutable.HorizontalAlignmentProperty, Value = HorizontalAlignment.Stretch
                            },
                            new Setter
                            {
                                Property = Layoutable.VerticalAlignmentProperty, Value = VerticalAlignment.Stretch
                            }
                        }
                    }
                }
            });
            // Sheet keeps full width and sits on the bottom edge; its height comes from the
            // content.
            theme.Add(new Style(x => x.Nesting().PropertyEquals(DialogHost.PlacementProperty, DialogPlacement.Sheet))
            {
                Children =
                {
                    new Style(x => x.Nesting().Template().OfType<Panel>().Name("PART_Skrim"))
                    {
                        Setters =
                        {
                            new Setter
                            {
                                Property = Visual.IsVisibleProperty, Value = true
                            },
                            new Setter
                            {
                                Property = Visual.OpacityProperty, Value = new DynamicResourceExtension("DialogHostOverlaySkrimOpacity")
                            }
                        }
                    },
                    new Style(x => x.Nesting().Template().OfType<Border>().Name("PART_ContentBorder"))
                    {
                        Setters =
                        {
                            new Setter
                            {
                                Property = Layoutable.HorizontalAlignmentProperty, Value = HorizontalAlignment.Stretch
                            },
                            new Setter
                            {
                                Property = Layoutable.VerticalAlignmentProperty, Value = VerticalAlignment.Bottom
                            }
                        }
                    }
                }
            });
            // The theme is returned as object, like the brush from Build_109.
            return theme;
        }

        /// <summary>
        /// Returns the root of the DialogHost visual tree; the part names registered here must
        /// match the names in the Build_110 selectors, or those styles will not apply.
        /// </summary>
        public static Control Build_111(TemplatedControl owner, INameScope nameScope)
        {
            // A Panel lays its children over one another in the same area, so the skrim and the
            // content border share the host's full bounds.
            var container = new Panel
            {
                Name = "PART_Container"
            };
            // Registering the name in the scope is what lets Template() selectors and name lookups
            // reach the part.
            nameScope.Register("PART_Container", container);

            var skrim = new Panel
            {
                Name = "PART_Skrim"
            };
            // Added before the content border, so the skrim is drawn beneath the dialog content.
            container.Children.Add(skrim);
            nameScope.Register("PART_Skrim", skrim);
            // No placement style sets the skrim's background, so every placement that shows the
            // skrim uses the brush taken from this resource.
            SetFromResource(owner, skrim, Panel.BackgroundProperty, "DialogHostSkrimBackground");
            // Set at Template priority so the Drawer, Viewport and Sheet placement styles can
            // replace it with DialogHostOverlaySkrimOpacity; Popup keeps this value.
            SetFromResource(owner, skrim, Visual.OpacityProperty, "DialogHostSkrimOpacity");

            // The padding comes from the host's ContentInset and the corner radius from the host's
            // CornerRadius, so those two properties can be set on the DialogHost directly.
            // Bound as TemplateBinding values, not local ones, so the Popup and Panel placement
            // styles can replace the padding.
            var contentBorder = new Border
            {
                Name = "PART_ContentBorder"
            };
            // ProvideValue turns the TemplateBinding into a value Bind accepts; it follows the
            // host's ContentInset until a placement style sets the padding.
            contentBorder.Bind(Decorator.PaddingProperty, new TemplateBinding(DialogHost.ContentInsetProperty).ProvideValue());
            // The Build_110 theme sets no CornerRadius on DialogHost, so the rounding comes from
            // whatever is set on the host itself.
            contentBorder.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
            container.Children.Add(contentBorder);
            nameScope.Register("PART_ContentBorder", contentBorder);

            // The [!Property] indexer sets up a binding; only Content is passed through here, so
            // the host's content shows inside the border.
            var dialogContent = new ContentPresenter
            {
                Name = "PART_DialogContent",
                [!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty)
            };
            // The presenter is the border's only child, so the border's padding and alignment
            // decide where the content sits.
            contentBorder.Child = dialogContent;
            nameScope.Register("PART_DialogContent", dialogContent);

            // The container is the root, so it is the single visual child the template gives the
            // host.
            return container;
        }

        /// <summary>
        /// Builds the DialogFrame theme: colors, border and corner radius come from dynamic
        /// resources, so they follow resource changes at runtime, and the template comes from
        /// Build_113.
        /// </summary>
        public static object Build_112()
        {
            var theme = new ControlTheme
            {
                TargetType = typeof(DialogFrame)
            };
            // The background is the greyscale brush resource; the template paints it on the outer
            // border.
            theme.Add(new Setter
            {
                Property = TemplatedControl.BackgroundProperty, Value = new DynamicResourceExtension("BrushGreyscale800")
            });
            theme.Add(new Setter
            {
                Property = TemplatedControl.ForegroundProperty, Value = new DynamicResourceExtension("ButtonForeground")
            });
            theme.Add(new Setter
            {
                Property = TemplatedControl.BorderBrushProperty, Value = new DynamicResourceExtension("BrushGreyscale700")
            });
            // A fixed one-unit border on every side, drawn by the outer border in the template.
            theme.Add(new Setter
            {
                Property = TemplatedControl.BorderThicknessProperty, Value = new Thickness(1, 1, 1, 1)
            });
            // Both borders in the template bind this radius, so the drawn edge and the clip edge
            // match.
            theme.Add(new Setter
            {
                Property = TemplatedControl.CornerRadiusProperty, Value = new DynamicResourceExtension("DialogCornerRadius")
            });
            // The template applies this padding inside the clipping border, so zero places the
            // content right against the rounded clip.
            theme.Add(new Setter
            {
                Property = TemplatedControl.PaddingProperty, Value = new Thickness(0, 0, 0, 0)
            });
            // The template relies on this: clipping is done by the inner border, not by the frame.
            theme.Add(new Setter
            {
                Property = Visual.ClipToBoundsProperty, Value = false
            });
            // The lambda drops the templated owner because Build_113 needs only the name scope.
            theme.Add(new Setter
            {
                Property = TemplatedControl.TemplateProperty, Value = new FuncControlTemplate((_, nameScope) => Build_113(nameScope))
            });
            return theme;
        }

        /// <summary>
        /// Builds the DialogFrame template: a border drawing the frame's background and border
        /// around an inner border that clips at the frame's rounded edge and pads the content.
        /// </summary>
        public static Control Build_113(INameScope nameScope)
        {
            // The outer border draws the background, border brush, thickness and radius, all bound
            // to the frame's own properties.
            var border = new Border();
            border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
            border.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
            border.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
            border.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());

            // The outer border cannot clip, since the theme leaves ClipToBounds off on the frame.
            var clip = new Border { ClipToBounds = true };
            border.Child = clip;
            // Giving the clip the same radius as the outer border makes it cut the content at the
            // frame's rounded corners.
            clip.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
            // The padding sits inside the clip, so the rounded clip is the frame's edge and not
            // the content's.
            clip.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());

            // Content controls look up their presenter by this name.
            var presenter = new ContentPresenter { Name = "PART_ContentPresenter", RecognizesAccessKey = true };
            clip.Child = presenter;
            nameScope.Register("PART_ContentPresenter", presenter);
            // The content alignments are passed through, so setting them on the frame places the
            // content within the padded area.
            presenter.Bind(ContentPresenter.HorizontalContentAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty).ProvideValue());
            presenter.Bind(ContentPresenter.VerticalContentAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty).ProvideValue());
            // Content and ContentTemplate are both bound, so a template set on the frame decides
            // how its content is shown.
            presenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty).ProvideValue());
            presenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty).ProvideValue());

            // The outer border is the root, holding the clip, which holds the presenter.
            return border;
        }
    }
}
