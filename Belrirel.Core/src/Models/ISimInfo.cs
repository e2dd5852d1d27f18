/*
 * Declares the fields shared by stored sim records, with a default stack-symmetry check and a
 * parser for comma-separated stack lists.
 */
using Poker.Solvers.UniversalSolver;
namespace Belrirel.Core.Models;


public interface ISimInfo : ITrackable
{
    Guid Id { get; set; }
    DateTime CreatedOn { get; set; }
    DateTime UpdatedOn { get; set; }
    StorageLocation StorageLocation { get; set; }
    string Path { get; set; }
    string Name { get; set; }
    SaveType SaveType { get; set; }
    SimFileType SimFileType { get; set; }
    int TableSize { get; set; }
    List<float> StartingStacksInBb { get; set; }
    float Ante { get; set; }
    float SmallBlindInChips { get; set; }
    float BigBlindInChips { get; set; }
    float Rake { get; set; }
    float RakeCap { get; set; }

    /// <summary>
    /// True when every stack equals the first. An empty list returns true without indexing, because
    /// All never calls the lambda.
    /// </summary>
    bool IsSymmetrical => StartingStacksInBb.All(i => i == StartingStacksInBb[0]);

    /// <summary>
    /// For example, "100,100" gives [100, 100]. float.Parse uses the current culture and throws on
    /// any non-numeric entry.
    /// </summary>
    public static List<float> ConvertStringToStacks(string s) => [.. s.Split(',').Select(a => float.Parse(a))];
}
