/*
 * Holds a copy of a SimPackLibrary along with when it was deleted and, optionally, by whom.
 * FromBaseModel copies the library's descriptive and rake settings and takes the deletion details
 * from the caller. ToBaseModel copies them back and sets UpdatedOn to the current UTC time. The
 * SimPacks list is not filled by either conversion, so child packs must be moved through
 * DeletedSimPack separately.
 */
using Poker.Enums;
using Poker.Solvers.UniversalSolver;
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Core.Models;

public class DeletedSimPackLibrary : ITrackable
{
    // ITrackable implementation
    public Guid Id { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    public DateTime DeletedOn { get; set; }
    public string? DeletedBy { get; set; } // Optional: track who deleted
    public StorageLocation StorageLocation { get; set; }

    public List<DeletedSimPack> SimPacks { get; set; } = [];
    public bool HasLeaderboard { get; set; }

    public string ImgUrl { get; set; } = "";

    public string Title { get; set; } = null!;
    public string Description { get; set; } = null!;
    public string Author { get; set; } = null!;
    public int TableSize { get; set; }
    public GameFormat GameFormat { get; set; }
    public float RakePercent { get; set; }
    /// <summary>
    /// Nullable, and copied unchanged in both directions, so a library without a cap keeps null.
    /// </summary>
    public float? RakeCapInBb { get; set; }

    /// <summary>
    /// When deletedBy is omitted it stays null. SimPacks starts empty, because the source library's
    /// packs are not converted here.
    /// </summary>
    public static DeletedSimPackLibrary FromBaseModel(SimPackLibrary library, DateTime deletedOn, string? deletedBy = null)
    {
        return new DeletedSimPackLibrary
        {
            Id = library.Id,
            CreatedOn = library.CreatedOn,
            UpdatedOn = library.UpdatedOn,
            DeletedOn = deletedOn,
            DeletedBy = deletedBy,
            StorageLocation = library.StorageLocation,
            HasLeaderboard = library.HasLeaderboard,
            Title = library.Title,
            Description = library.Description,
            Author = library.Author,
            TableSize = library.TableSize,
            GameFormat = library.GameFormat,
            RakePercent = library.RakePercent,
            RakeCapInBb = library.RakeCapInBb,
            ImgUrl = library.ImgUrl
        };
    }

    /// <summary>
    /// DeletedOn and DeletedBy are dropped, and UpdatedOn becomes DateTime.UtcNow. Id and CreatedOn
    /// are kept so the restored library matches its earlier identity.
    /// </summary>
    public SimPackLibrary ToBaseModel()
    {
        return new SimPackLibrary
        {
            Id = this.Id,
            CreatedOn = this.CreatedOn,
            UpdatedOn = DateTime.UtcNow,
            StorageLocation = this.StorageLocation,
            HasLeaderboard = this.HasLeaderboard,
            Title = this.Title,
            Description = this.Description,
            Author = this.Author,
            TableSize = this.TableSize,
            GameFormat = this.GameFormat,
            RakePercent = this.RakePercent,
            RakeCapInBb = this.RakeCapInBb,
            ImgUrl = this.ImgUrl
        };
    }
}
