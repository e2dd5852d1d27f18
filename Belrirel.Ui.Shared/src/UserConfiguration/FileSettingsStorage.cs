/*
 * Persists settings as JSON in settings.json under the app's storage directory. A one-slot
 * semaphore lets only one save run at a time. Each save writes a temporary file and then moves it
 * over the real one, so the real file is replaced only after the full text is written. Loading
 * returns null when the file is missing or corrupt, which leaves creating defaults to the caller.
 */
using Belrirel.Ui.Shared.Configs;

namespace Belrirel.Ui.Shared.UserConfiguration;

public class FileSettingsStorage : ISettingsStorage
{
	private readonly string _settingsPath = Path.Combine(GlobalValues.StorageDirectory, "settings.json");
	private readonly SemaphoreSlim _saving = new(1, 1);

	public FileSettingsStorage()
	{
		// Creating the folder up front means later reads and writes do not fail on a missing
		// directory.
		Directory.CreateDirectory(Path.GetDirectoryName(_settingsPath)!);
	}

	public async Task<UserSettings> LoadSettings()
	{
		if (!File.Exists(_settingsPath)) return null!;
		var json = await File.ReadAllTextAsync(_settingsPath);

		try
		{
			return UserSettingsSerializer.Deserialize(json);
		}
		catch (System.Text.Json.JsonException ex)
		{
			Serilog.Log.Error(ex, "Settings file is corrupt; moving it aside and using defaults");
			// Renaming the bad file, and replacing any earlier .corrupt copy, keeps it for
			// inspection while the next save starts fresh.
			File.Move(_settingsPath, _settingsPath + ".corrupt", overwrite: true);
			return null!;
		}
	}

	public async Task SaveSettings(UserSettings settings, CancellationToken cancellationToken = default)
	{
		try
		{
			// If the wait is cancelled, the resulting exception is logged by the outer catch like
			// any other save failure.
			await _saving.WaitAsync(cancellationToken);
			try
			{
				var json = UserSettingsSerializer.Serialize(settings);
				var tempPath = _settingsPath + ".tmp";
				await File.WriteAllTextAsync(tempPath, json, cancellationToken);
				File.Move(tempPath, _settingsPath, overwrite: true);
			}
			finally
			{
				_saving.Release();
			}
		}
		catch (Exception ex)
		{
			Serilog.Log.Error(ex, "Failed to save settings");
		}
	}
}
