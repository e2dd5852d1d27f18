/*
 * Builds, in code, a dimming overlay with a centred card that shows the outcome of the last
 * action, a note about points, and buttons for "Next hand" and "Keep playing". Every binding
 * resolves against the view's inherited DataContext. The card's "is-showing" class follows
 * IsZeroFreqPlayShowing, and a local style turns that class into a 200 ms scale-in or scale-out
 * animation. Brushes come from resource lookups that yield null when a key is missing.
 */
using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Belrirel.AvaloniaControls;
using Belrirel.AvaloniaTheme;
using Belrirel.AvaloniaTheme.Responsive;

namespace Belrirel.Ui.Features.Drills;

public partial class DrillTableView : UserControl
{
    private Control CreateZeroFreqPlayOverlay()
    {
        // The overlay Panel fills its host, and its half-transparent black background dims
        // whatever lies beneath the card.
        var overlay = new Panel
        {
            Background = new ImmutableSolidColorBrush(0x80000000u),
        };

        var border = new Border
        {
            MaxWidth = 420,
            Margin = new Thickness(16),
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Background = FindStaticResource("BrushGreyscale800") as IBrush,
            BorderBrush = FindStaticResource("TableCellBorderBrush") as IBrush,
            BorderThickness = new Thickness(1),
            BoxShadow = BoxShadows.Parse("0 22 48 0 #33000000, 0 6 16 0 #52000000"),
            CornerRadius = new CornerRadius(16),
        };
        border.Classes.Add("zero-freq-play-border");
        // This toggles the "is-showing" class on the card to follow IsZeroFreqPlayShowing, and the
        // nested selectors in CreateZeroFreqPlayBorderStyle match on that class name, so the two
        // must stay the same.
        border.BindClass("is-showing", new Binding("IsZeroFreqPlayShowing"), null);
        // The style goes into this border's own Styles, so its selectors only reach this card.
        border.Styles.Add(CreateZeroFreqPlayBorderStyle());
        overlay.Children.Add(border);

        var content = new StackPanel
        {
            Spacing = 20,
        };
        var contentMargin = new ResponsiveThicknessExtension
        {
            Default = new Thickness(24, 20, 24, 20),
            Small = new Thickness(16),
        };
        // The extension is called outside XAML with no service provider, and the result is bound
        // rather than assigned, so the padding can switch between 24/20 by default and 16 on small
        // layouts.
        content.Bind(MarginProperty, contentMargin.ProvideValue(null!));
        border.Child = content;

        var messages = new StackPanel
        {
            Spacing = 6,
        };
        content.Children.Add(messages);

        var title = new TextBlock
        {
            Foreground = FindStaticResource("BrushGreyscale050") as IBrush,
            TextWrapping = TextWrapping.Wrap,
        };
        title.Classes.Add("h5");
        // Binding Inlines through the converter lets the title carry formatted runs rather than
        // one plain string.
        title.Bind(TextBlock.InlinesProperty, new Binding("LastActionResult")
        {
            Converter = DrillTableConverters.SolverNeverMessage,
        });
        messages.Children.Add(title);

        var noPointsText = new TextBlock
        {
            Foreground = FindStaticResource("BrushGreyscale300") as IBrush,
            Text = "You won't earn points for the rest of this hand.",
            TextWrapping = TextWrapping.Wrap,
        };
        noPointsText.Classes.Add("body-small");
        // The "!" path negates IsLearningMode, so this line and learningModeText below show in
        // opposite cases and only one of them is visible at a time.
        noPointsText.Bind(IsVisibleProperty, new Binding("!IsLearningMode"));
        messages.Children.Add(noPointsText);

        var learningModeText = new TextBlock
        {
            Foreground = FindStaticResource("BrushGreyscale300") as IBrush,
            Text = "You're still in learning mode. No points will be earned or lost.",
            TextWrapping = TextWrapping.Wrap,
        };
        learningModeText.Classes.Add("body-small");
        learningModeText.Bind(IsVisibleProperty, new Binding("IsLearningMode"));
        messages.Children.Add(learningModeText);

        var actions = new StackPanel
        {
            Spacing = 10,
        };
        content.Children.Add(actions);

        // IsDefault makes Enter trigger this button, and IsCancel on keepPlayingButton does the
        // same for Escape.
        var nextHandButton = new SolidButton
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Content = "Next hand",
            IsDefault = true,
        };
        nextHandButton.Classes.Add("primary");
        nextHandButton.Classes.Add("m");
        // This attaches the N key to this button through the ButtonHotkey attached property.
        ButtonHotkey.SetKey(nextHandButton, Key.N);
        nextHandButton.Bind(Button.CommandProperty, new Binding("NextHandCommand"));
        actions.Children.Add(nextHandButton);

        var keepPlayingButton = new SolidButton
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Content = "Keep playing",
            IsCancel = true,
        };
        keepPlayingButton.Classes.Add("secondary");
        keepPlayingButton.Classes.Add("m");
        keepPlayingButton.Bind(Button.CommandProperty, new Binding("KeepPlayingCommand"));
        actions.Children.Add(keepPlayingButton);

        return overlay;
    }

    private static Style CreateZeroFreqPlayBorderStyle()
    {
        var style = new Style(x => x.OfType<Border>().Class("zero-freq-play-border"));

        // The showing and hidden styles are mutually exclusive through Not, so each class change
        // switches which one applies and starts its animation. The setter then holds the final
        // scale once the animation ends.
        var showing = new Style(x => x.Nesting().Class("is-showing"));
        showing.Animations.Add(CreateScaleAnimation(0, 1));
        showing.Setters.Add(new Setter(RenderTransformProperty, new ScaleTransform(1, 1)));
        style.Children.Add(showing);

        var hidden = new Style(x => x.Nesting().Not(y => y.Class("is-showing")));
        hidden.Animations.Add(CreateScaleAnimation(1, 0));
        // At scale 0 the card shrinks to nothing, while the dimming panel stays as it is.
        hidden.Setters.Add(new Setter(RenderTransformProperty, new ScaleTransform(0, 0)));
        style.Children.Add(hidden);

        return style;
    }

    /// <summary>
    /// The animation moves the scale from the first keyframe (cue 0) to the last (cue 1) once over
    /// 200 ms. For example, (0, 1) grows the card from nothing to full size, and FillMode.Forward
    /// keeps the final value afterwards.
    /// </summary>
    private static Animation CreateScaleAnimation(double from, double to)
    {
        return new Animation
        {
            FillMode = FillMode.Forward,
            IterationCount = new IterationCount(1),
            Duration = TimeSpan.FromMilliseconds(200),
            Children =
            {
                new KeyFrame
                {
                    Cue = new Cue(0d),
                    Setters =
                    {
                        new Setter(ScaleTransform.ScaleXProperty, from),
                        new Setter(ScaleTransform.ScaleYProperty, from),
                    },
                },
                new KeyFrame
                {
                    Cue = new Cue(1d),
                    Setters =
                    {
                        new Setter(ScaleTransform.ScaleXProperty, to),
                        new Setter(ScaleTransform.ScaleYProperty, to),
                    },
                },
            },
        };
    }

    /// <summary>
    /// This returns null instead of throwing when the key isn't found, so the "as IBrush" casts
    /// above give null brushes for missing keys.
    /// </summary>
    private object? FindStaticResource(string key)
    {
        return this.TryFindResource(key, out var value) ? value : null;
    }
}
