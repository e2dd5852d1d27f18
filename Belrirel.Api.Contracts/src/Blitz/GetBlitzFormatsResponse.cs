/*
 * Wraps the list of Blitz formats, which defaults to an empty list rather than null.
 */
using Belrirel.Api.Contracts.Blitz.Models;

namespace Belrirel.Api.Contracts.Blitz;

public class GetBlitzFormatsResponse
{
    public List<BlitzFormat> Formats { get; set; } = [];
}
