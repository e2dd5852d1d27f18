/*
 * Checks, through reflection on the internal BitmapBuffer type in the MediaPlayer assembly, that a
 * bitmap written under Lock is the one the buffer's Cursor yields after one Advance. The assembly
 * attribute makes this class, with its BuildAvaloniaApp, the headless app for the test run.
 */
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Media.Imaging;
using Avalonia.Platform;

[assembly: AvaloniaTestApplication(typeof(Avalonia.Controls.Media.Tests.FrameChainTests))]

namespace Avalonia.Controls.Media.Tests;

public class FrameChainTests
{
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<Application>().UseHeadless(new AvaloniaHeadlessPlatformOptions());

    [AvaloniaFact]
    public void CursorShowsTheFramePublishedByTheDecoder()
    {
        var bufferType = typeof(Avalonia.Media.MediaPlayer).Assembly.GetType("BitmapBuffer")!;
        var buffer = Activator.CreateInstance(bufferType, PixelFormat.Bgra8888)!;
        // Invoke writes Lock's by-ref second argument back into args[1]; the returned lock is
        // disposed before the cursor is read.
        var args = new object?[] { new PixelSize(2, 2), null };
        ((IDisposable)bufferType.GetMethod("Lock")!.Invoke(buffer, args)!).Dispose();
        var published = (WriteableBitmap)args[1]!;

        var cursor = bufferType.GetProperty("Cursor")!.GetValue(buffer)!;
        var cursorType = cursor.GetType();
        Assert.True((bool)cursorType.GetMethod("Advance")!.Invoke(cursor, null)!);
        Assert.Same(published, cursorType.GetProperty("Value")!.GetValue(cursor));
    }
}
