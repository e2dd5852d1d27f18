using Belrirel.Ui.Features.Teltetec.Services;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Belrirel.Ui
{
    // Source-generated serializer metadata for the Teltetec, Turn Report and login
    // types, so serialization works without reflection.
    [JsonSourceGenerationOptions(JsonSerializerDefaults.Web)]
    [JsonSerializable(typeof(SubmitTeltetecInboxItemResponse))]
    [JsonSerializable(typeof(Features.SimBrowser.TurnReport.Services.TurnReportResponse))]
    [JsonSerializable(typeof(Features.UserLogin.Services.SolvovanLoginRequest))]
    [JsonSerializable(typeof(Features.UserLogin.Services.LoginService.BrowserOAuthCallbackData))]
    internal partial class PriteVexJsonContext : JsonSerializerContext;
}
