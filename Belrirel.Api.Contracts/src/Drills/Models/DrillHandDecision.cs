/*
 * Holds one drill hand decision; each property has an explicit JSON name, and the generated
 * context creates it with the parameterless constructor when deserializing.
 */
using Belrirel.Core;
using Poker.Enums;
using Poker.Solvers.UniversalSolver.SolverNodes;
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.Drills.Models;

public class DrillHandDecision
{
    [JsonPropertyName("indexCode")]
    public int IndexCode { get; set; }
    [JsonPropertyName("potInBBs")]
    public decimal PotInBBs { get; set; }
    /// <summary>
    /// null! only silences the nullable warning; NodeId stays null until it is assigned.
    /// </summary>
    [JsonPropertyName("nodeId")]
    public string NodeId { get; set; } = null!;
    [JsonPropertyName("heroPosition")]
    public AbsolutePosition HeroPosition { get; set; }
    [JsonPropertyName("villainPosition")]
    public AbsolutePosition VillainPosition { get; set; }
    [JsonPropertyName("actionResponse")]
    public ActionResponse ActionResponse { get; set; }
}
