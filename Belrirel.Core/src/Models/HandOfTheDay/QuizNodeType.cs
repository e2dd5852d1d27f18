namespace Belrirel.Core.Models.HandOfTheDay;

/// <summary>
/// If stored through BelrirelDbContext, the member name is saved, not the number.
/// </summary>
public enum QuizNodeType 
{
    HeroDecision = 0,
    VillainDecision = 1,
    SplitNode = 2,
    EndNode = 3,
}
