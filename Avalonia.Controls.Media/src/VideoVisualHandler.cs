/*
 * Draws video frames on the composition thread. HandlerMessage commands arrive through OnMessage,
 * and each animation frame advances a frame cursor. OnRender then draws the cursor's current
 * bitmap from the source rectangle into the visual's bounds. _running keeps the update loop
 * scheduled during playback; while paused, the loop continues only as long as Advance reports a
 * change. Dispose and OnRender share a lock so the cursor is not released mid-draw.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Rendering.Composition;

internal class VideoVisualHandler : CompositionCustomVisualHandler
{
    public override void OnMessage(object message)
    {
        if (message is not HandlerMessage payload) return;
        switch (payload.Command)
        {
            // 开始渲染媒体帧
            case HandlerCommand.Start when payload.Consumer is not null:
                // The display size becomes the source rectangle at the origin, in the units the
                // sender supplied.
                _displaySize = new Rect(new Size(payload.DisplaySize.Width, payload.DisplaySize.Height));
                // A different cursor causes the old one to be disposed; resending the same cursor
                // keeps it alive.
                if (!ReferenceEquals(_consumer, payload.Consumer))
                    _consumer?.Dispose();
                _consumer = payload.Consumer;
                _running = true;
                RegisterForNextAnimationFrameUpdate();
                break;
            // 清除渲染帧
            case HandlerCommand.Clear:
                _running = false;
                if (_consumer is not null)
                {
                    _consumer.Dispose();
                    _consumer = null;
                }

                // Forces a redraw, which draws nothing because the cursor is gone.
                Invalidate();
                break;
            // 暂停渲染
            case HandlerCommand.Pause:
                _running = false;
                // One more update lets a pending frame change still be shown before the loop
                // stops.
                RegisterForNextAnimationFrameUpdate();
                break;
            // 继续渲染
            case HandlerCommand.Resume:
                _running = true;
                RegisterForNextAnimationFrameUpdate();
                break;
            // 关闭渲染机制
            case HandlerCommand.Dispose:
                _running = false;
                Dispose();
                break;
        }
    }

    public override void OnAnimationFrameUpdate()
    {
        if (_disposed || _consumer is null) return;

        var isChanged = _consumer.Advance();
        if (isChanged)
            Invalidate();

        // For example, when paused with no new frame, both flags are false, so no further update
        // is requested until Resume or Start.
        if (isChanged || _running)
            RegisterForNextAnimationFrameUpdate();
    }

    public override void OnRender(ImmediateDrawingContext context)
    {
        lock (_locker)
        {
            if (_disposed || _consumer is null || !_displaySize.HasValue)
                return;

            var bitmap = _consumer.Value;
            if (bitmap is null) return;

            var bounds = GetRenderBounds();

            var displaySize = new Rect(bounds.Size);

            context.DrawBitmap(bitmap, _displaySize.Value, displaySize);
        }
    }

    private void Dispose()
    {
        lock (_locker)
        {
            if (_disposed) return;
            _disposed = true;
            _running = false;
            _consumer?.Dispose();
            _consumer = null;
        }
    }

    private readonly object _locker = new();
    private bool _disposed;
    private bool _running;
    private Rect? _displaySize;
    private FrameChain<WriteableBitmap, PixelSize>.IFrameCursor? _consumer;
}
