/*
 * Shared XAML markup-extension logic. ProvideValue checks that the target is a Visual's Avalonia
 * property, then returns a binding that follows that Visual's inherited ResponsiveSizing.Size.
 * Each Size value is mapped through the subclass's ConvertSize, so the bound bool updates whenever
 * the size changes.
 */
using System;
using Avalonia;
using Avalonia.Data;
using Avalonia.Markup.Xaml;

namespace Belrirel.AvaloniaTheme.Responsive;

public abstract class IsResponsiveSizeBaseExtension
{
    public IBinding ProvideValue(IServiceProvider provider)
    {
        var targetProvider = (IProvideValueTarget)provider.GetService(typeof(IProvideValueTarget))!;

        // A null TargetProperty or a non-Visual target object throws right away, while the XAML is
        // being loaded.
        if (targetProvider.TargetProperty is null)
            throw new InvalidOperationException(
                "Target property is not a 'AvaloniaProperty'."
            );
        if (targetProvider.TargetObject is not Avalonia.Visual visual)
            throw new InvalidOperationException("Target object is not a 'Visual'.");

        return CreateObservable(visual).ToBinding();
    }

    private IObservable<bool> CreateObservable(Avalonia.Visual targetControl)
    {
        return targetControl
            .GetObservable(ResponsiveSizing.SizeProperty, ConvertSize);
    }

    /// <summary>
    /// Decides the bool for one size. It is called again on every Size change.
    /// </summary>
    protected abstract bool ConvertSize(ResponsiveSize size);
}
