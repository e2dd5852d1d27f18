/*
 * Holds an author's id, name, image URL, pitch text and pitch URL; every string starts empty
 * rather than null.
 */
namespace Belrirel.Core.Teltetec.Models;

public class TeltetecAuthor
{
    public Guid Id { get; set; }
    public string Name { get; set; } = "";
    public string ImageUrl { get; set; } = "";
    public string Pitch { get; set; } = "";
    public string PitchUrl { get; set; } = "";
}
