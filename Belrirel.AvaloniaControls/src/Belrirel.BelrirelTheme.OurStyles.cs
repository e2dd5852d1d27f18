/*
 * Builds Avalonia styling objects in code: a control theme for DialogFrame, a data template that
 * turns CalendarDayInfo items into CalendarDayButton controls, and a control theme for Calendar.
 * Theme setters take most brushes and the corner radius from dynamic resources, so they follow
 * resource changes at runtime. The templates pass the templated control's properties into their
 * visuals through template bindings. Each template factory runs when a control applies it, so
 * every control instance gets its own fresh visual tree.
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
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace Belrirel.AvaloniaControls;

public partial class BelrirelTheme : Avalonia.Styling.Styles
{
    private partial class XamlClosure_17
    {
        public static object? Build_114(IServiceProvider sp)
        {
            var theme = new ControlTheme { TargetType = typeof(DialogFrame) };
            theme.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("SurfaceBrush")));
            theme.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("ButtonForeground")));
            theme.Add(new Setter(TemplatedControl.BorderBrushProperty, new ImmutableSolidColorBrush(0x40CCCCCCu)));
            theme.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2, 2, 2, 2)));
            theme.Add(new Setter(TemplatedControl.CornerRadiusProperty, new DynamicResourceExtension("DialogCornerRadius")));
            theme.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(0, 0, 0, 0)));
            // The frame itself must not clip, so the glow shadow drawn by its outer border can
            // extend past its bounds. Clipping is done by the inner border built in Build_115.
            theme.Add(new Setter(Visual.ClipToBoundsProperty, false));
            // The lambda ignores the control argument and passes only the name scope, because
            // Build_115 needs nothing else.
            theme.Add(new Setter(TemplatedControl.TemplateProperty,
                new FuncControlTemplate<DialogFrame>((_, scope) => Build_115(scope))));
            return theme;
        }

        public static Control Build_115(INameScope scope)
        {
            var border = new Border();
            border.Bind(Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty));
            border.Bind(Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty));
            border.Bind(Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty));
            // Unlike the other properties, the shadow is not template-bound, so every frame takes
            // it from the shared DialogFrameGlow resource.
            border.Bind(Border.BoxShadowProperty, new DynamicResourceExtension("DialogFrameGlow"));
            border.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));
            border.Bind(Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty));

            // This inner border clips the content to the same rounded corners. Clipping on the
            // outer border would also cut off the shadow it draws.
            var clip = new Border();
            border.Child = clip;
            clip.ClipToBounds = true;
            clip.Bind(Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty));

            var presenter = new ContentPresenter();
            clip.Child = presenter;
            presenter.Name = "PART_ContentPresenter";
            // Registering the presenter under its PART_ name lets the templated control find it in
            // the template's name scope; without this the lookup by name fails.
            presenter.RegisterInNameScope(scope);
            presenter.Bind(ContentPresenter.HorizontalContentAlignmentProperty, new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty));
            presenter.Bind(ContentPresenter.VerticalContentAlignmentProperty, new TemplateBinding(ContentControl.VerticalContentAlignmentProperty));
            presenter.Bind(ContentPresenter.ContentProperty, new TemplateBinding(ContentControl.ContentProperty));
            presenter.Bind(ContentPresenter.ContentTemplateProperty, new TemplateBinding(ContentControl.ContentTemplateProperty));
            presenter.RecognizesAccessKey = true;

            return border;
        }

        public static object? Build_116(IServiceProvider sp)
        {
            // Both lambda parameters are ignored. The bindings in Build_117 resolve against the
            // button's DataContext, which the items host sets to each CalendarDayInfo.
            return new FuncDataTemplate<CalendarDayInfo>((_, _) => Build_117());
        }

        public static Control Build_117()
        {
            var button = new CalendarDayButton();
            button.Bind(ContentControl.ContentProperty, new Binding("Day"));
            button.Bind(CalendarDayButton.IsCompletedProperty, new Binding("IsCompleted"));
            button.Bind(CalendarDayButton.IsSelectableProperty, new Binding("IsSelectable"));
            button.Bind(CalendarDayButton.IsSelectedProperty, new Binding("IsSelected"));
            // The leading "!" negates the bound value, so placeholder days are built but hidden.
            button.Bind(Visual.IsVisibleProperty, new Binding("!IsPlaceholder"));
            button.Bind(CalendarDayButton.ScoreProperty, new Binding("Score"));
            return button;
        }

        public static object? Build_118(IServiceProvider sp)
        {
            var theme = new ControlTheme { TargetType = typeof(Calendar) };
            theme.Add(new Setter(Layoutable.MinWidthProperty, 315d));
            theme.Add(new Setter(TemplatedControl.TemplateProperty,
                new FuncControlTemplate((_, _) => (Control)Build_119(sp)!)));
            return theme;
        }
    }
}
