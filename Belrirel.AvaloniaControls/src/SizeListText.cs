using System.Text.RegularExpressions;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Runs of a size field: its sizes, each typed mark split off as its own run so the field
/// can style it apart.
/// </summary>
public readonly record struct SizeFieldRun(
    string Text,
    bool IsMark);

/// <summary>The text of a bet or raise size list: how many sizes it takes and what they may be.</summary>
public static partial class SizeListText
{
    public const int MaxBetSizes = 4;
    public const int MaxRaiseSizes = 3;
    public const string AllInToken = "AI";

    private const string PotMark = "%";
    private const int MaxTokenLength = 16;

    /// <summary>How many sizes a bet or raise list may name.</summary>
    public static int MaxSizes(SizeListKind kind) => kind == SizeListKind.Raise ? MaxRaiseSizes : MaxBetSizes;

    /// <summary>The marks a size list may use, most common first.</summary>
    public static IReadOnlyList<SizeMark> Marks(SizeListKind kind) =>
        kind == SizeListKind.Raise ? [RaiseMultiple, Pot, ChipsOutMultiple, Geometric] : [Pot, Geometric];

    /// <summary>Every kind of size a list may offer: its marks, then all-in.</summary>
    public static IReadOnlyList<SizeMark> Kinds(SizeListKind kind) => [.. Marks(kind), AllIn];

    /// <summary>The list text for a size chosen by hand; null when nothing can stand there
    /// (all-in takes no amount and no mark).</summary>
    public static string? SizeFor(SizeMark kind, string amount, SizeListKind list)
    {
        if (kind.IsAllIn)
        {
            return AllInToken;
        }

        var size = amount.Trim() + kind.Mark;
        // An amount holding a comma would read as several sizes, so it is refused before Problem
        // sees it.
        return size.Contains(',') || Problem(size, list) is not null ? null : size;
    }

    /// <summary>The kind of size a size list text holds, and its amount: going in, for the
    /// editor's second field. A bare number reads as a percent of the pot; anything
    /// unfamiliar reads as the list's first kind, with no amount.</summary>
    public static (SizeMark Kind, string Amount) Describe(string size, SizeListKind list)
    {
        var kinds = Kinds(list);
        // All-in is matched case-insensitively, so "ai" counts too.
        if (size.Equals(AllInToken, StringComparison.OrdinalIgnoreCase))
        {
            return (AllIn, "");
        }

        var match = Size().Match(size);
        if (match is null || !match.Success)
        {
            return (kinds[0], "");
        }

        var kind = kinds.FirstOrDefault(kind => kind.Mark == match.Groups[2].Value);
        // A bare number is read as a pot percent. A mark that this list does not offer falls back
        // to the list's first kind but keeps its amount.
        return (kind ?? (match.Groups[2].Length == 0 ? Pot : kinds[0]), match.Groups[1].Value);
    }

    /// <summary>One size of a size list, split into its amount "100" and its mark "%"
    /// (bare numbers are percent of the pot). "All-in" splits into itself and nothing;
    /// anything unfamiliar stays whole, with no mark.</summary>
    public static (string Amount, string Mark) Split(string size)
    {
        if (size.Equals(AllInToken, StringComparison.OrdinalIgnoreCase))
        {
            return ("All-in", "");
        }

        var match = Size().Match(size);
        return match is null || !match.Success
            ? (size, "")
            : (match.Groups[1].Value, match.Groups[2].Length == 0 ? PotMark : match.Groups[2].Value);
    }

    /// <summary>Every size a size list text names, in order, trimmed, empty pieces left out.</summary>
    public static IReadOnlyList<string> Parse(string list)
    {
        var text = list ?? "";
        // TrimEntries runs before the empty check, so pieces that are only spaces are left out.
        return text.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    }

    /// <summary>The writing, for a size list field: commas get a space after them, and bare
    /// numbers go back to carrying their implicit percent sign. The reverse of
    /// <see cref="FromField"/>.</summary>
    public static string ForField(string list) =>
        string.Join(", ", Parse(list).Select(size => IsBareNumber(size) ? size + "%" : size));

    /// <summary>Text for a size list field, as typed: the sizes it names, percent signs
    /// dropped, spaced after the commas.</summary>
    public static string FromField(string text) => string.Join(", ", DialectSizes(text));

    /// <summary>For a size list field, as written so far: every bare number gets its
    /// implicit percent sign put after it, once the cursor isn't sitting on it
    /// (so "10" becomes "10%" the moment you move on). The caret comes back where the
    /// typing was.</summary>
    public static SizeListEdit MarkPassedSizes(string text, int caret)
    {
        var marked = text;
        var shifted = caret;
        // Marks are inserted from the last size back, so the spans of earlier sizes stay valid
        // after each insert.
        foreach (var size in FieldSizes(text).Reverse())
        {
            // A caret at either edge of a size counts as sitting on it. For "10, 20" with the
            // caret at 6, only "10" is marked, giving "10%, 20" with the caret at 7.
            if (IsBareNumber(size.Text) && (caret < size.Start || caret > size.End))
            {
                marked = marked.Insert(size.End, PotMark);
                if (caret > size.End)
                {
                    shifted += PotMark.Length;
                }
            }
        }

        return new SizeListEdit(marked, shifted);
    }

