/*
 * A quiz with a title, an intro, hands, tags, a publish date and an AuthorId. Author and
 * UserAnswers are nullable and start null, while Hands and Tags start as empty lists.
 */
namespace Belrirel.Api.Contracts.Teltetec.Models;

public class TeltetecQuiz
{
    public Guid Id { get; set; }
    public string Title { get; set; } = "";
    public string Intro { get; set; } = "";
    public List<TeltetecHand> Hands { get; set; } = [];
    public List<string> Tags { get; set; } = [];
    public DateOnly PublishDate { get; set; }
    public Guid AuthorId { get; set; }
    public TeltetecAuthor? Author { get; set; }
    public List<TeltetecUserAnswer>? UserAnswers { get; set; }
}
