using System.Text.Json;
using System.Text.Json.Serialization;
using Belrirel.Ui.Features.Teltetec.Services;
using Belrirel.Ui.Features.SimBrowser.TurnReport.Services;
using Belrirel.Ui.Features.UserLogin.Services;

namespace Belrirel.Ui;

[JsonSourceGenerationOptions(JsonSerializerDefaults.Web)]
[JsonSerializable(typeof(SubmitTeltetecInboxItemResponse))]
[JsonSerializable(typeof(TurnReportResponse))]
[JsonSerializable(typeof(SolvovanLoginRequest))]
[JsonSerializable(typeof(LoginService.BrowserOAuthCallbackData))]
internal partial class PriteVexJsonContext : JsonSerializerContext;
