/*
 * XAML markup extension that picks one of several values by the target Visual's inherited
 * ResponsiveSizing.Size. It returns a binding, so the chosen value switches live as the size
 * changes.
 */
using System;
using Avalonia;
using Avalonia.Data;
using Avalonia.Markup.Xaml;

namespace Belrirel.AvaloniaTheme.Responsive;

public class OnSizeExtension<TReturn>
{
    /// <summary>
    /// Fallback used when the matching size-specific value is null.
    /// </summary>
    public TReturn? Default { get; set; }

    public TReturn? None { get; set; }
    public TReturn? Small { get; set; }
    public TReturn? Medium { get; set; }
    public TReturn? Large { get; set; }

    public IBinding ProvideValue(IServiceProvider provider)
    {
        var targetProvider = (IProvideValueTarget)provider.GetService(typeof(IProvideValueTarget))!;

        if (targetProvider.TargetProperty is null)
            throw new InvalidOperationException("Target property is not a 'AvaloniaProperty'.");
        if (targetProvider.TargetObject is not Avalonia.Visual visual)
            throw new InvalidOperationException("Target object is not a 'Visual'.");

        return CreateObservable(visual).ToBinding();
    }

    private IObservable<TReturn> CreateObservable(Avalonia.Visual targetControl)
    {
        // Example: with Default 10 and Small unset, Small gives 10. Sizes other than Small, Medium
        // and Large give Default. The null-forgiving operator lets a null result pass through when
        // Default is also unset.
        return targetControl
            .GetObservable<ResponsiveSize, TReturn>(ResponsiveSizing.SizeProperty, size => size switch
            {
                ResponsiveSize.Small => Small ?? Default,
                ResponsiveSize.Medium => Medium ?? Default,
                ResponsiveSize.Large => Large ?? Default,
                _ => Default
            }!);
    }
}
