/*
 * Describes a titled library of sim packs for one table size and game format. It holds a rake
 * percent, an optional rake cap in big blinds, an image link defaulting to empty, and a
 * leaderboard switch that starts off.
 */
using Poker.Enums;

namespace Belrirel.Core.Models;

public class SimPackLibrary : ITrackable
{
    public Guid Id { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    public StorageLocation StorageLocation { get; set; }
    public bool HasLeaderboard { get; set; } = false;
    public string Title { get; set; }
    public string Description { get; set; }
    public string Author { get; set; }
    public int TableSize { get; set; }
    public GameFormat GameFormat { get ; set; }
    public List<SimPack> SimPacks { get; set; } = new();

    public float RakePercent { get; set; }
    public float? RakeCapInBb { get; set; }
    public string ImgUrl { get; set; } = "";
}
