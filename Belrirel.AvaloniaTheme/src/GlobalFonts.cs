/*
 * Holds the theme's embedded font families and sets up Avalonia's font manager.
 * CreateDefaultFontManagerOptions makes Montserrat the default family and routes card-suit glyphs
 * to Noto Sans Symbols 2. DefaultConfigureFonts replaces the system font collection with the
 * embedded one.
 */
using Avalonia.Media;
using Avalonia.Media.Fonts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belrirel.AvaloniaTheme
{
	public static class GlobalFonts
    {
        public static FontFamily Montserrat { get; } = new("avares://Belrirel.AvaloniaTheme/Assets/Fonts#Montserrat");
        // The brand face, which is Montserrat, the app's default family.
        public static FontFamily Belrirel { get; } = Montserrat;
        public static FontFamily NotoSansSymbols2 { get; } = new("avares://Belrirel.AvaloniaTheme/Assets/Fonts#Noto Sans Symbols 2");
		public static FontFamily SpaceMono { get; } = new("avares://Belrirel.AvaloniaTheme/Assets/Fonts#Space Mono");

		/// <summary>
		/// The range spans eight code points, 0x2660 through 0x2667 inclusive.
		/// </summary>
		public static UnicodeRange SuitGlyphRange { get; } = new(0x2660, 0x2667);

		/// <summary>
		/// Because this property is expression-bodied, each read builds a new fallback list.
		/// </summary>
		private static IEnumerable<FontFallback> Fallbacks =>
			[
			new() { FontFamily = NotoSansSymbols2, UnicodeRange = SuitGlyphRange }
			];

		public static FontManagerOptions CreateDefaultFontManagerOptions()
		{
			return new FontManagerOptions
			{
				FontFallbacks = Fallbacks.ToList(),
				DefaultFamilyName = "avares://Belrirel.AvaloniaTheme/Assets/Fonts#Montserrat"
			};
		}

		public static void DefaultConfigureFonts(FontManager fontManager)
		{
			// The system collection is removed first, so the embedded collection added below takes
			// the fonts:SystemFonts key that the system collection held.
			fontManager.RemoveFontCollection(new Uri("fonts:SystemFonts"));

			var embeddedFontCollection = new EmbeddedFontCollection(
				new Uri("fonts:SystemFonts", UriKind.Absolute),
				new Uri("avares://Belrirel.AvaloniaTheme/Assets/Fonts#Montserrat", UriKind.Absolute));

			fontManager.AddFontCollection(embeddedFontCollection);
		}
	}
}
