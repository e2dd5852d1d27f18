/*
 * Keeps an archived copy of a preflop sim info under a deleted sim pack and can turn it back into
 * a live PreflopSimInfo. FromBaseModel copies the id, the timestamps, the storage location, the
 * pack id and the game settings, and records when the deletion happened. ToBaseModel rebuilds a
 * PreflopSimInfo with the same id and settings.
 */
using Poker.Solvers.UniversalSolver;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace Belrirel.Core.Models;

/// <summary>
/// Archived copy of a preflop sim info, kept so the deleted pack can be restored.
/// </summary>
public class DeletedPreflopSimInfo : ISimInfo
{
    // ISimInfo interface implementation
    public Guid Id { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    /// <summary>
    /// Only FromBaseModel sets this, from its argument; ToBaseModel does not carry it back.
    /// </summary>
    public DateTime DeletedOn { get; set; }
    public StorageLocation StorageLocation { get; set; }

    /// <summary>
    /// ForeignKey names the SimPack navigation, so Entity Framework uses SimPackId as the key to
    /// the owning DeletedSimPack row.
    /// </summary>
    [ForeignKey("SimPack")]
    public Guid SimPackId { get; set; }

    /// <summary>
    /// JsonIgnore stops the serializer from walking from this info back to its pack, which lists
    /// this info again through PreflopSimInfo.
    /// </summary>
    [JsonIgnore]
    public DeletedSimPack? SimPack { get; set; }
    /// <summary>
    /// Carries the scalar fields over and records the deletion time; no navigation properties are
    /// copied.
    /// </summary>
    public static DeletedPreflopSimInfo FromBaseModel(PreflopSimInfo preflopInfo, DateTime deletedOn)
    {
        // StartingStacksInBb is assigned as a reference, so the archive and the source model share
        // one list object until one of them replaces it.
        return new DeletedPreflopSimInfo
        {
            Id = preflopInfo.Id,
            CreatedOn = preflopInfo.CreatedOn,
            UpdatedOn = preflopInfo.UpdatedOn,
            DeletedOn = deletedOn,
            StorageLocation = preflopInfo.StorageLocation,
            SimPackId = preflopInfo.SimPackId,
            Path = preflopInfo.Path,
            Name = preflopInfo.Name,
            SaveType = preflopInfo.SaveType,
            SimFileType = preflopInfo.SimFileType,
            TableSize = preflopInfo.TableSize,
            StartingStacksInBb = preflopInfo.StartingStacksInBb,
            Ante = preflopInfo.Ante,
            SmallBlindInChips = preflopInfo.SmallBlindInChips,
            BigBlindInChips = preflopInfo.BigBlindInChips,
            Rake = preflopInfo.Rake,
            RakeCap = preflopInfo.RakeCap
        };
    }

    /// <summary>
    /// UpdatedOn becomes the restore time in UTC, while CreatedOn keeps its original value.
    /// </summary>
    public PreflopSimInfo ToBaseModel()
    {
        // Id is kept unchanged, so the restored PreflopSimInfo reuses the key it had before it was
        // archived.
        return new PreflopSimInfo
        {
            Id = this.Id,
            CreatedOn = this.CreatedOn,
            UpdatedOn = DateTime.UtcNow,
            StorageLocation = this.StorageLocation,
            SimPackId = this.SimPackId,
            Path = this.Path,
            Name = this.Name,
            SaveType = this.SaveType,
            SimFileType = this.SimFileType,
            TableSize = this.TableSize,
            StartingStacksInBb = this.StartingStacksInBb,
            Ante = this.Ante,
            SmallBlindInChips = this.SmallBlindInChips,
            BigBlindInChips = this.BigBlindInChips,
            Rake = this.Rake,
            RakeCap = this.RakeCap
        };
    }

    public string Path { get; set; } = null!;
    public string Name { get; set; } = null!;
    public SaveType SaveType { get; set; }
    public SimFileType SimFileType { get; set; }
    public int TableSize { get; set; }
    public List<float> StartingStacksInBb { get; set; } = null!;
    public float Ante { get; set; }
    public float SmallBlindInChips { get; set; }
    public float BigBlindInChips { get; set; }
    public float Rake { get; set; }
    public float RakeCap { get; set; }
}
