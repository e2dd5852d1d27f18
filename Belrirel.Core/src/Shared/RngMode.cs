namespace Belrirel.Core.Shared;

/// <summary>
/// How a random number from 1 to 100 maps onto a strategy ordered from fold to the biggest bet.
/// </summary>
public enum RngMode
{
    LowerIsAggressive,
    HigherIsAggressive
}
