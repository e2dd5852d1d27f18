/*
 * Builds the brushes and the round Button theme used by this Styles class. CreateColorBrush reads
 * a Color resource that must already be reachable from this Styles instance and wraps it in a new
 * solid brush. The two gradient builders are static and return a fresh horizontal brush on every
 * call. CreateRoundButtonTheme returns a ControlTheme for Button whose template is a single
 * ContentPresenter built by CreateRoundButtonPresenter.
 */
using System.Collections.Generic;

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

namespace Belrirel.AvaloniaTheme
{
    public partial class DesignTheme : Styles
    {
        private SolidColorBrush CreateColorBrush(string colorKey)
        {
            // The lookup passes a null theme variant and needs the resource to be a Color. A
            // missing key and a key that holds another type, such as a brush, both throw, so a
            // wrong resource fails at load time.
            if (!TryGetResource(colorKey, null, out var color) || color is not Color value)
                throw new KeyNotFoundException($"Static resource '{colorKey}' not found.");

            return new SolidColorBrush { Color = value };
        }

        private static LinearGradientBrush CreatePurpleShineGradientBrush()
        {
            // Relative points run from the left edge (0,0) to the right edge (1,0), so the colour
            // varies across the width only and is constant from top to bottom.
            var brush = new LinearGradientBrush
            {
                StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
                EndPoint = new RelativePoint(1, 0, RelativeUnit.Relative)
            };
            brush.GradientStops.Add(new GradientStop { Offset = 0, Color = Color.FromUInt32(0xFF883E95) });
            // The first and last stops share one colour, and this middle stop sits just past the
            // centre. The gradient therefore lightens towards the middle and darkens back at both
            // edges.
            brush.GradientStops.Add(new GradientStop { Offset = 0.51, Color = Color.FromUInt32(0xFFC37CD0) });
            brush.GradientStops.Add(new GradientStop { Offset = 1, Color = Color.FromUInt32(0xFF883E95) });
            return brush;
        }

        private static LinearGradientBrush CreateSlateGradientBrush()
        {
            var brush = new LinearGradientBrush
            {
                StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
                EndPoint = new RelativePoint(1, 0, RelativeUnit.Relative)
            };
            brush.GradientStops.Add(new GradientStop { Offset = 0, Color = Color.FromUInt32(0xFF5A5A77) });
            brush.GradientStops.Add(new GradientStop { Offset = 1, Color = Color.FromUInt32(0xFF373749) });
            return brush;
        }

        private static ControlTheme CreateRoundButtonTheme()
        {
            var theme = new ControlTheme { TargetType = typeof(Button) };
            theme.Add(new Setter(TemplatedControl.FontFamilyProperty, GlobalFonts.Montserrat));
            // DynamicResourceExtension resolves the key when the theme is applied, so a change to
            // that resource later shows up on existing buttons.
            theme.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("BrushPurple500")));
            theme.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("BrushPurple050")));
            theme.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(4)));
            // A radius of 10000 is far larger than any normal button. Avalonia caps a corner
            // radius at the available size, so the short sides render as full half-circles at any
            // button size.
            theme.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(10000)));
            theme.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left));
            theme.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            theme.Add(new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Center));
            theme.Add(new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center));
            // A null adorner removes the focus outline that would otherwise be drawn around the
            // button.
            theme.Add(new Setter(Control.FocusAdornerProperty, null));
            // This overrides any minimum height from other styles, so the button can shrink to its
            // content plus padding.
            theme.Add(new Setter(Layoutable.MinHeightProperty, 0d));
            theme.Add(new Setter(TemplatedControl.TemplateProperty,
                new FuncControlTemplate<Button>((button, scope) => CreateRoundButtonPresenter(scope))));
            return theme;
        }

        private static ContentPresenter CreateRoundButtonPresenter(INameScope scope)
        {
            // The template has no separate Border. The presenter draws the background, border and
            // rounded corners itself through the bindings below.
            var presenter = new ContentPresenter { Name = "PART_ContentPresenter" };
            // Registering the name in the template scope lets lookups for "PART_ContentPresenter"
            // find this presenter.
            scope.Register("PART_ContentPresenter", presenter);

            presenter.Bind(ContentPresenter.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));
            presenter.Bind(ContentPresenter.HorizontalContentAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty));
            presenter.Bind(ContentPresenter.VerticalContentAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty));
            presenter.Bind(ContentPresenter.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
            presenter.Bind(ContentPresenter.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
            presenter.Bind(ContentPresenter.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
            presenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
            presenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty));
            presenter.Bind(ContentPresenter.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));

            return presenter;
        }
    }
}
