/*
 * Maps a row of the old UpiBettingConfigurations table and turns it into the current
 * UpiBettingConfiguration with ToNewModel. The row keeps its Id and both timestamps, so a migrated
 * configuration keeps its identity and its creation and update times. The conversion copies each
 * field by name. The only value it changes is a null Name.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Belrirel.Core.Solving;

// ReSharper disable once CheckNamespace
namespace Belrirel.Ui.Data.V2Migration.Entities;

/// <summary>
/// One betting configuration of a V2 recalc configuration, as the old database stored it.
/// </summary>
[Table("UpiBettingConfigurations")]
public class V2UpiBettingConfiguration
{
    public Guid Id { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
    public string? Name { get; set; }
    public bool IsTemplate { get; set; }
    /// <summary>
    /// The SPR bounds are whole numbers here and pass unchanged into MinSpr and MaxSpr of the new
    /// model.
    /// </summary>
    public int MinSpr { get; set; }
    public int MaxSpr { get; set; }
    public float AllinThresholdStartingStack { get; set; }
    public float AllinThresholdCurrentStack { get; set; }
    public int BettingCapFlop { get; set; }
    public int BettingCapTurn { get; set; }
    public int BettingCapRiver { get; set; }
    public float AddAllinIfLessThanPercentOfPot { get; set; }
    public List<string> IpFlopBetSizes { get; set; } = [];
    public List<string> IpFlopRaiseSizes { get; set; } = [];
    public bool IpAddAllinFlop { get; set; }
    public List<string> IpTurnBetSizes { get; set; } = [];
    public List<string> IpTurnRaiseSizes { get; set; } = [];
    public bool IpAddAllinTurn { get; set; }
    public List<string> IpRiverBetSizes { get; set; } = [];
    public List<string> IpRiverRaiseSizes { get; set; } = [];
    public bool IpAddAllinRiver { get; set; }
    public List<string> OopFlopBetSizes { get; set; } = [];
    public List<string> OopFlopRaiseSizes { get; set; } = [];
    public bool OopAddAllinFlop { get; set; }
    public List<string> OopTurnBetSizes { get; set; } = [];
    /// <summary>
    /// The old schema has out-of-position donk sizes only for the turn and river, so there is no
    /// flop donk list to carry over.
    /// </summary>
    public List<string> OopTurnDonkSizes { get; set; } = [];
    public List<string> OopTurnRaiseSizes { get; set; } = [];
    public bool OopAddAllinTurn { get; set; }
    public List<string> OopRiverBetSizes { get; set; } = [];
    public List<string> OopRiverDonkSizes { get; set; } = [];
    public List<string> OopRiverRaiseSizes { get; set; } = [];
    public bool OopAddAllinRiver { get; set; }

    /// <summary>
    /// Copies every field into the new model with no validation and no change of units. Name is the
    /// only field given a fallback: null becomes "", so this method never hands the new model a
    /// null name.
    /// </summary>
    public UpiBettingConfiguration ToNewModel()
    {
        // A row left at all defaults still converts: the lists come out empty, the caps and SPR
        // bounds zero, the flags false and the name empty.
        return new UpiBettingConfiguration
        {
            Id = Id,
            CreatedOn = CreatedOn,
            UpdatedOn = UpdatedOn,
            Name = Name ?? "",
            IsTemplate = IsTemplate,
            MinSpr = MinSpr,
            MaxSpr = MaxSpr,
            AllinThresholdStartingStack = AllinThresholdStartingStack,
            AllinThresholdCurrentStack = AllinThresholdCurrentStack,
            BettingCapFlop = BettingCapFlop,
            BettingCapTurn = BettingCapTurn,
            BettingCapRiver = BettingCapRiver,
            AddAllinIfLessThanPercentOfPot = AddAllinIfLessThanPercentOfPot,
            IpFlopBetSizes = IpFlopBetSizes,
            IpFlopRaiseSizes = IpFlopRaiseSizes,
            IpAddAllinFlop = IpAddAllinFlop,
            IpTurnBetSizes = IpTurnBetSizes,
            IpTurnRaiseSizes = IpTurnRaiseSizes,
            IpAddAllinTurn = IpAddAllinTurn,
            IpRiverBetSizes = IpRiverBetSizes,
            IpRiverRaiseSizes = IpRiverRaiseSizes,
            IpAddAllinRiver = IpAddAllinRiver,
            OopFlopBetSizes = OopFlopBetSizes,
            OopFlopRaiseSizes = OopFlopRaiseSizes,
            OopAddAllinFlop = OopAddAllinFlop,
            OopTurnBetSizes = OopTurnBetSizes,
            OopTurnDonkSizes = OopTurnDonkSizes,
            OopTurnRaiseSizes = OopTurnRaiseSizes,
            OopAddAllinTurn = OopAddAllinTurn,
            OopRiverBetSizes = OopRiverBetSizes,
            OopRiverDonkSizes = OopRiverDonkSizes,
            OopRiverRaiseSizes = OopRiverRaiseSizes,
            OopAddAllinRiver = OopAddAllinRiver
        };
    }
}
