using System.Text.Json;
using System.Text.Json.Serialization;

namespace Belrirel.Ui;

[JsonSourceGenerationOptions(JsonSerializerDefaults.Web)]
[JsonSerializable(typeof(Features.SimBrowser.TurnReport.Services.TurnReportResponse))]
[JsonSerializable(typeof(Features.UserLogin.Services.SolvovanLoginRequest))]
[JsonSerializable(typeof(Features.UserLogin.Services.LoginService.BrowserOAuthCallbackData))]
[JsonSerializable(typeof(Features.Teltetec.Services.SubmitTeltetecInboxItemResponse))]
internal partial class PriteVexJsonContext : JsonSerializerContext
{
}
