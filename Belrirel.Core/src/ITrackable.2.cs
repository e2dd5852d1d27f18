/*
 * Declares readable, writable creation and update timestamps for implementing types.
 */
namespace Belrirel.Core;

public interface ITrackable
{
    public DateTime CreatedOn { get; set; }
    public DateTime UpdatedOn { get; set; }
}
