/*
 * Quiz entry with an id, and its time zone and time brackets as strings.
 */
namespace Belrirel.Api.Contracts.Teltetec.Models;

public class TeltetecQuiz
{
    public Guid Id { get; set; }
    public string Timezone { get; set; } = null!;
    public string TimeBrackets { get; set; } = null!;
}
