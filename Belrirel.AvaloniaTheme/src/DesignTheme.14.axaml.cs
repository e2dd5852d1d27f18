/*
 * Builds the control theme for CheckBox: one ControlTheme object receives base setters, a template
 * setter and a tree of nested styles for size classes and interaction states. Build_186 creates
 * the theme, adds everything to it through several local aliases that all point to the same
 * object, and returns it. Most brush values come from DynamicResource lookups on one shared
 * context, and each setter is pushed as that context's parent while its value is provided. The
 * template's visual tree is not built here; the template only holds a deferred factory that calls
 * Build_187.
 */
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Styling;

using CC = global::Avalonia.Controls.CheckBox;
using CBS = global::Avalonia.Controls.Border;
using CPR = global::Avalonia.Controls.Primitives;
using CPS = global::Avalonia.Controls.Presenters;
using CST = global::Avalonia.Controls.Shapes;
using CT = global::Avalonia.Styling.ControlTheme;
using DR = global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension;
using IE = global::System.IServiceProvider;
using IMS = global::Avalonia.Media.Immutable.ImmutableSolidColorBrush;
using IN = global::Avalonia.Input;
using SR = global::Avalonia.Markup.Xaml.MarkupExtensions.StaticResourceExtension;
using TM = global::Avalonia.Markup.Xaml.Templates.ControlTemplate;
using XTT = global::Avalonia.Markup.Xaml.XamlIl.Runtime.XamlIlRuntimeHelpers;

namespace Belrirel.AvaloniaTheme;

public partial class DesignTheme : Styles
{
    private partial class d
    {
    /// <summary>
    /// Returns the finished theme as object. The provider is the only input and is used only to
    /// create the markup context shared by every resource lookup below. The unsafe modifier is
    /// needed to take the function pointer to Build_187.
    /// </summary>
    public static unsafe object Build_186(IE provider)
    {
        // The same context serves every PushParent/PopParent pair below, so each push is matched
        // by its pop before the next setter is started.
        var context = CreateContext(provider);
        // c is the object finally returned. config, as1, controlTheme and config0 are further
        // names for this same instance, so every Add below lands on it whichever alias is used.
        var c = new CT { TargetType = typeof(CC) };
        var config = c;
        var as1 = config;

        // Foreground is a DynamicResource, so it follows later changes to the BrushGreyscale100
        // resource instead of being fixed when this method runs.
        var as0 = new Setter { Property = CPR.TemplatedControl.ForegroundProperty };
        var p = as0;
        // The setter is made the current parent during ProvideValue so the extension can tell
        // which setter it is filling. The pop then restores the stack for the next setter.
        context.PushParent(p);
        p.Value = new DR("BrushGreyscale100").ProvideValue(context);
        context.PopParent();

        as1.Add(as0);

        // This fixed brush constant is reused for the PART_CheckBorder background in the resting,
        // focus-visible and disabled states, and as the border brush of the checked state.
        config.Add(new Setter
        {
            Property = CPR.TemplatedControl.BackgroundProperty,
            Value = new IMS(16777215)
        });

        // The control itself hugs the left edge, and its content is centred vertically and
        // left-aligned within it.
        config.Add(new Setter
        {
            Property = Layoutable.HorizontalAlignmentProperty,
            Value = global::Avalonia.Layout.HorizontalAlignment.Left
        });

        config.Add(new Setter
        {
            Property = ContentControl.VerticalContentAlignmentProperty,
            Value = global::Avalonia.Layout.VerticalAlignment.Center
        });

        config.Add(new Setter
        {
            Property = ContentControl.HorizontalContentAlignmentProperty,
            Value = global::Avalonia.Layout.HorizontalAlignment.Left
        });

        // One Cursor instance is created here and becomes the setter's value for every CheckBox
        // that uses this theme.
        config.Add(new Setter
        {
            Property = IN.InputElement.CursorProperty,
            Value = new IN.Cursor(IN.StandardCursorType.Hand)
        });

        // Setting FocusAdorner to null removes the separate focus adorner. Keyboard focus is shown
        // instead by the :focus-visible styles below, which widen PART_CheckBorder to 3.
        config.Add(new Setter { Property = Control.FocusAdornerProperty, Value = null });

