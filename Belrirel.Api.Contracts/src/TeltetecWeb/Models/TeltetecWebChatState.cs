/*
 * Chat panel state: an author, an ordered message list and the id of the active message; each
 * message carries its kind, text, rating, quick-hit and full-deal content and its own expanded
 * flag.
 */
using Belrirel.Api.Contracts.Teltetec.Models;

namespace Belrirel.Api.Contracts.TeltetecWeb.Models;

public class TeltetecWebChatState
{
    public TeltetecAuthor Author { get; set; } = new();
    public List<TeltetecWebChatMessage> Messages { get; set; } = new();

    /// <summary>Id of the message whose section is currently expanded.</summary>
    public string? ActiveMessageId { get; set; }

    /// <summary>
    /// The panel starts expanded, while each message's IsExpanded starts false.
    /// </summary>
    public bool IsExpanded { get; set; } = true;
}

public class TeltetecWebChatMessage
{
    public string Id { get; set; } = "";
    public string Kind { get; set; } = "";
    public string? Text { get; set; }
    public string? Rating { get; set; }
    public string? QuickHit { get; set; }
    public string? FullDeal { get; set; }
    public bool IsExpanded { get; set; }
}
