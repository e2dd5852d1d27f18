/*
 * Snapshot of a Blitz run's progress, returned when a session starts and after each answer: lives,
 * score, streaks, hands played, accumulated EV loss and per-hand time. EndedAtHandIndex is
 * nullable and starts null.
 */
namespace Belrirel.Api.Contracts.Blitz.Models;

public class BlitzRunState
{
    public Int32 Lives { get; set; }
    public Int32 Score { get; set; }
    public Int32 Streak { get; set; }
    public Int32 BestStreak { get; set; }
    public Int32 HandsPlayed { get; set; }
    public Double EvLostBb { get; set; }
    public Int32 TimePerHandMs { get; set; }
    public Boolean IsOver { get; set; }
    public Int32? EndedAtHandIndex { get; set; }
}
