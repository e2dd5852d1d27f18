/*
 * Carries an optional target hand count for a drill session, set only at initialization.
 */
using Belrirel.Core.Sims.Models;

namespace Belrirel.Ui.Data.Models.Drills
{
    public class DrillSessionConfiguration
    {
        public int? TargetHandCount { get; init; }
    }
}
