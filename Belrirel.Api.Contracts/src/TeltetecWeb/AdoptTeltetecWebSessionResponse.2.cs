/*
 * Reply telling whether a web session was adopted, with its id and score.
 */
namespace Belrirel.Api.Contracts.TeltetecWeb;

public class AdoptTeltetecWebSessionResponse
{
    public bool Adopted { get; set; }
    public Guid TeltetecId { get; set; }
    public double Score { get; set; }
}
