/*
 * Root of a Teltetec web session as sent to the client: title, intro, tags, author and publish
 * date, plus progress, game and chat state. Nested objects and collections start as new instances,
 * and PublishDate starts at default(DateOnly).
 */
using Belrirel.Api.Contracts.Teltetec.Models;

namespace Belrirel.Api.Contracts.TeltetecWeb.Models;

public class TeltetecWebState
{
    public Guid Id { get; set; }
    
    public String Title { get; set; } = "";
    
    public  String Intro { get; set; } = "";
    
    public List<String> Tags { get; set; } = [];
    
    public TeltetecAuthor Author { get; set; } = new();
    
    public DateOnly PublishDate { get; set; }
    
    /// <summary>
    /// This is the progress model, not the TeltetecStatus publishing enum.
    /// </summary>
    public TeltetecWebStatus Status { get; set; } = new();
    
    public TeltetecWebGameState Game { get; set; } = new();

    public TeltetecWebChatState Chat { get; set; } = new();
}
