/*
 * Sets a locale for an anonymous session; Locale defaults to empty.
 */
namespace Belrirel.Api.Contracts.TeltetecWeb;

public class TeltetecWebLanguageRequest
{
    public Guid AnonymousSessionId { get; set; }
    public string Locale { get; set; } = "";
}
