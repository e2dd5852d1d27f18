/*
 * Publishing states with explicit numeric values 0 through 3, distinct from the TeltetecWebStatus
 * progress model.
 */
namespace Belrirel.Api.Contracts.Teltetec.Models;

public enum TeltetecStatus
{
    Draft = 0,
    Scheduled = 1,
    Published = 2,
    Live = 3,
}