    /// <summary>The size a field's cursor is right after, when that size is one with no
    /// mark written. Anywhere but directly after such a size, nothing is there.</summary>
    public static FieldSize? UnmarkedSizeAt(string text, int caret)
    {
        foreach (var size in FieldSizes(text))
        {
            if (size.End == caret && IsBareNumber(size.Text))
            {
                return size;
            }
        }

        return null;
    }

    /// <summary>A size field's text, split into runs: a written mark stands off from its
    /// number as its own run, so the field can style it apart. Empty runs are left out.</summary>
    public static IReadOnlyList<SizeFieldRun> FieldRuns(string text)
    {
        var runs = new List<SizeFieldRun>();
        var run = 0;

        foreach (var size in FieldSizes(text))
        {
            var match = Size().Match(size.Text);
            if (match is not null && match.Success && match.Groups[2].Length != 0)
            {
                // The mark is always the last single character of the size. The run before it also
                // carries any commas and spaces since the last mark, so "50%, 2x" gives "50", "%",
                // ", 2", "x".
                runs.Add(new SizeFieldRun(text[run..(size.End - 1)], false));
                runs.Add(new SizeFieldRun(text[(size.End - 1)..size.End], true));
                run = size.End;
            }
        }

        runs.Add(new SizeFieldRun(text[run..], false));
        return runs.Where(run => run.Text.Length > 0).ToList();
    }

    /// <summary>What is wrong with a size list text, null when the text is good. At most
    /// <see cref="MaxSizes"/> sizes, each one that kind of size: a percent of the pot, a
    /// geometric series, all-in, and, for raises, a multiple of the raise or a chips-out
    /// multiple. A percent sign reads the same as a bare number.</summary>
    public static string? Problem(string text, SizeListKind kind)
    {
        var sizes = DialectSizes(text);
        var unknown = sizes.FirstOrDefault(size => !IsSize(size, kind));
        if (unknown is not null)
        {
            // This message only appears for bet lists. For a raise list, the second check fails
            // too, so the text is reported as not a size.
            return IsSize(unknown, SizeListKind.Raise)
                ? $"\"{unknown}\" only works as a raise."
                : $"\"{unknown}\" is not a size.";
        }

        // The count is only checked once every size is known, so an unknown size is reported
        // first.
        return sizes.Count > MaxSizes(kind) ? $"At most {MaxSizes(kind)} sizes." : null;
    }

    /// <summary>The sizes of size list text, a size marked with a percent sign read as its
    /// bare number, in order.</summary>
    private static IReadOnlyList<string> DialectSizes(string text) =>
        [.. Parse(text).Select(size =>
        {
            var match = Size().Match(size);
            // Only the percent mark is dropped, so "50%" and "50" compare equal. Other marks, and
            // text that does not match, are kept as written.
            return match.Success && match.Groups[2].Value == PotMark ? match.Groups[1].Value : size;
        })];

    private static bool IsBareNumber(string size)
    {
        var match = Size().Match(size);
        return match is not null && match.Success && match.Groups[2].Length == 0;
    }

    private static bool IsSize(string token, SizeListKind kind)
    {
        if (token.Equals(AllInToken, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        var match = Size().Match(token);
        // The regex lets "10." through, so a trailing dot is rejected here. The length cap counts
        // the mark as well as the amount.
        if (!match.Success || token.Length > MaxTokenLength || match.Groups[1].Value.EndsWith('.'))
        {
            return false;
        }

        var mark = match.Groups[2].Value;
        // Bets allow only bare and "e" sizes, because Problem has already turned "50%" into "50".
        // Raises allow every mark. A zero amount is never a size.
        return (mark is "" or "e" || kind == SizeListKind.Raise)
            && double.Parse(match.Groups[1].Value, System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture) > 0;
    }

    /// <summary>The sizes in text as typed, each with the span it lives in (the pieces
    /// between commas, the spaces and nothing else trimmed off).</summary>
    private static IEnumerable<FieldSize> FieldSizes(string text)
    {
        var offset = 0;
        foreach (var segment in text.Split(','))
        {
            var size = segment.Trim();
            if (size.Length > 0)
            {
                // The start is moved past the leading whitespace of the piece. For " 10,20", "10"
                // spans 1..3 and "20" spans 4..6.
                var start = offset + segment.Length - segment.TrimStart().Length;
                yield return new FieldSize(start, start + size.Length, size);
            }

            // The extra 1 steps over the comma that Split removed.
            offset += segment.Length + 1;
        }
    }

    /// <summary>
    /// One amount, then at most one mark. "10." and ".5" both match, and \z rejects a trailing
    /// newline, which $ would let through. Marks are case-sensitive, so "2X" is not a size.
    /// </summary>
    [GeneratedRegex(@"^((?:[0-9]+(?:\.[0-9]*)?|\.[0-9]+))([%xme]?)\z")]
    private static partial Regex Size();

    /// <summary>A percent of the pot: bare numbers mean it.</summary>
    private static readonly SizeMark Pot = new("%", "Percent of pot", "A share of the pot", "% of the pot");

    private static readonly SizeMark RaiseMultiple = new("x", "Raise multiple", "Times the amount raised", "× the raise");

    private static readonly SizeMark ChipsOutMultiple = new("m", "Chips-out multiple", "Times the raiser's chips out", "× chips out");

    private static readonly SizeMark Geometric = new("e", "Geometric", "Even bets that get all-in", "bets to all-in");
    private static readonly SizeMark AllIn = new(AllInToken, "All-in", "The whole stack", "");
}
