/*
 * Holds one ready-made drill shown as a card: a display name, a short description and the drill
 * configuration it starts.
 */
using Belrirel.Core.Drills.Models;
using Belrirel.Core.Shared;
using Belrirel.Core.Shared.Models;
using Poker.Enums;

namespace Belrirel.Ui.Features.Drills.CustomDrills;
public record PresetDrillCard(
    string Name,
    string Description,
    DrillConfiguration Configuration);
