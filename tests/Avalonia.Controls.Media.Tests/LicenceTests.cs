namespace Avalonia.Controls.Media.Tests;

using MediaPlayer = Avalonia.Media.MediaPlayer;

public class LicenceTests
{
    [Fact]
    public void MediaPlayerWithoutLicenceKeyIsRefused()
    {
        var error = Assert.Throws<TypeInitializationException>(() => new MediaPlayer());
        Assert.Equal(typeof(MediaPlayer).FullName, error.TypeName);
    }
}
