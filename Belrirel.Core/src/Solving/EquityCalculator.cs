using Poker.HandEvaluation;

namespace Poker;

/// <summary>
/// Monte Carlo equity of one range against another on a board of zero to five cards. Combos are
/// four-character strings such as "AsKd" keyed to their weight; combos touching the board or each
/// other are skipped, and missing board cards are dealt at random for each sample.
/// </summary>
public static class EquityCalculator
{
    private static readonly string[] Deck =
        [.. from r in "23456789TJQKA" from s in "cdhs" select $"{r}{s}"];

    /// <summary>
    /// Equity (0 to 1, ties count half) of every hero combo with weight against the villain range.
    /// A complete board is compared exactly; otherwise each combo gets a fixed number of samples.
    /// </summary>
    public static Dictionary<string, float> CalculatePerComboEquity(Dictionary<string, float> heroRange,
        Dictionary<string, float> villainRange, List<string> boardCards, CancellationToken token)
    {
        const int samplesPerCombo = 400;
        var random = new Random(0);
        var villains = Playable(villainRange, boardCards);
        var result = new Dictionary<string, float>();
        foreach (var (hero, _) in Playable(heroRange, boardCards))
        {
            token.ThrowIfCancellationRequested();
            var blocked = villains.Where(v => !Overlaps(v.Combo, hero)).ToList();
            var total = blocked.Sum(v => v.Weight);
            if (total <= 0)
            {
                continue;
            }

            double won = 0, weight = 0;
            var samples = boardCards.Count == 5 ? blocked : Enumerable.Range(0, samplesPerCombo).Select(_ => Pick(blocked, total, random)).ToList();
            foreach (var (villain, w) in samples)
            {
                var sampleWeight = boardCards.Count == 5 ? w : 1;
                won += sampleWeight * Showdown(hero, villain, boardCards, random);
                weight += sampleWeight;
            }

            result[hero] = (float)(won / weight);
        }

        return result;
    }

    /// <summary>
    /// Overall equity of the hero range against the villain range, stopping early when cancelled.
    /// </summary>
    public static EquityResult CalculateTwoPlayerEq(Dictionary<string, float> heroRange, Dictionary<string, float> villainRange,
        List<string> boardCards, int iterations, IProgress<float>? progress, CancellationToken cancellationToken)
    {
        var random = new Random();
        var heroes = Playable(heroRange, boardCards);
        var villains = Playable(villainRange, boardCards);
        var heroTotal = heroes.Sum(h => h.Weight);
        var villainTotal = villains.Sum(v => v.Weight);
        int done = 0, heroWins = 0, villainWins = 0, ties = 0;
        while (done < iterations && !cancellationToken.IsCancellationRequested && heroTotal > 0 && villainTotal > 0)
        {
            var hero = Pick(heroes, heroTotal, random).Combo;
            var villain = Pick(villains, villainTotal, random).Combo;
            if (Overlaps(hero, villain))
            {
                continue;
            }

            var outcome = Showdown(hero, villain, boardCards, random);
            if (outcome == 1) heroWins++;
            else if (outcome == 0) villainWins++;
            else ties++;
            done++;
            if (done % 10_000 == 0)
            {
                progress?.Report((float)done / iterations);
            }
        }

        return done == 0
            ? new EquityResult(0, 0, 0, 0)
            : new EquityResult((heroWins + ties / 2.0) / done, (villainWins + ties / 2.0) / done, (double)ties / done, done);
    }

    private static List<(string Combo, float Weight)> Playable(Dictionary<string, float> range, List<string> board) =>
        [.. range.Where(c => c.Value > 0 && !board.Any(b => c.Key.Contains(b, StringComparison.Ordinal))).Select(c => (c.Key, c.Value))];

    private static bool Overlaps(string a, string b) =>
        a[..2] == b[..2] || a[..2] == b[2..] || a[2..] == b[..2] || a[2..] == b[2..];

    private static (string Combo, float Weight) Pick(List<(string Combo, float Weight)> combos, float total, Random random)
    {
        var roll = random.NextSingle() * total;
        foreach (var combo in combos)
        {
            roll -= combo.Weight;
            if (roll < 0)
            {
                return combo;
            }
        }

        return combos[^1];
    }

    /// <summary>
    /// 1 when the hero wins, 0 when the villain wins, 0.5 for a tie (a lower rank is stronger).
    /// </summary>
    private static double Showdown(string hero, string villain, List<string> board, Random random)
    {
        var cards = new List<string>(board);
        while (cards.Count < 5)
        {
            var card = Deck[random.Next(Deck.Length)];
            if (!cards.Contains(card) && !hero.Contains(card, StringComparison.Ordinal) && !villain.Contains(card, StringComparison.Ordinal))
            {
                cards.Add(card);
            }
        }

        var runout = string.Concat(cards);
        var heroRank = Eval.EvalString(hero + runout);
        var villainRank = Eval.EvalString(villain + runout);
        return heroRank < villainRank ? 1 : heroRank > villainRank ? 0 : 0.5;
    }
}
