namespace Belrirel.AvaloniaControls;

/// <summary>
/// A text block with a long and a short form: it shows FullText where that fits the width it is
/// given, else ShortText.
/// </summary>
public class AdaptiveTextBlock : TextBlock
{
    public static readonly StyledProperty<string?> FullTextProperty =
        AvaloniaProperty.Register<AdaptiveTextBlock, string?>(nameof(FullText));

    public static readonly StyledProperty<string?> ShortTextProperty =
        AvaloniaProperty.Register<AdaptiveTextBlock, string?>(nameof(ShortText));

    static AdaptiveTextBlock()
    {
        AffectsMeasure<AdaptiveTextBlock>(FullTextProperty, ShortTextProperty);
    }

    protected override Type StyleKeyOverride => typeof(TextBlock);

    public string? FullText
    {
        get => GetValue(FullTextProperty);
        set => SetValue(FullTextProperty, value);
    }

    public string? ShortText
    {
        get => GetValue(ShortTextProperty);
        set => SetValue(ShortTextProperty, value);
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        SetCurrentValue(TextProperty, FullText);
        var size = base.MeasureOverride(availableSize);
        // Measured against infinite width, the full text always fits.
        if (size.Width <= availableSize.Width || ShortText == null)
            return size;
        SetCurrentValue(TextProperty, ShortText);
        return base.MeasureOverride(availableSize);
    }
}
