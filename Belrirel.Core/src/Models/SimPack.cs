/*
 * Groups one optional preflop sim and a list of postflop sims under a library at one effective
 * stack. It can also name an optional default recalc configuration.
 */
using Belrirel.Core.Solving;
using Belrirel.Core.Models.Subscription;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Core.Models;

public class SimPack : ITrackable
{
    public Guid Id { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    public StorageLocation StorageLocation { get; set; }
    public Guid SimPackLibraryId { get; set; }
    [JsonIgnore]
    public SimPackLibrary SimPackLibrary { get; set; }
    public float EffectiveStack { get; set; }

    /// <summary>
    /// Limited to 20 characters. It also feeds into Name.
    /// </summary>
    [MaxLength(20)]
    public string? Description { get; set; }

    /// <summary>
    /// Built on each read. For example, a stack of 100 with the description Deep gives "100 Deep",
    /// while a null description leaves a trailing space.
    /// </summary>
    public string Name => $"{EffectiveStack} {Description}";
    public int TableSize { get; set; }

    public Guid? DefaultRecalcConfigurationId { get; set; }
    public RecalcConfiguration? DefaultRecalcConfiguration { get; set; }
    public Guid? PreflopSimInfoId { get; set; }
    public PreflopSimInfo? PreflopSimInfo { get; set; }
    public List<PostflopSimInfo> PostflopSimInfos { get; set; } = new();
}
