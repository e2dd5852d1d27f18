/*
 * Turns a list of 169 values ordered by PokerHelper.ComboGroupOrder into a name-keyed map, either
 * per combo group or expanded to every combo inside each group.
 */
namespace Poker.Solvers.UniversalSolver.Solvers;

public class BaseSolver
{
    public static Dictionary<string, float> ConvertComboGroupFloatsToDictionary(List<float> comboGroupFloats)
    {
        var floatDict = new Dictionary<string, float>();
        // Only the first 169 items are read: extra items are ignored, and a shorter list throws
        // ArgumentOutOfRangeException from the list indexer.
        for (int i = 0; i < 169; i++)
        {
            string combo = PokerHelper.ComboGroupOrder[i];
            float value = comboGroupFloats[i];
            
            floatDict.Add(combo, value);
        }

        return floatDict;
    }
    
    public static Dictionary<string, float> ConvertComboGroupFloatsToComboFloatsDict(List<float> comboGroupRange)
    {
        Dictionary<string, float> dict = new Dictionary<string, float>();
        if (comboGroupRange.Count != 169)
        {
            throw new ArgumentException($"List has {comboGroupRange.Count} elements but should " + $"have {169}");
        }            
        for (int i = 0; i < 169; i++)
        {
            string comboGroup = PokerHelper.ComboGroupOrder[i];
            float frequency = comboGroupRange[i];
            var combos = PokerHelper.GetCombosFromComboGroup(comboGroup);
            // Every combo in a group gets the group's value; Add throws if two groups yield the
            // same combo.
            foreach (string combo in combos) dict.Add(combo, frequency);
        }

        return dict;
    }
}
