/*
 * Supplies the library's embedded font families and the settings that make Avalonia use them.
 * CreateDefaultFontManagerOptions gives options whose default family is the embedded Montserrat
 * and whose only fallback sends the suit glyph range to Noto Sans Symbols 2. DefaultConfigureFonts
 * swaps the font manager's system font collection for the embedded assets.
 */
using Avalonia.Media;
using Avalonia.Media.Fonts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belrirel.AvaloniaControls
{
    public static class GlobalFonts
    {
        public static FontFamily NotoSansSymbols2 { get; } = new FontFamily("avares://Belrirel.AvaloniaControls/Assets/Fonts#Noto Sans Symbols 2");
        public static FontFamily Montserrat { get; } = new FontFamily("avares://Belrirel.AvaloniaControls/Assets/Fonts#Montserrat");
        public static FontFamily SpaceMono { get; } = new FontFamily("avares://Belrirel.AvaloniaControls/Assets/Fonts#Space Mono");

        public static UnicodeRange SuitGlyphRange { get; } = new(0x2660, 0x2667);

        /// <summary>
        /// Expression-bodied, so each read builds a fresh one-element collection and callers get
        /// their own FontFallback instances.
        /// </summary>
        private static IEnumerable<FontFallback> Fallbacks => [
            new()
            {
                FontFamily = NotoSansSymbols2,
                UnicodeRange = SuitGlyphRange
            }
        ];

        public static FontManagerOptions CreateDefaultFontManagerOptions()
        {
            return new FontManagerOptions
            {
                FontFallbacks = Fallbacks.ToList(),
                DefaultFamilyName = "avares://Belrirel.AvaloniaControls/Assets/Fonts#Montserrat"
            };
        }

        public static void DefaultConfigureFonts(FontManager fontManager)
        {
            // Clear system fonts so the FontManager doesn't try, and fail, to find a font to replace missing glyphs with.
            fontManager.RemoveFontCollection(new Uri("fonts:SystemFonts"));

            // Reuses the system-fonts key so that lookups for it resolve against the embedded
            // asset folder.
            var fontProvider = new EmbeddedFontCollection(new Uri("fonts:SystemFonts"),
                new Uri("avares://Belrirel.AvaloniaControls/Assets/Fonts#Montserrat"));

            fontManager.AddFontCollection(fontProvider);
        }
    }
}
