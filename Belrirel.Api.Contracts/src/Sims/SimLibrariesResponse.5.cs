/*
 * Returns sim libraries in a Data list that starts empty.
 */
using System.Collections.Generic;
using Belrirel.Core.Sims.Models;

namespace Belrirel.Api.Contracts.Sims;

public class SimLibrariesResponse
{
    public List<SimLibrary> Data { get; set; } = [];
}
