namespace Belrirel.Core.Models;

/// <summary>
/// BelrirelDbContext sets both values on every save, so any value assigned in code is replaced.
/// </summary>
public interface ITrackable
{
    DateTime CreatedOn { get; set; }
    
    DateTime UpdatedOn { get; set; } 
}
