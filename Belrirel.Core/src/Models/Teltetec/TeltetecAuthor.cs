/*
 * Describes an author by id, name, image URL, pitch text and pitch URL, with each string starting
 * empty.
 */
namespace Belrirel.Core.Models.Teltetec;

public class TeltetecAuthor
{
    public Guid Id { get; set; }
    public string Name { get; set; } = "";
    public string ImageUrl { get; set; } = "";
    public string Pitch { get; set; } = "";
    
    public string PitchUrl { get; set; } = "";
}
