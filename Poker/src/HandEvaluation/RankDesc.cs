namespace Poker.HandEvaluation;

/// <summary>
/// One hand class of the evaluator: its category, a description that leaves out kickers, and a
/// sample hand of five rank characters, grouped cards first. Example: "KK77A" is "Kings and Sevens".
/// </summary>
public partial class RankDesc
{ 
    /// <summary>
    /// Declared explicitly so a parameterless constructor exists even when others are added.
    /// </summary>
    public RankDesc()
    {
        
    }

    public Category Category { get; init; }
    public string Description { get; init; } = "";
    public string SampleHand { get; init; } = "";
}
