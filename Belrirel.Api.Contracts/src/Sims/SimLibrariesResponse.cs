using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Belrirel.Api.Contracts.Common;
using Belrirel.Api.Contracts.Sims.Dtos;

namespace Belrirel.Api.Contracts.Sims;

/// <summary>
/// Response containing all libraries and their games.
/// </summary>
public sealed class SimLibrariesResponse : ResponseBase
{
    /// <summary>
    /// All available libraries with their games.
    /// </summary>
    [Required]
    public IEnumerable<LibraryWithGamesDto> Libraries { get; set; } = null!;
}
