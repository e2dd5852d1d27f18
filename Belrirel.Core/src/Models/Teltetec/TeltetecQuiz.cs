/*
 * A published quiz whose Hands TeltetecGame plays in list order.
 */
namespace Belrirel.Core.Models.Teltetec;

public class TeltetecQuiz
{
    public Guid Id { get; set; }
    public string Title { get; set; } = "";
    public string Intro { get; set; } = "";
    public DateOnly PublishDate { get; set; }
    public Guid AuthorId { get; set; }
    public TeltetecAuthor? Author { get; set; }
    public List<TeltetecHand> Hands { get; set; } = [];
    public List<string> Tags { get; set; } = [];
}
