/*
 * Reports whether a session was adopted, with its teltetec id and score.
 */
namespace Belrirel.Api.Contracts.TeltetecWeb;

public class AdoptTeltetecWebSessionResponse
{
    public bool Adopted { get; set; }

    public Guid TeltetecId { get; set; }

    public double Score { get; set; }
}
