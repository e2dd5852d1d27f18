/*
 * Holds one dated hand-of-the-day quiz: its title, description, tags and author, plus the hands it
 * contains.
 */
namespace Belrirel.Core.Models.HandOfTheDay;
public class Quiz
{
    public Guid Id { get; set; }
    public string Title { get; set; }
    public string Description { get; set; } = "";
    public DateOnly PublishDate { get; set; }
    public List<string> Tags { get; set; } = new();
    public Guid AuthorId { get; set; }
    public QuizAuthor Author { get; set; }
    public List<QuizHand> Hands { get; set; }
}
