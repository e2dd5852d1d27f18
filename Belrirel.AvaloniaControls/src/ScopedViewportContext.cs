/*
 * Sends the window's safe-area padding through the scope's IMessenger as a
 * ViewportSafeAreaMessage, once on construction and again on each SafeAreaChanged event. The
 * insets manager is looked up only once, so the root control needs a top level by that time;
 * Dispose unsubscribes.
 */
using Avalonia.Controls.Platform;
using CommunityToolkit.Mvvm.Messaging;

namespace Belrirel.AvaloniaControls;

public class ScopedViewportContext : IDisposable
{
    private readonly Control _rootControl;
    private IInsetsManager? _insetsManager;
    private bool _isDisposed;

    public ScopedViewportContext(Control rootControl)
    {
        _rootControl = rootControl;

        // Null when the control has no top level or the top level has no insets manager; in that
        // case nothing is subscribed and UpdateSafeArea() sends nothing.
        _insetsManager = TopLevel.GetTopLevel(_rootControl)?.InsetsManager;
        if (_insetsManager is not null)
        {
            _insetsManager.SafeAreaChanged += InsetsManagerOnSafeAreaChanged;
        }

        UpdateSafeArea();
    }

    private void InsetsManagerOnSafeAreaChanged(object? sender, SafeAreaChangedArgs e)
    {
        UpdateSafeArea(e.SafeAreaPadding);
    }

    public void UpdateSafeArea()
    {
        if (_insetsManager is null)
        {
            return;
        }

        UpdateSafeArea(_insetsManager.SafeAreaPadding);
    }
    public void UpdateSafeArea(Thickness safeArea)
    {
        // The messenger is resolved again on every call instead of being cached.
        var messenger = PresentationScope.FindRequiredService<IMessenger>(_rootControl);
        messenger.Send(new ViewportSafeAreaMessage(safeArea));
    }



    public void Dispose()
    {
        // A repeated call returns here, so the handler is removed only once.
        if (_isDisposed)
        {
            return;
        }

        _isDisposed = true;
        if (_insetsManager is not null)
        {
            _insetsManager.SafeAreaChanged -= InsetsManagerOnSafeAreaChanged;
        }
    }
}

public record UpdateSafeAreaRequest(bool RespectsTop, bool RespectsBottom);
