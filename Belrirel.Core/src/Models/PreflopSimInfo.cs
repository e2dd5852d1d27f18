/*
 * Describes the stored preflop sim file of a sim pack: storage, path, name, save and file type,
 * table size, starting stacks in big blinds, blinds, ante and rake settings.
 */
using Belrirel.Core.Models.Subscription;
using Newtonsoft.Json;
using Poker.Solvers.UniversalSolver;
using System.ComponentModel.DataAnnotations.Schema;

namespace Belrirel.Core.Models;

public class PreflopSimInfo : ISimInfo
{
    public Guid Id { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    public StorageLocation StorageLocation { get; set; }
    /// <summary>
    /// Marks this as the key for the SimPack navigation below.
    /// </summary>
    [ForeignKey("SimPack")]
    public Guid SimPackId { get; set; }
    /// <summary>
    /// Kept out of Newtonsoft JSON, so serializing an info does not pull in its pack, which refers
    /// back to it.
    /// </summary>
    [JsonIgnore]
    public SimPack SimPack { get; set; }
    public string Path { get; set; }
    public string Name { get; set; }
    public SaveType SaveType { get; set; }
    public SimFileType SimFileType { get; set; }
    public int TableSize { get; set; }
    public List<float> StartingStacksInBb { get; set; }
    public float Ante { get; set; }
    public float SmallBlindInChips { get; set; }
    public float BigBlindInChips { get; set; }
    public float Rake { get; set; }
    public float RakeCap { get; set; }
}
