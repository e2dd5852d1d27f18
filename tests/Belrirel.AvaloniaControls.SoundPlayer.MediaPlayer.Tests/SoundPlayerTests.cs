using System.Reflection;
using Avalonia;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.UserConfiguration;

[assembly: AvaloniaTestApplication(typeof(Belrirel.AvaloniaControls.SoundPlayer.MediaPlayer.Tests.SoundPlayerTests))]

namespace Belrirel.AvaloniaControls.SoundPlayer.MediaPlayer.Tests;

public class SoundPlayerTests
{
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<Application>().UseHeadless(new AvaloniaHeadlessPlatformOptions());

    [AvaloniaFact]
    public void SoundCacheServesBytesAndFileForEachSound()
    {
        var cache = new SoundCache();
        foreach (var sound in Enum.GetValues<Sound>())
        {
            Assert.NotEmpty(cache.GetSoundBytes(sound));
            Assert.True(File.Exists(cache.GetSoundPath(sound)));
        }
    }

    [AvaloniaFact]
    public async Task PlaySoundWithoutLicenceKeyReturnsNullAndKeepsNoPlayer()
    {
        UserConfig.Settings = new UserSettings();
        var player = new MediaPlayerSoundPlayer(new SoundCache());

        Assert.Null(await player.PlaySound(Sound.Chips));
        var active = typeof(MediaPlayerSoundPlayer).GetField("_activePlayers", BindingFlags.NonPublic | BindingFlags.Instance)!;
        Assert.Empty((List<Avalonia.Media.MediaPlayer>)active.GetValue(player)!);
    }
}
