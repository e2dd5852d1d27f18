/*
 * A named set of game-format ids; the context serializes a list of these groups.
 */
using System;

namespace Belrirel.Api.Contracts.Drills.Models;

public class PreflopTrainerGameFormatGroup
{
    public string Name { get; set; } = null!;
    public Guid[] Ids { get; set; } = null!;
}
