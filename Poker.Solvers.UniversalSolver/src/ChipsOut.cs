/*
 * Pairs two float amounts, one for the current street and one for the total, which the constructor
 * sets together.
 */
namespace Poker.Solvers.UniversalSolver
{
    public class ChipsOut
    {
        public ChipsOut(float currentStreet, float total)
        {
            CurrentStreet = currentStreet;
            Total = total;
        }

        public float CurrentStreet { get; set; }

        public float Total { get; set; }
    }
}
