/*
 * Holds the process-wide current settings and loads or saves them through file storage.
 * LoadSettings must finish before Settings is read. When nothing is stored, it creates defaults
 * and writes them at once. Any load failure comes back as an error result instead of being thrown.
 */
using Belrirel.Ui.Shared.Configs;

using Belrirel.Results;

namespace Belrirel.Ui.Shared.UserConfiguration;

public static class UserConfig
{
	private static readonly ISettingsStorage _localStorage = new FileSettingsStorage();
	public static UserSettings Settings { get; set; }

	public static async Task<Result<BelrirelError>> LoadSettings(CancellationToken cancellationToken = default)
	{
		try
		{
			var settings = await _localStorage.LoadSettings();
			if (settings is null)
			{
				settings = new UserSettings();
				await _localStorage.SaveSettings(settings, cancellationToken).ConfigureAwait(false);
			}

			// Runs on every load, so settings that were already stored also get the default
			// endpoints.
			settings.Server.MergeDefaultEndpoints();
			Settings = settings;
		}
		catch (Exception ex)
		{
			Serilog.Log.Error(ex, "Failed to load settings");
			return new BelrirelError("Failed to load settings", null, ex);
		}

		return Result<BelrirelError>.Success();
	}

	public static async Task SaveSettings(CancellationToken cancellationToken = default)
	{
		await _localStorage.SaveSettings(Settings, cancellationToken).ConfigureAwait(false);
	}
}
