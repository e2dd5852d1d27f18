/*
 * Holds a copy of a PostflopSimInfo's fields plus the time it was deleted, and implements
 * ISimInfo. FromBaseModel builds it from a live record and a deletion time. ToBaseModel rebuilds
 * the live record, keeping Id and CreatedOn but setting UpdatedOn to the current UTC time.
 * CommonPostflopType is worked out on each read from PreflopLine and TableSize. SimPack points
 * back to the parent DeletedSimPack through SimPackId.
 */
#nullable enable

using Poker;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace Belrirel.Core.Models;

public class DeletedPostflopSimInfo : ISimInfo
{
    public AbsolutePosition Position1 { get; set; }

    public AbsolutePosition Position2 { get; set; }

    public string PreflopLine { get; set; } = null!;

    /// <summary>
    /// Has no setter and is marked as computed by the database, so it is derived on read rather
    /// than written.
    /// </summary>
    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public string CommonPostflopType
    {
        get
        {
            // A TableSize of zero or less returns an empty string without calling
            // GetCommonPostflopType.
            return TableSize <= 0 ? "" : PostflopSimInfo.GetCommonPostflopType(PreflopLine, TableSize);
        }
    }

    // ISimInfo interface implementation
    public Guid Id { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    public DateTime DeletedOn { get; set; }
    public StorageLocation StorageLocation { get; set; }
    public Guid SimPackId { get; set; }

    /// <summary>
    /// Excluded from JSON because the parent pack's PostflopSimInfos list holds this record, which
    /// would otherwise loop back.
    /// </summary>
    [JsonIgnore]
    public DeletedSimPack? SimPack { get; set; }

    /// <summary>
    /// DeletedOn comes from the caller, not the source. Only SimPackId is copied, so the SimPack
    /// navigation stays null.
    /// </summary>
    public static DeletedPostflopSimInfo FromBaseModel(PostflopSimInfo postflopInfo, DateTime deletedOn)
    {
        return new DeletedPostflopSimInfo
        {
            Id = postflopInfo.Id,
            CreatedOn = postflopInfo.CreatedOn,
            UpdatedOn = postflopInfo.UpdatedOn,
            DeletedOn = deletedOn,
            StorageLocation = postflopInfo.StorageLocation,
            SimPackId = postflopInfo.SimPackId,
            Path = postflopInfo.Path,
            Name = postflopInfo.Name,
            SaveType = postflopInfo.SaveType,
            SimFileType = postflopInfo.SimFileType,
            TableSize = postflopInfo.TableSize,
            StartingStacksInBb = postflopInfo.StartingStacksInBb,
            Ante = postflopInfo.Ante,
            SmallBlindInChips = postflopInfo.SmallBlindInChips,
            BigBlindInChips = postflopInfo.BigBlindInChips,
            Rake = postflopInfo.Rake,
            RakeCap = postflopInfo.RakeCap,
            Position1 = postflopInfo.Position1,
            Position2 = postflopInfo.Position2,
            PreflopLine = postflopInfo.PreflopLine
        };
    }

    /// <summary>
    /// DeletedOn is dropped and UpdatedOn becomes DateTime.UtcNow, so a restore counts as an
    /// update. CommonPostflopType is not copied because it is derived.
    /// </summary>
    public PostflopSimInfo ToBaseModel()
    {
        return new PostflopSimInfo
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
            RakeCap = this.RakeCap,
            Position1 = this.Position1,
            Position2 = this.Position2,
            PreflopLine = this.PreflopLine
        };
    }

    public string Path { get; set; } = null!;
    public string Name { get; set; } = null!;
    public SaveType SaveType { get; set; }
    public SimFileType SimFileType { get; set; }
    public int TableSize { get; set; }
    /// <summary>
    /// Both conversions assign this list by reference, so the deleted and restored records share
    /// one list instance.
    /// </summary>
    public List<float> StartingStacksInBb { get; set; } = null!;
    public float Ante { get; set; }
    public float SmallBlindInChips { get; set; }
    public float BigBlindInChips { get; set; }
    public float Rake { get; set; }
    public float RakeCap { get; set; }
}
