/*
 * Reads plain decimal numbers under the invariant culture, so a dot is the separator whatever the
 * user's locale.
 */
using System.Globalization;
namespace Belrirel.Ui.Features.SimResolver;
public static class SolverInputParser
{
    /// <summary>
    /// The style allows no whitespace or sign, so input is trimmed first and negative values fail;
    /// null gives false.
    /// </summary>
    public static bool TryParseNumber(string? text, out double value)
        => double.TryParse(text?.Trim(), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value);

    public static double ParseNumber(string text)
        => double.Parse(text.Trim(), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
}
