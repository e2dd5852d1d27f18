namespace Belrirel.Ui.Features.Reports.Filters;

/// <summary>
/// Turns enum member names into readable labels by inserting a space before each new word ("TwoPair" becomes "Two Pair").
/// </summary>
public static class ReportCategoryLabels
{
    /// <summary>
    /// An undefined enum value prints as digits, which pass through unchanged.
    /// </summary>
    public static string For<T> (T value) where T : struct, Enum => Humanize(value.ToString());

    /// <summary>
    /// The i &gt; 0 test keeps a space off the front and guarantees StartsWord can read index - 1.
    /// </summary>
    private static string Humanize (string name) =>
        string.Concat(name.Select((c, i) => i > 0 && StartsWord(name, i) ? " " + c : c.ToString()));

    /// <summary>
    /// An upper-case letter starts a word unless it follows another upper-case letter; a digit starts a word when it follows a letter.
    /// </summary>
    private static bool StartsWord (string name, int index)
    {
        // A run of capitals stays together, so an acronym such as "ABCDraw" is not split. A digit
        // after a letter splits, so "Pair2" becomes "Pair 2".
        if (char.IsUpper(name[index]))
            return !char.IsUpper(name[index - 1]);

        return char.IsDigit(name[index]) && char.IsLetter(name[index - 1]);
    }
}
