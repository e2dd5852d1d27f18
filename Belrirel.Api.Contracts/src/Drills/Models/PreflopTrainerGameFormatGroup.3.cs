/*
 * Groups preflop trainer bundles under one game format string; Bundles starts null.
 */
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.Drills.Models
{
    public class PreflopTrainerGameFormatGroup
    {
        public string GameFormat { get; set; } = "";
        public List<PreflopTrainerBundle> Bundles { get; set; }
    }
}
