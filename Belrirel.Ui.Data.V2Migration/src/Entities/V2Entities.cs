/*
 * Maps rows of an older database schema onto the current core models, one class per table. A
 * library owns its sim packs. Each pack has at most one preflop sim info and any number of
 * postflop sim infos. A drill configuration refers to its pack by id and owns a flop filter. Each
 * ToNewModel copies its own fields and calls ToNewModel on its children, so converting a library
 * converts its whole tree, though only children already loaded into the navigation properties are
 * included.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Belrirel.Core.Solving;
using Belrirel.Core.Drills;
using Belrirel.Core.Drills.Models;
using Belrirel.Core.Shared;
using GameFormat = Belrirel.Core.Models.GameFormat;
using Belrirel.Core.Shared.Models;
using Belrirel.Core.Sims.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Poker.Enums;
using Poker.Solvers.UniversalSolver;

// ReSharper disable once CheckNamespace
namespace Belrirel.Ui.Data.V2Migration.Entities;

/// <summary>
/// The [Table] name, not the class name, decides which existing table these rows come from.
/// </summary>
[Table("SimPackLibraries")]
public class V2SimPackLibrary
{
    // Entity properties
    public Guid Id {get; set;}
    public DateTime CreatedOn {get; set;}
    public DateTime UpdatedOn {get; set;}
    
    // Actual properties
    public StorageLocation StorageLocation {get; set;}
    public bool HasLeaderboard { get; set; }
    public string? Description { get; set; }
    public string? Author { get; set; }
    public int TableSize { get; set; }
    public GameFormat GameFormat { get; set; }
    public float RakePercent { get; set; }
    public float? RakeCapInBb { get; set; }
    public string Title { get; set; } = "";
    /// <summary>
    /// Filled from SimPacks rows whose SimPackLibraryId matches this Id, and stays empty unless the
    /// query loads them.
    /// </summary>
    public List<V2SimPack> SimPacks { get; set; } = [];
    public string ImgUrl { get; set; } = "";
    
    
    /// <summary>
    /// Builds a SimLibrary from this row and its loaded packs. GameFormat Cash becomes "Cash" and
    /// Mtt becomes "MTT"; any other value throws InvalidOperationException and stops the whole
    /// library from converting. Fields with no old counterpart get empty or neutral values, and a
    /// missing rake cap becomes 0.
    /// </summary>
    public SimLibrary ToNewModel()
    {
        // ShortName keeps titles of up to 15 characters whole and cuts longer ones to their first
        // 15 characters plus "...", so a 20-character title becomes 18 characters long.
        return new SimLibrary()
        {
            Id = Id,
            GameFormatName = GameFormat == GameFormat.Cash ? "Cash" : GameFormat == GameFormat.Mtt ? "MTT" : throw new InvalidOperationException("Unknown game format"),
            Name = Title,
            ShortName = Title.Length > 15 ? Title.Substring(0, 15) + "..." : Title,
            Description = Description ?? "",
            StorageLocation = StorageLocation.Local, // while we're at it, we'll drop the previous record of storage location
            HeroPosition = null,
            TableSize = TableSize,
            Rake = RakePercent,
            RakeCap = RakeCapInBb ?? 0,
            RakeName = "",
            AntePercent = 0,
            StraddleType = StraddleType.None,
            PostflopSizeConfigName = "",
            PreflopSizeConfigName = "",
            ImageUrl = ImgUrl,
            PokerSims = SimPacks.Select(p => p.ToNewModel(this)).ToList()
        };
    }
}

[Table("SimPacks")]
public class V2SimPack
{
    public Guid Id {get; set;}
    public DateTime CreatedOn {get; set;}
    public DateTime UpdatedOn {get; set;}
    
    // Foreign keys etc.
    
    public StorageLocation StorageLocation {get; set;}
    public Guid SimPackLibraryId {get; set;}
    public V2SimPackLibrary SimPackLibrary { get; set; } = null!;
    public float EffectiveStack { get; set; }
    
    [MaxLength(20)]
    public string? Description { get; set; }
    
    /// <summary>
    /// Joins the stack and description with a space, so 100 and "deep" give "100 deep", while a
    /// null description leaves "100 " with a trailing space; having no setter, it is not mapped to
    /// a column.
    /// </summary>
    public string Name => $"{EffectiveStack} {Description}";
    public int TableSize { get; set; }
    
    // Optional recalc setting that drills can then reference and override their sim's base recalc configuration.
    // Doing this means that the same sim file can actually be used to generate multiple node caches for a drill.
    public Guid? DefaultRecalcConfigurationId { get; set; }
    public V2RecalcConfiguration? DefaultRecalcConfiguration { get; set; }  // Unused at the moment
    
    // We might have multiple postflop sim IDS for post-flop games
    public Guid? PreflopSimInfoId { get; set; }  // Sim info about the preflop sim
    /// <summary>
    /// One-to-one with this pack; the key lives on the V2PreflopSimInfo side as SimPackId, as set
    /// up in V2DbContext.
    /// </summary>
    public V2PreflopSimInfo? PreflopSimInfo { get; set; }
    public List<V2PostflopSimInfo> PostflopSimInfos {get; set;} = [];
    
    /// <summary>
    /// Builds a PokerSim, taking stacks, rake and rake cap from the preflop sim info when there is
    /// one, else from the first postflop sim info, else an empty list and 0. For example, with no
    /// preflop info and postflop infos raked 0.05 and 0.03, the sim gets rake 0.05. A preflop info
    /// whose stack list is null falls through to the postflop one for stacks only.
    /// </summary>
    public PokerSim ToNewModel(V2SimPackLibrary v2Library)
    {
        var stacks = PreflopSimInfo?.StartingStacksInBb
                ?? PostflopSimInfos.FirstOrDefault()?.StartingStacksInBb
                ?? new List<float>();

        var rake = PreflopSimInfo?.Rake ?? PostflopSimInfos.FirstOrDefault()?.Rake ?? 0;
        var rakeCap = PreflopSimInfo?.RakeCap ?? PostflopSimInfos.FirstOrDefault()?.RakeCap ?? 0;
        
        // RakeName formats the rake as a whole percent in the current culture, so 0.05 shows as 5
        // with the culture's percent sign.
        return new PokerSim
        {
            Id = Id,
            StorageLocation = StorageLocation.Local, // while we're at it, we'll drop the previous record of storage location
            TableSize = TableSize,
            StartingStacksInBb = stacks,
            Rake = rake,
            RakeCap = rakeCap,
            RakeName = rake.ToString("P0"),
            StraddleType = StraddleType.None,
            PreflopSimInfoId = PreflopSimInfoId,
            PreflopSimInfo = PreflopSimInfo?.ToNewModel(),
            PostflopSimInfos = PostflopSimInfos.Select(x => x.ToNewModel()).ToList()
        };
    }
}

[Table("PreflopSimInfos")]
public class V2PreflopSimInfo
{
    public Guid Id {get; set;}
    public DateTime CreatedOn {get; set;}
    public DateTime UpdatedOn {get; set;}
    
    // Foreign keys etc.
    public StorageLocation StorageLocation {get; set;}
    [ForeignKey("SimPack")]
    public Guid SimPackId {get; set;}
    public V2SimPack SimPack { get; set; } = null!;
    
    // Data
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
    
    /// <summary>
    /// Copies the file details and stakes into a PreflopSimInfo, renaming the chip-based blinds and
    /// the rake field; Name, SimPackId and the timestamps are not carried over.
    /// </summary>
    public PreflopSimInfo ToNewModel()
    {
        return new PreflopSimInfo
        {
            Id = Id,
            StorageLocation = Belrirel.Core.Shared.StorageLocation.Local, // while we're at it, we'll drop the previous record of storage location
            Path = Path,
            SaveType = SaveType,
            FileType = SimFileType,
            TableSize = TableSize,
            StartingStacksInBb = StartingStacksInBb,
            Ante = Ante,
            SmallBlind = SmallBlindInChips,
            BigBlind = BigBlindInChips,
            RakePercent = Rake,
            RakeCap = RakeCap,
            StraddleType = StraddleType.None
        };
    }
}

[Table("PostflopSimInfos")]
public class V2PostflopSimInfo
{
    public AbsolutePosition Position1 { get; set; }
    public AbsolutePosition Position2 { get; set; }
    public string? PreflopLine { get; set; }
    public Guid Id {get; set;}
    public DateTime CreatedOn {get; set;}
    public DateTime UpdatedOn {get; set;}
    public StorageLocation StorageLocation {get; set;}
    public Guid SimPackId {get; set;}
    public V2SimPack SimPack { get; set; } = null!;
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

    /// <summary>
    /// Same mapping as the preflop conversion plus the two positions and the preflop line; Name,
    /// SimPackId and the timestamps are likewise not carried over.
    /// </summary>
    public PostflopSimInfo ToNewModel()
    {
        return new PostflopSimInfo()
        {
            Id = Id,
            StorageLocation = Belrirel.Core.Shared.StorageLocation.Local, // while we're at it, we'll drop the previous record of storage location
            Path = Path,
            SaveType = SaveType,
            FileType = SimFileType,
            TableSize = TableSize,
            StartingStacksInBb = StartingStacksInBb,
            Ante = Ante,
            SmallBlind = SmallBlindInChips,
            BigBlind = BigBlindInChips,
            RakePercent = Rake,
            RakeCap = RakeCap,
            Position1 = Position1,
            Position2 = Position2,
            StraddleType = StraddleType.None,
            PreflopLine = PreflopLine
        };
    }
}

[Table("DrillConfigurations")]
public class V2DrillConfiguration
{
    // Properties begin
    public Guid Id { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    public string Name { get; set; } = "";
    public PreflopOrPostflop PreflopOrPostflop { get; set; }
    public Guid SimPackLibraryId { get; set; }
    
    // Sim info
    [Column("SimPackId")]
    public Guid PokerSimId { get; set; }
    /// <summary>
    /// PokerSimId, read from the SimPackId column, is the key for this navigation by EF Core's
    /// naming convention.
    /// </summary>
    public V2SimPack? PokerSim { get; set; }
    public string ForcedNodeId { get; set; } = "r:0";
    
    // Preflop drill settings
    public AbsolutePosition HeroPosition { get; set; }
    public AbsolutePosition? VillainPosition { get; set; }  // Null for RFI scenarios
    public DrillEndPoint EndPoint { get; set; }
    public Guid? RecalcConfigurationId { get; set; } = null;
    public bool IsForcingRecalcTurns { get; set; }
    public bool IsForcingRecalcRivers { get; set; }
    /// <summary>
    /// These four recalc limits are not copied by ToNewModel, so they do not reach the new
    /// configuration.
    /// </summary>
    public float RecalcAccuracyTurn { get; set; }
     public float RecalcAccuracyRiver { get; set; }
     public int RecalcSecondsTurn { get; set; }
     public int RecalcSecondsRiver { get; set; }
     public List<string> PreflopHands { get; set; } = [];
     
     /// <summary>
     /// Defaults to a filter that includes every board class, so a configuration built in code has
     /// one to convert.
     /// </summary>
     public V2FlopFilterConfig FlopFilter { get; set; } = new V2FlopFilterConfig();
     
    // Post-init methods
    public DrillConfiguration ToNewModel()
    {
        // Unlike the sim conversions, this keeps the original CreatedOn and UpdatedOn;
        // SimPackLibraryId becomes SimLibraryId, and only ids, not the PokerSim navigation, are
        // carried across.
        var v2Post = new DrillConfiguration
        {
            Id = Id,
            CreatedOn = CreatedOn,
            UpdatedOn = UpdatedOn,
            Name = Name,
            PreflopOrPostflop = PreflopOrPostflop,
            SimStorageLocation = StorageLocation.Local, // while we're at it, we'll drop the previous record of storage location
            SimLibraryId = SimPackLibraryId,
            PokerSimId = PokerSimId,
            ForcedNodeId = ForcedNodeId,
            HeroPosition = HeroPosition,
            VillainPosition = VillainPosition,
            EndPoint = EndPoint,
            RecalcConfigurationId = RecalcConfigurationId,
            IsForcingRecalcTurns = IsForcingRecalcTurns,
            IsForcingRecalcRivers = IsForcingRecalcRivers,
            PreflopHands = PreflopHands,
            FlopFilter = FlopFilter.ToNewModel()
        };

        return v2Post;
    }
}

/// <summary>
/// The table name is used exactly as spelled, so it has to match the existing table for these rows
/// to load.
/// </summary>
[Table("RecalcConfiguartions")]
public class V2RecalcConfiguration
{
    public Guid Id {get; set;}
    public DateTime CreatedOn {get; set;}
    public DateTime UpdatedOn {get; set;}
    public string? Name { get; set; }
    public float SizeMergingThreshold { get; set; }
    public List<V2UpiBettingConfiguration> BettingConfigurations { get; set; } = new List<V2UpiBettingConfiguration>();

    /// <summary>
    /// Copies the id, name and threshold and converts each betting configuration in list order; the
    /// timestamps are not carried over.
    /// </summary>
    public RecalcConfiguration ToNewModel()
    {
        return new RecalcConfiguration()
        {
            Id = Id,
            Name = Name,
            SizeMergingThreshold = SizeMergingThreshold,
            BettingConfigurations = BettingConfigurations.Select(x => x.ToNewModel()).ToList()
        };
    }
}

[Table("FlopFilterConfigs")]
public class V2FlopFilterConfig
{
    public Guid Id { get; set; }
    public string Name { get; set; } = "";
    public string TopCard { get; set; } = string.Empty;
    public string MidCard { get; set; } = string.Empty;
    public string LowCard { get; set; } = string.Empty;
    public int MaxTopMidDistance { get; set; }
    public int MaxMidLowDistance { get; set; }
    /// <summary>
    /// All six board-class flags default to true, so a fresh filter excludes no flop by pairing or
    /// suit pattern.
    /// </summary>
    public bool IncludeUnpaired { get; set; } = true;
    public bool IncludePaired { get; set; } = true;
    public bool IncludeTrips { get; set; } = true;
    public bool IncludeRainbow { get; set; } = true;
    public bool IncludeTwoTone { get; set; } = true;
    public bool IncludeMonotone { get; set; } = true;
    
    /// <summary>
    /// Copies every setting except Id, so the new FlopFilter is not tied to this row's key.
    /// </summary>
    public FlopFilter ToNewModel()
    {
        return new FlopFilter
        {
            Name = Name,
            TopCard = TopCard,
            MidCard = MidCard,
            LowCard = LowCard,
            MaxTopMidDistance = MaxTopMidDistance,
            MaxMidLowDistance = MaxMidLowDistance,
            IncludeUnpaired = IncludeUnpaired,
            IncludePaired = IncludePaired,
            IncludeTrips = IncludeTrips,
            IncludeRainbow = IncludeRainbow,
            IncludeTwoTone = IncludeTwoTone,
            IncludeMonotone = IncludeMonotone
        };
    }
}
