/*
 * The two street groups: preflop or postflop.
 */
namespace Belrirel.Core.Drills;

public enum PreflopOrPostflop
{
    Preflop,
    Postflop
}
