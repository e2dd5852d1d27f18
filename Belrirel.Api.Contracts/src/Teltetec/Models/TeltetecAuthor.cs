/*
 * Describes an author by id, name, image, pitch and pitch link. The strings start empty, not null.
 */
namespace Belrirel.Api.Contracts.Teltetec.Models;

public class TeltetecAuthor
{
    public Guid Id { get; set; }
    public string Name { get; set; } = "";
    public string ImageUrl { get; set; } = "";
    public string Pitch { get; set; } = "";
    public string PitchUrl { get; set; } = "";
}
