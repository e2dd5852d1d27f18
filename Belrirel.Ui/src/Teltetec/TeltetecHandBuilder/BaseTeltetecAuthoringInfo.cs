/*
 * Carries the values collected when authoring a hand: a name, the hero's two cards and the hero's
 * seat.
 */
using Poker.Enums;

namespace Belrirel.Ui.Features.Teltetec.TeltetecHandBuilder
{
    public class BaseTeltetecAuthoringInfo
    {
        public string Name { get; set; } = "";
        public string HeroHand { get; set; } = "";
        public AbsolutePosition HeroPosition { get; set; }
    }
}
