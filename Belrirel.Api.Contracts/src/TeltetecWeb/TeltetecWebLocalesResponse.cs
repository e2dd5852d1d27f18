/*
 * Returns a list of locale strings, empty by default.
 */
namespace Belrirel.Api.Contracts.TeltetecWeb;

public class TeltetecWebLocalesResponse
{
    public List<string> Locales { get; set; } = new();
}
