/*
 * Records one hero decision in a drilled hand: the chosen action with its frequency, EV and EV
 * difference, the best action, parallel lists of the available actions with their frequencies and
 * EVs, and the board at that point.
 */
namespace Belrirel.Core.Models.Drill;

public class DrillHandActionHistory : ITrackable
{
    public Guid Id { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    
    public Guid DrillHandHistoryId { get; set; }
    public DrillHandHistory DrillHandHistory { get; set; }

    public string ChosenAction { get; set; }
    public float ChosenActionFreq { get; set; }
    public float ChosenActionEvDiff { get; set; }
    public float ChosenActionEv { get; set; }
    public string BestAction { get; set; }
    /// <summary>
    /// These lists pair up by index, and nothing here makes their lengths equal; they have no
    /// initialiser, so they start null.
    /// </summary>
    public List<string> AvailableActions { get; set; }
    public List<float> AvailableActionFreqs { get; set; }
    public List<float> AvailableActionEvs { get; set; }
    public List<string> Board { get; set; }
}
