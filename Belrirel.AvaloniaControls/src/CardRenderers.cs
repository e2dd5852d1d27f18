using Belrirel.Ui.Shared.UserConfiguration.Options;
using System;
using System.Threading;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// The built-in card renderers — singletons, so the vector renderers' geometry/font/brush
/// cache survives across the many cards a table shows.
/// </summary>
public static class CardRenderers
{
    /// <summary>
    /// With PublicationOnly, concurrent first reads may each build a renderer, but only one is kept
    /// and every caller gets that one.
    /// </summary>
    private static readonly Lazy<ICardRenderer> _classic = new(() => new ClassicCardRenderer(), LazyThreadSafetyMode.PublicationOnly);
    private static readonly Lazy<ICardRenderer> _twoColor = new(() => new TwoColorCardRenderer(), LazyThreadSafetyMode.PublicationOnly);
    private static readonly Lazy<ICardRenderer> _fourColor = new(() => new FourColorCardRenderer(), LazyThreadSafetyMode.PublicationOnly);

    public static ICardRenderer Classic => _classic.Value;
    public static ICardRenderer TwoColor => _twoColor.Value;
    public static ICardRenderer FourColor => _fourColor.Value;

    /// <summary>
    /// Any other value, including undefined ones, falls back to Classic.
    /// </summary>
    public static ICardRenderer For(CardRendererKind kind) => kind switch
    {
        CardRendererKind.TwoColor => TwoColor,
        CardRendererKind.FourColor => FourColor,
        _ => Classic,
    };
}
