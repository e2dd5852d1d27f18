/*
 * Immutable result holding hero, villain and tie shares plus iteration count.
 */
namespace Poker;
public record EquityResult(double HeroEquity, double VillainEquity, double TiePercent, int Iterations);
