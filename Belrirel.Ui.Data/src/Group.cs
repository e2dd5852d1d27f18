/*
 * Group entity: an id plus an indexed LastActive time.
 */
using Microsoft.EntityFrameworkCore;

namespace Belrirel.Ui.Data;

[Index(nameof(LastActive))]
public record Group
{
    public Guid Id { get; set; }
    public DateTime LastActive { get; set; } = DateTime.Now;
}
