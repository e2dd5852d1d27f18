using Belrirel.Api.Contracts.Drills.Models;
using Belrirel.Api.Contracts.StripePayments.Models;

namespace Belrirel.Api.Contracts.Drills;

//Getting 
public class GetDrillStatsResponse
{
    // User's game format stats
    public UserGameFormatStats? UserGameFormatStats { get; set; }

    // User's position stats
    public UserPositionStats? UserPositionStats { get; set; }

    // User's setup stats
    public List<DrillSetupCount>? UserSetupCounts { get; set; }
}
