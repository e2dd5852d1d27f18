/*
 * Streak timing: a nullable recovery date and expiry, the next unlock time and the server's UTC
 * now.
 */
namespace Belrirel.Api.Contracts.Teltetec.Models;

public class TeltetecStreakInfo
{
	public DateOnly? EarliestRecoverableDate { get; set; }
	public DateTimeOffset? RecoveryExpiresAt { get; set; }
	public DateTimeOffset NextTeltetecUnlockTime { get; set; }
	public DateTimeOffset ServerUtcNow { get; set; }
}
