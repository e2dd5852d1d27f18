/*
 * Holds a copy of a SimPack plus the time it was deleted. It is linked to a DeletedSimPackLibrary
 * by SimPackLibraryId and lists its DeletedPostflopSimInfo records. FromBaseModel and ToBaseModel
 * copy only scalar fields and foreign keys between the live and deleted forms. Neither conversion
 * carries over the PostflopSimInfos list or the navigation objects.
 */
#nullable enable

using Belrirel.Core.Solving;
using Poker.Enums;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Belrirel.Core.Models;

public class DeletedSimPack : ITrackable
{
    // ITrackable implementation
    public Guid Id { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    public DateTime DeletedOn { get; set; }
    public StorageLocation StorageLocation { get; set; }

    public Guid SimPackLibraryId { get; set; }
    [JsonIgnore]
    public DeletedSimPackLibrary? SimPackLibrary { get; set; }

    public List<DeletedPostflopSimInfo> PostflopSimInfos { get; set; } = [];

    public float EffectiveStack { get; set; }

    /// <summary>
    /// Limits Description to 20 characters.
    /// </summary>
    [MaxLength(20)]
    public string? Description { get; set; }
    /// <summary>
    /// For example, EffectiveStack 100 and Description "deep" give "100 deep". A null Description
    /// leaves a trailing space.
    /// </summary>
    public string Name => $"{EffectiveStack} {Description}";
    public int TableSize { get; set; }

    // Recalc configuration
    public Guid? DefaultRecalcConfigurationId { get; set; }
    public RecalcConfiguration? DefaultRecalcConfiguration { get; set; }

    public Guid? PreflopSimInfoId { get; set; }
    public DeletedPreflopSimInfo? PreflopSimInfo { get; set; }

    /// <summary>
    /// Only the recalc configuration and preflop sim IDs are copied. Their objects stay null and
    /// PostflopSimInfos starts empty.
    /// </summary>
    public static DeletedSimPack FromBaseModel(SimPack simPack, DateTime deletedOn)
    {
        return new DeletedSimPack
        {
            Id = simPack.Id,
            CreatedOn = simPack.CreatedOn,
            UpdatedOn = simPack.UpdatedOn,
            DeletedOn = deletedOn,
            StorageLocation = simPack.StorageLocation,
            SimPackLibraryId = simPack.SimPackLibraryId,
            EffectiveStack = simPack.EffectiveStack,
            Description = simPack.Description,
            TableSize = simPack.TableSize,
            DefaultRecalcConfigurationId = simPack.DefaultRecalcConfigurationId,
            PreflopSimInfoId = simPack.PreflopSimInfoId
        };
    }

    /// <summary>
    /// UpdatedOn is set to the current UTC time and DeletedOn is dropped. The navigation objects
    /// are not rebuilt, only their IDs.
    /// </summary>
    public SimPack ToBaseModel()
    {
        return new SimPack
        {
            Id = this.Id,
            CreatedOn = this.CreatedOn,
            UpdatedOn = DateTime.UtcNow,
            StorageLocation = this.StorageLocation,
            SimPackLibraryId = this.SimPackLibraryId,
            EffectiveStack = this.EffectiveStack,
            Description = this.Description,
            TableSize = this.TableSize,
            DefaultRecalcConfigurationId = this.DefaultRecalcConfigurationId,
            PreflopSimInfoId = this.PreflopSimInfoId
        };
    }
}
