/*
 * Exposes one shared classic card renderer, built during static initialization and handed to every
 * caller.
 */
using System;
using Avalonia;
using Avalonia.Media;

namespace Belrirel.AvaloniaControls;

public static class CardRenderers
{
	private static readonly Lazy<ICardRenderer> _classic = new(() => new ClassicCardRenderer());

	public static ICardRenderer Classic { get; } = _classic.Value;
}
