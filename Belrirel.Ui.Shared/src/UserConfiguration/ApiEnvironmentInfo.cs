/*
 * Turns the server address in the current settings into a display label, reading
 * UserConfig.Settings on every access.
 */
namespace Belrirel.Ui.Shared.UserConfiguration;

/// <summary>
/// Display labels for the current <see cref="UserConfiguration.Configs.ServerSettings.BaseUri"/>.
/// </summary>
public static class ApiEnvironmentInfo
{
	public static string Label
	{
		get
		{
			// UserConfig.LoadSettings must have run first; until then Settings is null.
			var uri = UserConfig.Settings.Server.BaseUri;
			if (uri == UserConfiguration.Configs.ServerSettings.ProductionUri)
				return "Production";
			if (uri == UserConfiguration.Configs.ServerSettings.StagingUri)
				return "Staging";
			if (uri == UserConfiguration.Configs.ServerSettings.LocalUri)
				return "Local";
			// Any other address falls back to its host name, so a custom server shows its host
			// instead of a fixed label.
			return uri.Host;
		}
	}

	public static bool IsNonProduction
		=> !UserConfig.Settings.Server.IsProduction;
}
