/*
 * Holds Blitz run settings: starting lives and three timing fields named in milliseconds, all
 * defaulting to zero.
 */
namespace Belrirel.Api.Contracts.Blitz.Models;

public class BlitzConfig
{
    public Int32 StartingLives { get; set; }
    public Int32 StartTimeMs { get; set; }
    public Int32 MinTimeMs { get; set; }
    public Int32 TimeStepMs { get; set; }
}
