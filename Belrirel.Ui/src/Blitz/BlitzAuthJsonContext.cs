namespace Belrirel.Ui.Features.Blitz
{
    using System.Text.Json.Serialization;

    [JsonSourceGenerationOptions(PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase, DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull)]
    [JsonSerializable(typeof(BlitzAuthResponse))]
    internal partial class BlitzAuthJsonContext : JsonSerializerContext
    {
    }
}
