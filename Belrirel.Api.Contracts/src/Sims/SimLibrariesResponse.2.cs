/*
 * Response wrapping the collection of sim libraries in one Items property.
 */
using Belrirel.Core.Sims.Models;

namespace Belrirel.Api.Contracts.Sims;

public record SimLibrariesResponse(ICollection<SimLibrary> Items);
