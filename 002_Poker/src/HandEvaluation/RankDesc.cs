namespace Poker.HandEvaluation;

public partial class RankDesc
{ 
    /// <summary>
    /// Declared explicitly so a parameterless constructor exists even when others are added.
    /// </summary>
    public RankDesc()
    {
        
    }
}
