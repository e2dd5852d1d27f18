/*
 * Maps AbsolutePosition values to and from the short seat labels used in JSON, such as "UTG+1" for
 * UTG1. Read and Write cover the same ten pairs, so a value that is written reads back unchanged.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Poker.Enums;

namespace Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder;

public sealed class AbsolutePositionJsonConverter : JsonConverter<AbsolutePosition>
{
    public override AbsolutePosition Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // Matching is exact and case-sensitive, so "btn" or "UTG1" falls to the last arm and
        // throws. A JSON null reaches the null arm instead.
        return reader.GetString() switch
        {
            "SB" => AbsolutePosition.SB,
            "BB" => AbsolutePosition.BB,
            "UTG" => AbsolutePosition.UTG,
            "UTG+1" => AbsolutePosition.UTG1,
            "UTG+2" => AbsolutePosition.UTG2,
            "UTG+3" => AbsolutePosition.UTG3,
            "LJ" => AbsolutePosition.LJ,
            "HJ" => AbsolutePosition.HJ,
            "CO" => AbsolutePosition.CO,
            "BTN" => AbsolutePosition.BTN,
            null => throw new JsonException($"Cannot convert null to {nameof(AbsolutePosition)} for {nameof(AbsolutePosition)}."),
            var other => throw new JsonException($"Invalid {nameof(AbsolutePosition)} '{other}'.")
        };
    }

    public override void Write(Utf8JsonWriter writer, AbsolutePosition value, JsonSerializerOptions options)
    {
        // A value outside the ten named members, such as one cast from an integer, throws rather
        // than being written as a number.
        var str = value switch
        {
            AbsolutePosition.SB => "SB",
            AbsolutePosition.BB => "BB",
            AbsolutePosition.UTG => "UTG",
            AbsolutePosition.UTG1 => "UTG+1",
            AbsolutePosition.UTG2 => "UTG+2",
            AbsolutePosition.UTG3 => "UTG+3",
            AbsolutePosition.LJ => "LJ",
            AbsolutePosition.HJ => "HJ",
            AbsolutePosition.CO => "CO",
            AbsolutePosition.BTN => "BTN",
            _ => throw new JsonException($"Unsupported {nameof(AbsolutePosition)} '{value}'.")
        };

        // Written as a JSON string, the form Read expects back.
        writer.WriteStringValue(str);
    }
}
