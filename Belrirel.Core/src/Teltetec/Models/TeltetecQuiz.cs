/*
 * A published Teltetec quiz with a title, intro, hands and tags; Author is optional, while
 * AuthorId is always set to some Guid.
 */
using Belrirel.Core.Teltetec;

namespace Belrirel.Core.Teltetec.Models;

public class TeltetecQuiz
{
    public Guid Id { get; set; }
    public DateOnly PublishDate { get; set; }
    public string Title { get; set; } = "";
    public string Intro { get; set; } = "";
    public List<TeltetecHand> Hands { get; set; } = [];
    public List<string> Tags { get; set; } = [];
    public Guid AuthorId { get; set; }
    public TeltetecAuthor? Author { get; set; }
}
