/*
 * Source-generated regex matching a rank character followed by a suit character.
 */
using System.Text.RegularExpressions;

namespace Poker;
public static partial class Regexes
{

    [GeneratedRegex("[AKQJTakqjt98765432][SDHCsdhc]", RegexOptions.Compiled)]
    public static partial Regex CardRegex();
}
