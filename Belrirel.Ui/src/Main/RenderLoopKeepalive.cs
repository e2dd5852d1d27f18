using Avalonia.Controls;

namespace Belrirel.Ui.Features.Main;

/// <summary>
/// Keeps asking a top level for animation frames, so its render loop does not go idle, until
/// Stop is called.
/// </summary>
public sealed class RenderLoopKeepalive
{
    private readonly TopLevel _topLevel;
    private bool _running = true;

    public RenderLoopKeepalive(TopLevel topLevel)
    {
        _topLevel = topLevel;
        _topLevel.RequestAnimationFrame(OnFrame);
    }

    private void OnFrame(TimeSpan _)
    {
        if (_running)
            _topLevel.RequestAnimationFrame(OnFrame);
    }

    public void Stop() => _running = false;
}
