/*
 * Parses a small inline markup, with bold, italic, bold-italic and suit tokens, into Avalonia
 * Runs, and toggles a marker around an editor selection or the word under the caret. ToInlines
 * starts Append at normal weight and style. Append walks the regex matches from left to right,
 * emits plain runs for the gaps, and recurses into the inner text of emphasis matches so that
 * nested markup keeps the outer weight or style. ApplyToggle works only on strings and indexes. It
 * uses GetEnclosingToken to pick a word when nothing is selected and IsSurroundedBy to catch
 * markers that sit just outside the range.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Avalonia.Controls.Documents;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace Belrirel.AvaloniaControls;

public static partial class TeltetecMarkup
{
    public const string BoldMarker = "**";
    public const string ItalicMarker = "_";

    /// <summary>
    /// Shared immutable brushes for the suit glyphs. Spades get none and keep the inherited
    /// foreground.
    /// </summary>
    private static readonly IBrush _heart = new ImmutableSolidColorBrush(Color.Parse("#DF2E36"));
    private static readonly IBrush _diamond = new ImmutableSolidColorBrush(Color.Parse("#36B2CE"));
    private static readonly IBrush _club = new ImmutableSolidColorBrush(Color.Parse("#25B131"));

    /// <summary>
    /// The triple-star branch comes before the double and single ones, so "***x***" is read as bold
    /// italic rather than as bold around "*x*". Lazy groups close at the nearest marker, and
    /// Singleline lets emphasis span line breaks.
    /// </summary>
    [GeneratedRegex("\\*\\*\\*(?<bolditalic>.+?)\\*\\*\\*|\\*\\*(?<bold>.+?)\\*\\*|\\*(?<italic>[^*]+?)\\*|_(?<italic>[^_]+?)_|\\|(?<suit>[shdc])\\|", RegexOptions.Singleline)]
    private static partial Regex MarkupRegex();

    public static InlineCollection ToInlines(string? text)
    {
        var inlines = new InlineCollection();
        Append(inlines, text ?? "", FontWeight.Normal, FontStyle.Normal);
        return inlines;
    }

    public static (string Text, int SelectionStart, int SelectionEnd) ApplyToggle(
        string text, int selectionStart, int selectionEnd, string marker)
    {
        // Normalizes a backwards selection, so a selection from 5 to 2 gives start 2 and length 3.
        int start = Math.Min(selectionStart, selectionEnd);
        int length = Math.Max(selectionStart, selectionEnd) - start;
        bool wasSelection = length > 0;
        int oldStart = start;

        if (!wasSelection)
        {
            // With no selection, the caret expands to its whitespace-bounded word. At a word edge
            // the range stays empty at the caret.
            var range = GetEnclosingToken(text, start);
            (start, length) = range ?? (start, 0);
        }

        string matched = text.Substring(start, length);
        // The length check stops a lone "**" from counting as both the opening and the closing
        // marker.
        bool hasMarker = matched.Length >= marker.Length * 2 &&
            matched.StartsWith(marker, StringComparison.Ordinal) && matched.EndsWith(marker, StringComparison.Ordinal);

        // Markers just outside the range also count. In "a **bc** d", selecting "bc" (4 to 6)
        // widens to "**bc**" at 2, so the toggle removes them.
        if (!hasMarker && IsSurroundedBy(text, marker, start, length))
        {
            start -= marker.Length;
            length += marker.Length * 2;
            matched = text.Substring(start, length);
            hasMarker = true;
        }

        var inner = hasMarker
            ? matched[marker.Length..^marker.Length]
            : matched;
        string replacement = hasMarker ? inner : marker + inner + marker;
        var result = text[..start] + replacement + text[(start + length)..];

        // A selection stays on the same inner text. In the example above the result is "a bc d"
        // with "bc" selected from 2 to 4.
        if (wasSelection)
        {
            int innerStart = hasMarker ? start : start + marker.Length;
            return (result, innerStart, innerStart + inner.Length);
        }

        // The caret shifts by one marker width. In "ab cd" with the caret at 4, adding "_" gives
        // "ab _cd_" and caret 5, which is still between c and d.
        int caret = Math.Clamp(
            oldStart + (hasMarker ? -marker.Length : marker.Length), 0, result.Length);
        return (result, caret, caret);
    }

    private static void Append(
        InlineCollection inlines, string text, FontWeight weight, FontStyle style)
    {
        int position = 0;

        foreach (Match match in MarkupRegex().Matches(text))
        {
            // Text between matches is emitted with the current weight and style.
            if (match.Index > position)
            {
                AddRun(
                    inlines, text[position..match.Index], weight, style, null);
            }

            var suit = match.Groups["suit"];
            var boldItalic = match.Groups["bolditalic"];
            var bold = match.Groups["bold"];
            var italic = match.Groups["italic"];

            // A suit glyph keeps the surrounding weight and style and only adds its colour.
            if (suit.Success)
            {
                AddRun(
                    inlines,
                    GetSuitGlyph(suit.Value[0]),
                    weight,
                    style,
                    GetSuitBrush(suit.Value[0]));
            }
            else if (boldItalic.Success)
            {
                // Recursion re-parses the inner text, so in "**a _b_**" the "b" comes out bold and
                // italic.
                Append(
                    inlines, boldItalic.Value, FontWeight.Bold, FontStyle.Italic);
            }
            else if (bold.Success)
            {
                // Bold keeps the outer style, so bold inside italic stays italic.
                Append(inlines, bold.Value, FontWeight.Bold, style);
            }
            else if (italic.Success)
            {
                Append(
                    inlines, italic.Value, weight, FontStyle.Italic);
            }
            else
            {
                AddRun(
                    inlines,
                    match.Value,
                    weight,
                    style,
                    null);
            }

            // Moves past the whole match, markers included, so the markers never appear as text.
            position = match.Index + match.Length;
        }

        if (position < text.Length)
        {
            AddRun(inlines, text[position..], weight, style, null);
        }
    }

    private static void AddRun(
        InlineCollection inlines,
        string text,
        FontWeight weight,
        FontStyle style,
        IBrush? brush)
    {
        // Empty strings add no Run.
        if (text.Length == 0)
            return;

        var run = new Run(text) { FontWeight = weight, FontStyle = style };
        if (brush is not null)
        {
            run.Foreground = brush;
        }

        inlines.Add(run);
    }

    /// <summary>
    /// The regex only lets s, h, d or c through, so spades take the default arm.
    /// </summary>
    private static string GetSuitGlyph(char suit) => suit switch
    {
        'd' => "♦\uFE0E",
        'c' => "♣\uFE0E",
        'h' => "♥\uFE0E",
        _ => "♠\uFE0E",
    };

    private static IBrush? GetSuitBrush(char suit) => suit switch
    {
        'd' => _diamond,
        'c' => _club,
        'h' => _heart,
        _ => null,
    };

    /// <summary>
    /// Both bounds checks come first, so the spans never reach outside the text.
    /// </summary>
    private static bool IsSurroundedBy(
        string text, string marker, int start, int length) =>
        start >= marker.Length &&
        start + length + marker.Length <= text.Length &&
        text.AsSpan(start - marker.Length, marker.Length).SequenceEqual(marker.AsSpan()) &&
        text.AsSpan(start + length, marker.Length).SequenceEqual(marker.AsSpan());

    private static (int Start, int Length)? GetEnclosingToken(string text, int caret)
    {
        // Returns null when the caret is at either end of the text or touches whitespace on either
        // side. In "ab cd" a caret at 2 gives null.
        if (caret <= 0 || caret >= text.Length ||
            char.IsWhiteSpace(text[caret - 1]) || char.IsWhiteSpace(text[caret]))
        {
            return null;
        }

        int start = caret;
        while (start > 0 && !char.IsWhiteSpace(text[start - 1]))
            start--;

        int end = caret;
        while (end < text.Length && !char.IsWhiteSpace(text[end]))
            end++;

        // In "ab cd" a caret at 4 gives start 3 and length 2, which is "cd".
        return (start, end - start);
    }
}