        var controlTheme = config;

        // The template setter also goes through the push/pop pair, so the factory is created while
        // this setter is the context's parent.
        var as20 = new Setter { Property = CPR.TemplatedControl.TemplateProperty };
        p = as20;
        context.PushParent(p);
        // The ControlTemplate holds only a factory. The function pointer to Build_187 and the
        // captured context are wrapped so the template's controls are created when the factory is
        // invoked, not while this theme is built.
        p.Value = new TM { Content = XTT.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IE, object>)&Build_187, context) };
        context.PopParent();

        controlTheme.Add(as20);

        // From here on, nested styles are added. Nesting(null) stands for the CheckBox the theme
        // is applied to, and Template(...) reaches named parts inside its template.
        var config0 = c;

        // Match Class
        var nf1 = new Style { Selector = Selectors.Class(Selectors.Nesting(null), "s") };
        // This is the style for class "s". n keeps pointing to it while n0 is reused for each part
        // style added into it.
        var n0 = nf1;
        var n = n0;

        // Match child Name
        n0 = new Style { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(CPS.ContentPresenter)), "PART_ContentPresenter") };
        var as19 = n0;

        var as10 = new Setter { Property = Layoutable.MarginProperty };
        p = as10;
        context.PushParent(p);
        // StaticResource values are resolved once when this method runs, so this spacing and
        // padding do not follow later resource changes.
        p.Value = new SR("CheckBoxSmallSpacing").ProvideValue(context);
        context.PopParent();

        as19.Add(as10);
        // Adding the part style into n makes it apply only when the CheckBox carries class "s".
        n.Add(as19);

        // Match child Name
        n0 = new Style { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(CBS)), "PART_CheckBorder") };
        var as8 = n0;

        var as11 = new Setter { Property = Decorator.PaddingProperty };
        p = as11;
        context.PushParent(p);
        p.Value = new SR("CheckBoxBorderSmallPadding").ProvideValue(context);
        context.PopParent();

        as8.Add(as11);
        n.Add(as8);

        // The class styles change only margin and padding. A CheckBox with neither "s" nor "m"
        // gets neither adjustment.
        config0.Add(n);

        // Match Class
        var nf2 = new Style { Selector = Selectors.Class(Selectors.Nesting(null), "m") };
        // This block has the same shape as the "s" block, with medium keys. o stays on the class
        // style and o1 is reused for the two part styles.
        var o1 = nf2;
        var o = o1;

        // Match child Name
        o1 = new Style { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(CPS.ContentPresenter)), "PART_ContentPresenter") };
        var as9 = o1;

        var as13 = new Setter { Property = Layoutable.MarginProperty };
        p = as13;
        context.PushParent(p);
        p.Value = new SR("CheckBoxMediumSpacing").ProvideValue(context);
        context.PopParent();

        as9.Add(as13);
        o.Add(as9);

        // Match child Name
        o1 = new Style { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(CBS)), "PART_CheckBorder") };
        var as9a = o1;

        var as12 = new Setter { Property = Decorator.PaddingProperty };
        p = as12;
        context.PushParent(p);
        p.Value = new SR("CheckBoxBorderMediumPadding").ProvideValue(context);
        context.PopParent();

        as9a.Add(as12);
        o.Add(as9a);

        config0.Add(o);

        // Match child Name
        var nf7 = new Style { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(CBS)), "PART_CheckBorder") };
        // Resting look of PART_CheckBorder: thickness 1.5 on all sides, the fixed background brush
        // and a BrushGreyscale400 border. Later state styles override these values.
        var o3 = nf7;
        var o2 = o3;

        o3.Add(new Setter { Property = CBS.BackgroundProperty, Value = new IMS(16777215) });

        var as15 = new Setter { Property = CBS.BorderBrushProperty };
        p = as15;
        context.PushParent(p);
        p.Value = new DR("BrushGreyscale400").ProvideValue(context);
        context.PopParent();

        o2.Add(as15);
        o2.Add(new Setter { Property = CBS.BorderThicknessProperty, Value = new global::Avalonia.Thickness(1.5d, 1.5d, 1.5d, 1.5d) });

        config0.Add(o2);

        // Match child Name
        var nf3 = new Style
        {
            Selector = Selectors.Name(Selectors.OfType(
                Selectors.Template(
                    Selectors.Class(Selectors.Nesting(null), ":pointerover")), typeof(CBS)), "PART_CheckBorder")
        };
        // Hover raises the border from 1.5 to 3 and changes the fill to BrushGreyscale700 with a
        // BrushGreyscale300 border. The pseudo-class is tested on the CheckBox itself, before
        // Template(...) descends into the part.
        var p3 = nf3;

        p3.Add(new Setter { Property = CBS.BorderThicknessProperty, Value = new global::Avalonia.Thickness(3d, 3d, 3d, 3d) });

        var as18 = new Setter { Property = CBS.BackgroundProperty };
        p = as18;
        context.PushParent(p);
        p.Value = new DR("BrushGreyscale700").ProvideValue(context);
        context.PopParent();

        p3.Add(as18);

        var as17 = new Setter { Property = CBS.BorderBrushProperty };
        p = as17;
        context.PushParent(p);
        p.Value = new DR("BrushGreyscale300").ProvideValue(context);
        context.PopParent();

        p3.Add(as17);

        config0.Add(nf3);

        // Focus-visible
        var nf5 = new Style
        {
            Selector = Selectors.Name(Selectors.OfType(
                Selectors.Template(
                    Selectors.Class(Selectors.Nesting(null), ":focus-visible")), typeof(CBS)), "PART_CheckBorder")
        };
        // Keyboard focus uses thickness 3 like hover but keeps the resting background and
        // BrushGreyscale400 border, so only the width changes.
        var p5 = nf5;

        p5.Add(new Setter { Property = CBS.BorderThicknessProperty, Value = new global::Avalonia.Thickness(3d, 3d, 3d, 3d) });
        p5.Add(new Setter { Property = CBS.BackgroundProperty, Value = new IMS(16777215) });

        var as20a = new Setter { Property = CBS.BorderBrushProperty };
        p = as20a;
        context.PushParent(p);
        p.Value = new DR("BrushGreyscale400").ProvideValue(context);
        context.PopParent();

        p5.Add(as20a);

        config0.Add(nf5);

        // Match child Name
        var nf6 = new Style
        {
            Selector = Selectors.Name(Selectors.OfType(
                Selectors.Template(
                    Selectors.Class(Selectors.Nesting(null), ":pressed")), typeof(CBS)), "PART_CheckBorder")
        };
        // Pressed sets thickness 3, fill BrushGreyscale800 and border BrushGreyscale300. It is
        // added after the hover and focus styles, so its setters win when a pressed box is also
        // hovered or focused.
        var p7 = nf6;

        p7.Add(new Setter { Property = CBS.BorderThicknessProperty, Value = new global::Avalonia.Thickness(3d, 3d, 3d, 3d) });

        var as20b = new Setter { Property = CBS.BackgroundProperty };
        p = as20b;
        context.PushParent(p);
        p.Value = new DR("BrushGreyscale800").ProvideValue(context);
        context.PopParent();

        p7.Add(as20b);

        var as20c = new Setter { Property = CBS.BorderBrushProperty };
        p = as20c;
        context.PushParent(p);
        p.Value = new DR("BrushGreyscale300").ProvideValue(context);
        context.PopParent();

        p7.Add(as20c);

        config0.Add(nf6);

        // Pseudoclass
        var nf4 = new Style
        {
            Selector = Selectors.Class(Selectors.Nesting(null), ":disabled")
        };
        // :disabled dims the foreground and returns the box to thickness 1.5 with a
        // BrushGreyscale700 border. It is added after the hover, focus and pressed styles, so it
        // takes precedence over them when they also match.
        var p4 = nf4;

        var as20d = new Setter { Property = CPR.TemplatedControl.ForegroundProperty };
        p = as20d;
        context.PushParent(p);
        p.Value = new DR("BrushGreyscale600").ProvideValue(context);
        context.PopParent();

        p4.Add(as20d);

        // Match child Name
        var nf4a = new Style
        {
            Selector = Selectors.Name(Selectors.OfType(
                Selectors.Template(Selectors.Nesting(null)), typeof(CST.Path)), "PART_CheckGlyph")
        };
        var p4a = nf4a;

        var as20e = new Setter { Property = CST.Shape.StrokeProperty };
        p = as20e;
        context.PushParent(p);
        // The glyph stroke uses a StaticResource and is resolved once here, while the other
        // brushes in this block are dynamic.
        p.Value = new SR("BrushGreyscale700").ProvideValue(context);
        context.PopParent();

        p4a.Add(as20e);

        p4.Add(nf4a);

        // Match child Name
        var nf4b = new Style { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(CBS)), "PART_CheckBorder") };
        var p4b = nf4b;

        p4b.Add(new Setter { Property = CBS.BackgroundProperty, Value = new IMS(16777215) });

        var as14 = new Setter { Property = CBS.BorderBrushProperty };
        p = as14;
        context.PushParent(p);
        p.Value = new DR("BrushGreyscale700").ProvideValue(context);
        context.PopParent();

        p4b.Add(as14);
        p4b.Add(new Setter { Property = CBS.BorderThicknessProperty, Value = new global::Avalonia.Thickness(1.5d, 1.5d, 1.5d, 1.5d) });

        p4.Add(nf4b);

        config0.Add(nf4);

        // Pseudoclass
        var nf4c = new Style
        {
            Selector = Selectors.Class(Selectors.Nesting(null), ":checked")
        };
        var p4c = nf4c;
        // The :checked block repeats every state for the checked look. It is added to the theme
        // after all unchecked state styles, so where both match, its setters override them.
        var checkedStyle = p4c;

        // Match child Name
        var nf4d = new Style { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(CBS)), "PART_CheckBorder") };
        var p4d = nf4d;

        // Checked resting look is a BrushPurple400 fill with the fixed brush constant as border.
        // Thickness is not set here, so the 1.5 from the base style remains.
        var as13f = new Setter { Property = CBS.BackgroundProperty };
        var as2 = as13f;
        context.PushParent(as2);
        as2.Value = new DR("BrushPurple400").ProvideValue(context);
        context.PopParent();

        p4d.Add(as13f);
        p4d.Add(new Setter { Property = CBS.BorderBrushProperty, Value = new IMS(16777215) });

        checkedStyle.Add(nf4d);

        // Match child Name
        var nf4f = new Style
        {
            Selector = Selectors.Name(Selectors.OfType(
                Selectors.Template(
                    Selectors.Class(Selectors.Nesting(null), ":pointerover")), typeof(CBS)), "PART_CheckBorder")
        };
        // Nested styles combine both conditions. For example, a box that is checked and hovered
        // gets thickness 3, fill BrushPurple500 and border BrushPurple900, overriding the
        // unchecked hover values added earlier.
        var p4f = nf4f;

        p4f.Add(new Setter { Property = CBS.BorderThicknessProperty, Value = new global::Avalonia.Thickness(3d, 3d, 3d, 3d) });

        var as21 = new Setter { Property = CBS.BackgroundProperty };
        var as3 = as21;
        context.PushParent(as3);
        as3.Value = new DR("BrushPurple500").ProvideValue(context);
        context.PopParent();

        p4f.Add(as21);

        var as20f = new Setter { Property = CBS.BorderBrushProperty };
        as3 = as20f;
        context.PushParent(as3);
        as3.Value = new DR("BrushPurple900").ProvideValue(context);
        context.PopParent();

        p4f.Add(as20f);

        checkedStyle.Add(nf4f);

        // Focus-visible
        var nf4g = new Style
        {
            Selector = Selectors.Name(Selectors.OfType(
                Selectors.Template(
                    Selectors.Class(Selectors.Nesting(null), ":focus-visible")), typeof(CBS)), "PART_CheckBorder")
        };
        // Checked and focused keeps the BrushPurple400 fill and uses a BrushPurple700 border at
        // thickness 3.
        var p4g = nf4g;

        p4g.Add(new Setter { Property = CBS.BorderThicknessProperty, Value = new global::Avalonia.Thickness(3d, 3d, 3d, 3d) });

        var as21c = new Setter { Property = CBS.BackgroundProperty };
        as3 = as21c;
        context.PushParent(as3);
        as3.Value = new DR("BrushPurple400").ProvideValue(context);
        context.PopParent();

        p4g.Add(as21c);

        var as21d = new Setter { Property = CBS.BorderBrushProperty };
        as3 = as21d;
        context.PushParent(as3);
        as3.Value = new DR("BrushPurple700").ProvideValue(context);
        context.PopParent();

        p4g.Add(as21d);

        checkedStyle.Add(nf4g);

        // Match child Name
        var nf4h = new Style
        {
            Selector = Selectors.Name(Selectors.OfType(
                Selectors.Template(
                    Selectors.Class(Selectors.Nesting(null), ":pressed")), typeof(CBS)), "PART_CheckBorder")
        };
        // Checked and pressed also keeps BrushPurple400 as fill. It differs from the focused look
        // only in its BrushPurple600 border.
        var p4h = nf4h;

        p4h.Add(new Setter { Property = CBS.BorderThicknessProperty, Value = new global::Avalonia.Thickness(3d, 3d, 3d, 3d) });

        var as21e = new Setter { Property = CBS.BackgroundProperty };
        as3 = as21e;
        context.PushParent(as3);
        as3.Value = new DR("BrushPurple400").ProvideValue(context);
        context.PopParent();

        p4h.Add(as21e);

        var as21f = new Setter { Property = CBS.BorderBrushProperty };
        as3 = as21f;
        context.PushParent(as3);
        as3.Value = new DR("BrushPurple600").ProvideValue(context);
        context.PopParent();

        p4h.Add(as21f);

        checkedStyle.Add(nf4h);

        // Pseudoclass
        var nf8 = new Style
        {
            Selector = Selectors.Class(Selectors.Nesting(null), ":disabled")
        };
        // A second :disabled block sits inside :checked. Without it, the checked purple setters
        // above would outrank the earlier :disabled style for a disabled box that is checked. It
        // restores the same greyscale foreground, glyph stroke, fill, border and 1.5 thickness.
        var p8 = nf8;

        var aCA = new Setter { Property = CPR.TemplatedControl.ForegroundProperty };
        p = aCA;
        context.PushParent(p);
        p.Value = new DR("BrushGreyscale600").ProvideValue(context);
        context.PopParent();

        p8.Add(aCA);

        // Match child Name
        var nf8a = new Style
        {
            Selector = Selectors.Name(Selectors.OfType(
                Selectors.Template(Selectors.Nesting(null)), typeof(CST.Path)), "PART_CheckGlyph")
        };
        var p8a = nf8a;

        var aCB = new Setter { Property = CST.Shape.StrokeProperty };
        p = aCB;
        context.PushParent(p);
        // Same static stroke lookup as in the unchecked disabled block, resolved once when this
        // method runs.
        p.Value = new SR("BrushGreyscale700").ProvideValue(context);
        context.PopParent();

        p8a.Add(aCB);

        p8.Add(nf8a);

        // Match child Name
        var nf8b = new Style { Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(CBS)), "PART_CheckBorder") };
        var p8b = nf8b;

        p8b.Add(new Setter { Property = CBS.BackgroundProperty, Value = new IMS(16777215) });

        var aCC = new Setter { Property = CBS.BorderBrushProperty };
        p = aCC;
        context.PushParent(p);
        p.Value = new DR("BrushGreyscale700").ProvideValue(context);
        context.PopParent();

        p8b.Add(aCC);
        p8b.Add(new Setter { Property = CBS.BorderThicknessProperty, Value = new global::Avalonia.Thickness(1.5d, 1.5d, 1.5d, 1.5d) });

        p8.Add(nf8b);

        // nf8 is nested under checkedStyle, so it matches only when the CheckBox is both checked
        // and disabled.
        checkedStyle.Add(nf8);

        // p4c is the same object as checkedStyle. Adding it here attaches the whole checked
        // subtree to the theme in one step.
        config0.Add(p4c);

        // RecognizesAccessKey on the content presenter lets an access-key marker in the CheckBox
        // content act as a keyboard access key rather than being shown as text.
        config0.Add(new Style
        {
            Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(CPS.ContentPresenter)), "PART_ContentPresenter"),
            Setters =
            {
                new Setter { Property = CPS.ContentPresenter.RecognizesAccessKeyProperty, Value = true }
            }
        });

        // Returns c, which by now holds every setter and nested style added through its aliases.
        return c;
    }
    }
}
