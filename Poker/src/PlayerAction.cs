using Poker.Enums;
using System.Text.Json.Serialization;

namespace Poker;

/// <summary>
/// One action in a hand. Amount is in chips; PercentOfPot is a fraction of the pot, 0.75 for 75%.
/// </summary>
public class PlayerAction
{
    /// <summary>
    /// A remaining stack below this many big blinds counts as all-in.
    /// </summary>
    private const float AllInStackBb = 0.01f;

    private readonly Lazy<bool> _isAllin;

    [JsonConstructor]
    public PlayerAction(ActionType type, float amount, float bbInChips, float percentOfPot, bool isAllin = false)
        : this(type, amount, bbInChips, percentOfPot, () => isAllin)
    {
    }

    /// <summary>
    /// The all-in test runs on the first read of IsAllin, not here.
    /// </summary>
    public PlayerAction(ActionType type, float amount, float bbInChips, float percentOfPot, Func<bool> isAllin)
    {
        Type = type;
        Amount = amount;
        BbInChips = bbInChips;
        PercentOfPot = percentOfPot;
        _isAllin = new Lazy<bool>(isAllin);
    }

    public ActionType Type { get; }
    public float Amount { get; }
    public float BbInChips { get; }
    public float PercentOfPot { get; }
    public bool IsAllin => _isAllin.Value;

    public static bool IsStackAllIn(float remainingStack, float bbInChips = 1f)
    {
        return remainingStack / bbInChips < AllInStackBb;
    }

    /// <summary>
    /// Actions before Bet show only their name; bets and raises add the amount in big blinds, for
    /// example "Raise 2.5bb".
    /// </summary>
    public string ToString(float bbInChips)
    {
        if (Type < ActionType.Bet)
            return Type.ToString();
        return $"{Type} {Amount / bbInChips:0.##}bb";
    }

    public override string ToString() => ToString(BbInChips);
}
