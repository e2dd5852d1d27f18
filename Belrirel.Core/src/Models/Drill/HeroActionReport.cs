/*
 * Holds the evaluation of one hero decision with the same action fields as DrillHandActionHistory,
 * but with strings and lists starting empty, not null.
 */
namespace Belrirel.Core.Models.Drill;

public class HeroActionReport
{
    public string ChosenAction { get; set; } = "";
    public float ChosenActionFreq { get; set; }
    public float ChosenActionEv { get; set; }
    public float ChosenActionEvDiff { get; set; }
    public string BestAction { get; set; } = "";
    public List<string> AvailableActions { get; set; } = new();
    public List<float> AvailableActionFreqs { get; set; } = new();
    public List<float> AvailableActionEvs { get; set; } = new();
}
