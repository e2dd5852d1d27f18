/*
 * Enums for an answer's grade, a made hand and a draw, each with a converter so JSON carries the
 * lowercase hyphenated name given on each member rather than a number; plus a pack kind constant.
 */
using System.Text.Json.Serialization;

namespace Belrirel.Api.Contracts.BigBetSmallBet.Models;

/// <summary>
/// Because the converter sits on the type itself, any System.Text.Json serialization of this enum
/// uses these names without extra serializer options.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter<BigBetSmallBetGrade>))]
public enum BigBetSmallBetGrade
{
    [JsonStringEnumMemberName("correct")] Correct,
    [JsonStringEnumMemberName("incorrect")] Incorrect,
}

[JsonConverter(typeof(JsonStringEnumConverter<BigBetSmallBetMadeHand>))]
public enum BigBetSmallBetMadeHand
{
    [JsonStringEnumMemberName("nothing")] Nothing,
    [JsonStringEnumMemberName("king-high")] KingHigh,
    [JsonStringEnumMemberName("ace-high")] AceHigh,
    [JsonStringEnumMemberName("low-pair")] LowPair,
    [JsonStringEnumMemberName("third-pair")] ThirdPair,
    [JsonStringEnumMemberName("second-pair")] SecondPair,
    /// <summary>
    /// The "underpair" and "overpair" names have no hyphen, unlike the other pair names, so clients
    /// must send them spelled this way.
    /// </summary>
    [JsonStringEnumMemberName("underpair")] UnderPair,
    [JsonStringEnumMemberName("top-pair")] TopPair,
    [JsonStringEnumMemberName("overpair")] OverPair,
    [JsonStringEnumMemberName("two-pair")] TwoPair,
    [JsonStringEnumMemberName("trips")] Trips,
    [JsonStringEnumMemberName("set")] Set,
    [JsonStringEnumMemberName("straight")] Straight,
    [JsonStringEnumMemberName("flush")] Flush,
    [JsonStringEnumMemberName("full-house")] FullHouse,
    [JsonStringEnumMemberName("quads")] Quads,
    [JsonStringEnumMemberName("straight-flush")] StraightFlush,
}

[JsonConverter(typeof(JsonStringEnumConverter<BigBetSmallBetDraw>))]
public enum BigBetSmallBetDraw
{
    [JsonStringEnumMemberName("no-draw")] NoDraw,
    /// <summary>
    /// The out count is part of the wire name, so 4-out and 8-out straight draws are separate
    /// values.
    /// </summary>
    [JsonStringEnumMemberName("straight-draw-4-outs")] StraightDraw4Outs,
    [JsonStringEnumMemberName("straight-draw-8-outs")] StraightDraw8Outs,
    [JsonStringEnumMemberName("flush-draw")] FlushDraw,
    [JsonStringEnumMemberName("combo-draw")] ComboDraw,
}

/// <summary>Pack kind discriminator.</summary>
public static class BigBetSmallBetPackKinds
{
    /// <summary>
    /// "run" is the only pack kind defined here.
    /// </summary>
    public const string Run = "run";
}
