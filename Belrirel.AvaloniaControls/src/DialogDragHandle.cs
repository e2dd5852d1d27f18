using Avalonia.Input;
using Avalonia.VisualTree;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// The part of a dialog (usually its header with the grabber) that drags the enclosing
/// <see cref="DialogHost"/> down; letting go settles the drag, which dismisses the dialog past the
/// host's threshold. Only hosts that allow dragging to dismiss (sheets) take part.
/// </summary>
public class DialogDragHandle : Border
{
    private DialogHost? _host;
    private double? _startY;

    protected override void OnPointerPressed(PointerPressedEventArgs e)
    {
        base.OnPointerPressed(e);
        _host = this.FindAncestorOfType<DialogHost>();
        if (_host is not { CanDragToDismiss: true })
        {
            return;
        }

        // Measured against the host, which does not move, so the offset doesn't feed back on
        // itself as the content slides.
        _startY = e.GetPosition(_host).Y;
        e.Pointer.Capture(this);
        e.Handled = true;
    }

    protected override void OnPointerMoved(PointerEventArgs e)
    {
        base.OnPointerMoved(e);
        if (_startY is { } startY && _host is not null)
        {
            _host.DragTo(e.GetPosition(_host).Y - startY);
        }
    }

    protected override void OnPointerReleased(PointerReleasedEventArgs e)
    {
        base.OnPointerReleased(e);
        e.Pointer.Capture(null);
        EndDrag();
    }

    protected override void OnPointerCaptureLost(PointerCaptureLostEventArgs e)
    {
        base.OnPointerCaptureLost(e);
        EndDrag();
    }

    private void EndDrag()
    {
        if (_startY is null)
        {
            return;
        }

        _startY = null;
        _host?.EndDrag();
    }
}
