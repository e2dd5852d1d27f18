/*
 * Keeps the serialized settings under one browser storage key and is marked for the browser
 * platform only. Loading returns null when nothing is stored, which leaves creating defaults to
 * the caller. Saving logs and swallows any serialization or storage error.
 */
using Belrirel.Ui.Shared.Utilities;

using System.Runtime.Versioning;

using Belrirel.Ui.Shared.Configs;

namespace Belrirel.Ui.Shared.UserConfiguration;

[SupportedOSPlatform("browser")]
public class BrowserSettingsStorage : ISettingsStorage
{
	private const string _settingsKey = $"user_settings";

	public Task<UserSettings> LoadSettings()
	{
		var rawSettings = BrowserStorage.GetItem(_settingsKey);
		if (string.IsNullOrEmpty(rawSettings))
		{
			return Task.FromResult<UserSettings>(null!);
		}
		// Unlike SaveSettings, this does not catch deserialization errors; because the method is
		// not async, they are thrown from the call itself.
		return Task.FromResult(UserSettingsSerializer.Deserialize(rawSettings));
	}

	public Task SaveSettings(UserSettings settings, CancellationToken cancellationToken = default)
	{
		try
		{
			var rawSettings = UserSettingsSerializer.Serialize(settings);
			BrowserStorage.SetItem(_settingsKey, rawSettings);
		}
		catch (Exception ex)
		{
			Serilog.Log.Error(ex, "Failed to save settings");
		}

		return Task.CompletedTask;
	}
}
