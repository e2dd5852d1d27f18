/*
 * Chat panel state: the author, its messages, an optional active message id, and an expanded flag
 * that starts true.
 */
using Belrirel.Api.Contracts.Teltetec.Models;

namespace Belrirel.Api.Contracts.TeltetecWeb.Models;

public class TeltetecWebChatState
{
    public TeltetecAuthor Author { get; set; } = new();
    
    public List<TeltetecWebChatMessage> Messages { get; set; } = [];
    
    public String ActiveMessageId { get; set; }
    
    public Boolean IsExpanded { get; set; } = true;
}
