using Belrirel.Api.Contracts.Teltetec.Models;

namespace Belrirel.Api.Contracts.TeltetecWeb.Models;

/// <summary>Main object containing all of the teltetec's information.</summary>
public class TeltetecWebState
{
    /// <summary>Unique identifier of the Teltetec. Matches the UUID used to look up this teltetec.</summary>
    public Guid Id { get; set; }

    /// <summary>Publication date of the teltetec (UTC). Serialized as "YYYY-MM-DD" in JSON.</summary>
    public DateOnly PublishDate { get; set; }

    public string Title { get; set; } = "";
    public string Intro { get; set; } = "";
    public List<string> Tags { get; set; } = [];
    /// <summary>
    /// Nested objects start as empty instances, so a newly built state serializes them as objects
    /// rather than null. Readers then need no null checks unless a caller assigns null.
    /// </summary>
    public TeltetecAuthor Author { get; set; } = new();
    public TeltetecWebStatus Status { get; set; } = new();
    public TeltetecWebGameState Game { get; set; } = new();
    public TeltetecWebChatState Chat { get; set; } = new();
}
