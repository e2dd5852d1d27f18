/*
 * Carries the available locales as strings, starting as an empty list.
 */
namespace Belrirel.Api.Contracts.TeltetecWeb;

public class TeltetecWebLocalesResponse
{
    public List<string> Locales { get; set; } = new();
}
