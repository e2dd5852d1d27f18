/*
 * Builds the control theme that gives every CheckBox its default look. It sets the base property
 * values, then adds nested styles for size classes, interaction states and the checked state, each
 * aimed at named parts of the template such as PART_CheckBorder, PART_ContentPresenter and
 * PART_CheckGlyph. The template itself comes from the enclosing DesignTheme, so Build_115 needs a
 * DesignTheme on the parent stack of the service provider. Styles are added in a set order, and
 * later matching styles override earlier ones for the same property.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Controls.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Path = Avalonia.Controls.Shapes.Path;

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        private partial class XamlClosure_4
        {
            /// <summary>
            /// Returns a new ControlTheme on each call. Nothing is cached, so every call builds a
            /// separate set of styles and setters.
            /// </summary>
            public static object Build_115(IServiceProvider sp)
            {
                // The context is shared by both resource helpers and by the parent-stack lookup
                // below, so it must be created before any of them run.
                var __context = CreateContext(sp);

                // Dynamic lookups produce a value that follows the resource if it changes later,
                // for example when the theme variant switches.
                object DynamicResource(string key) =>
                    new DynamicResourceExtension(key).ProvideValue(__context);

                // Static lookups resolve the key once, while the theme is being built. Later
                // changes to that resource do not reach the setter.
                object StaticResource(string key) =>
                    new StaticResourceExtension(key).ProvideValue(__context);

                Selector Nested() => Selectors.Nesting(null);

                // Produces a selector for the themed control while it carries a pseudo-class. For
                // example, State(":pressed") matches the CheckBox while it is pressed.
                Selector State(string pseudoClass) => Selectors.Class(Selectors.Nesting(null), pseudoClass);

                // Composes owner, then template, then type, then name. For example,
                // TemplatePart(Nested(), typeof(Border), "PART_CheckBorder") matches only the
                // Border named PART_CheckBorder inside the CheckBox's own template.
                Selector TemplatePart(Selector owner, Type type, string name) =>
                    Selectors.Name(Selectors.OfType(Selectors.Template(owner), type), name);

                // Creates a new brush on each call, so every setter that uses it gets its own
                // instance.
                ImmutableSolidColorBrush Transparent() => new ImmutableSolidColorBrush(0x00ffffffu);

                var __root = new ControlTheme
                {
                    TargetType = typeof(CheckBox)
                };
                __root.Add(new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushGreyscale100")));
                __root.Add(new Setter(TemplatedControl.BackgroundProperty, Transparent()));
                __root.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left));
                __root.Add(new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center));
                __root.Add(new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Left));
                __root.Add(new Setter(InputElement.CursorProperty, new Cursor(StandardCursorType.Hand)));
                // Removing the focus adorner leaves focus indication to the :focus-visible styles
                // below, which thicken the check border instead.
                __root.Add(new Setter(Control.FocusAdornerProperty, null));

                // The template body is built by the theme's BuildCheckBoxTemplate. It is deferred so
                // each CheckBox instance gets its own visual tree.
                var __theme = ((IAvaloniaXamlIlParentStackProvider)__context).Parents.OfType<DesignTheme>().First();
                // The lookup above throws if no DesignTheme is on the parent stack.
                // BuildCheckBoxTemplate therefore runs on that theme instance.
                var __template = new FuncControlTemplate<CheckBox>(__theme.BuildCheckBoxTemplate);
                __root.Add(new Setter(TemplatedControl.TemplateProperty, __template));

                // Small size
                var __small = new Style { Selector = Selectors.Class(Nested(), "s") };
                // The "s" class changes only spacing. It sets the margin between the box and the
                // content, and the padding inside the check border. Colors and thickness still
                // come from the state styles.
                var __smallContent = new Style
                {
                    Selector = TemplatePart(Nested(), typeof(ContentPresenter), "PART_ContentPresenter")
                };
                __smallContent.Add(new Setter(Layoutable.MarginProperty, StaticResource("CheckBoxSmallSpacing")));
                __small.Add(__smallContent);
                var __smallBorder = new Style
                {
                    Selector = TemplatePart(Nested(), typeof(Border), "PART_CheckBorder")
                };
                __smallBorder.Add(new Setter(Decorator.PaddingProperty, StaticResource("CheckBoxBorderSmallPadding")));
                __small.Add(__smallBorder);
                // A CheckBox with neither "s" nor "m" gets no margin or padding from these two
                // styles.
                __root.Add(__small);

                // Medium size
                var __medium = new Style { Selector = Selectors.Class(Nested(), "m") };
                var __mediumContent = new Style
                {
                    Selector = TemplatePart(Nested(), typeof(ContentPresenter), "PART_ContentPresenter")
                };
                __mediumContent.Add(new Setter(Layoutable.MarginProperty, StaticResource("CheckBoxMediumSpacing")));
                __medium.Add(__mediumContent);
                var __mediumBorder = new Style
                {
                    Selector = TemplatePart(Nested(), typeof(Border), "PART_CheckBorder")
                };
                __mediumBorder.Add(new Setter(Decorator.PaddingProperty, StaticResource("CheckBoxBorderMediumPadding")));
                __medium.Add(__mediumBorder);
                __root.Add(__medium);

                // Unchecked
                var __border = new Style
                {
                    Selector = TemplatePart(Nested(), typeof(Border), "PART_CheckBorder")
                };
                __border.Add(new Setter(Border.BackgroundProperty, Transparent()));
                __border.Add(new Setter(Border.BorderBrushProperty, DynamicResource("BrushGreyscale400")));
                __border.Add(new Setter(Border.BorderThicknessProperty, new Thickness(1.5, 1.5, 1.5, 1.5)));
                // This is the resting unchecked border. Its 1.5 thickness is also what a checked
                // box keeps, because the checked styles below do not set thickness unless an
                // interaction state applies.
                __root.Add(__border);

                // Hover doubles the border thickness from 1.5 to 3 and fills the box with a darker
                // grey.
                var __pointerOver = new Style
                {
                    Selector = TemplatePart(State(":pointerover"), typeof(Border), "PART_CheckBorder")
                };
                __pointerOver.Add(new Setter(Border.BorderThicknessProperty, new Thickness(3d, 3d, 3d, 3d)));
                __pointerOver.Add(new Setter(Border.BackgroundProperty, DynamicResource("BrushGreyscale700")));
                __pointerOver.Add(new Setter(Border.BorderBrushProperty, DynamicResource("BrushGreyscale300")));
                __root.Add(__pointerOver);

                var __focusVisible = new Style
                {
                    Selector = TemplatePart(State(":focus-visible"), typeof(Border), "PART_CheckBorder")
                };
                __focusVisible.Add(new Setter(Border.BackgroundProperty, Transparent()));
                __focusVisible.Add(new Setter(Border.BorderBrushProperty, DynamicResource("BrushGreyscale400")));
                __focusVisible.Add(new Setter(Border.BorderThicknessProperty, new Thickness(3d, 3d, 3d, 3d)));
                __root.Add(__focusVisible);

                // Pressed is added after pointerover, and both match during a click. Its
                // background therefore wins over the hover background.
                var __pressed = new Style
                {
                    Selector = TemplatePart(State(":pressed"), typeof(Border), "PART_CheckBorder")
                };
                __pressed.Add(new Setter(Border.BorderThicknessProperty, new Thickness(3d, 3d, 3d, 3d)));
                __pressed.Add(new Setter(Border.BackgroundProperty, DynamicResource("BrushGreyscale800")));
                __pressed.Add(new Setter(Border.BorderBrushProperty, DynamicResource("BrushGreyscale300")));
                __root.Add(__pressed);

                // Disabled comes after the interaction styles, so its 1.5 thickness and grey
                // brushes override any hover or pressed values that are still matching.
                var __disabled = new Style { Selector = State(":disabled") };
                __disabled.Add(new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushGreyscale600")));
                var __disabledGlyph = new Style
                {
                    Selector = TemplatePart(Nested(), typeof(Path), "PART_CheckGlyph")
                };
                // The glyph stroke uses a static lookup, unlike the border brushes, so it keeps
                // the value found when the theme was built.
                __disabledGlyph.Add(new Setter(Shape.StrokeProperty, StaticResource("BrushGreyscale700")));
                __disabled.Add(__disabledGlyph);
                var __disabledBorder = new Style
                {
                    Selector = TemplatePart(Nested(), typeof(Border), "PART_CheckBorder")
                };
                __disabledBorder.Add(new Setter(Border.BackgroundProperty, Transparent()));
                __disabledBorder.Add(new Setter(Border.BorderBrushProperty, DynamicResource("BrushGreyscale700")));
                __disabledBorder.Add(new Setter(Border.BorderThicknessProperty, new Thickness(1.5, 1.5, 1.5, 1.5)));
                __disabled.Add(__disabledBorder);
                __root.Add(__disabled);

                // Checked
                var __checked = new Style { Selector = State(":checked") };

                // This style overrides only the background and border brush. When the box is not
                // in any other state, the thickness stays at 1.5 from the unchecked border style.
                var __checkedBorder = new Style
                {
                    Selector = TemplatePart(Nested(), typeof(Border), "PART_CheckBorder")
                };
                __checkedBorder.Add(new Setter(Border.BackgroundProperty, DynamicResource("BrushPurple400")));
                __checkedBorder.Add(new Setter(Border.BorderBrushProperty, Transparent()));
                __checked.Add(__checkedBorder);

                var __checkedPointerOver = new Style
                {
                    Selector = TemplatePart(State(":pointerover"), typeof(Border), "PART_CheckBorder")
                };
                __checkedPointerOver.Add(new Setter(Border.BorderThicknessProperty, new Thickness(3d, 3d, 3d, 3d)));
                __checkedPointerOver.Add(new Setter(Border.BackgroundProperty, DynamicResource("BrushPurple500")));
                __checkedPointerOver.Add(new Setter(Border.BorderBrushProperty, DynamicResource("BrushPurple900")));
                __checked.Add(__checkedPointerOver);

                var __checkedFocusVisible = new Style
                {
                    Selector = TemplatePart(State(":focus-visible"), typeof(Border), "PART_CheckBorder")
                };
                __checkedFocusVisible.Add(new Setter(Border.BorderThicknessProperty, new Thickness(3d, 3d, 3d, 3d)));
                __checkedFocusVisible.Add(new Setter(Border.BackgroundProperty, DynamicResource("BrushPurple400")));
                __checkedFocusVisible.Add(new Setter(Border.BorderBrushProperty, DynamicResource("BrushPurple700")));
                __checked.Add(__checkedFocusVisible);

                var __checkedPressed = new Style
                {
                    Selector = TemplatePart(State(":pressed"), typeof(Border), "PART_CheckBorder")
                };
                __checkedPressed.Add(new Setter(Border.BorderThicknessProperty, new Thickness(3d, 3d, 3d, 3d)));
                __checkedPressed.Add(new Setter(Border.BackgroundProperty, DynamicResource("BrushPurple400")));
                __checkedPressed.Add(new Setter(Border.BorderBrushProperty, DynamicResource("BrushPurple600")));
                __checked.Add(__checkedPressed);

                // This repeats the disabled rules inside the checked block. Because the checked
                // block is added after the top-level disabled style, its purple background would
                // otherwise win on a disabled, checked box. Placed last within the checked block,
                // this style restores the grey, transparent look.
                var __checkedDisabled = new Style { Selector = State(":disabled") };
                __checkedDisabled.Add(new Setter(TemplatedControl.ForegroundProperty, DynamicResource("BrushGreyscale600")));
                var __checkedDisabledGlyph = new Style
                {
                    Selector = TemplatePart(Nested(), typeof(Path), "PART_CheckGlyph")
                };
                __checkedDisabledGlyph.Add(new Setter(Shape.StrokeProperty, StaticResource("BrushGreyscale700")));
                __checkedDisabled.Add(__checkedDisabledGlyph);
                var __checkedDisabledBorder = new Style
                {
                    Selector = TemplatePart(Nested(), typeof(Border), "PART_CheckBorder")
                };
                __checkedDisabledBorder.Add(new Setter(Border.BackgroundProperty, Transparent()));
                __checkedDisabledBorder.Add(new Setter(Border.BorderBrushProperty, DynamicResource("BrushGreyscale700")));
                __checkedDisabledBorder.Add(new Setter(Border.BorderThicknessProperty, new Thickness(1.5, 1.5, 1.5, 1.5)));
                __checkedDisabled.Add(__checkedDisabledBorder);
                __checked.Add(__checkedDisabled);

                // The checked block is added after all the unchecked state styles. Its values
                // therefore override those styles whenever the box is checked.
                __root.Add(__checked);

                var __contentPresenter = new Style
                {
                    Selector = TemplatePart(Nested(), typeof(ContentPresenter), "PART_ContentPresenter")
                };
                // With access keys recognized, an underscore in string content marks the access
                // key instead of being shown as text.
                __contentPresenter.Add(new Setter(ContentPresenter.RecognizesAccessKeyProperty, true));
                __root.Add(__contentPresenter);

                return __root;
            }
        }
    }
}
