/*
 * Describes a quiz author: name, image link, and a pitch with its link.
 */
namespace Belrirel.Core.Models.HandOfTheDay;

public class QuizAuthor
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string ImageUrl { get; set; }
    public string Pitch { get; set; }
    public string PitchUrl { get; set; }
}
