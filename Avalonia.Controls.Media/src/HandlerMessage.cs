/*
 * Carries one command, with an optional frame cursor and display size, to the video visual
 * handler. ToString replaces the record's generated text with a fixed "VlcDrawPayload" label.
 */
using System.Text;
using Avalonia;
using Avalonia.Media;
using Avalonia.Media.Imaging;

internal readonly record struct HandlerMessage(
    // Start Clear Pause Resume Dispose
    HandlerCommand Command,
    FrameChain<WriteableBitmap, PixelSize>.IFrameCursor? Consumer = null,
    Size DisplaySize = default
)
{
    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append("VlcDrawPayload");
        builder.Append(" { ");
        if (PrintMembers(builder))
            builder.Append(' ');
        builder.Append('}');
        return builder.ToString();
    }

    /// <summary>
    /// Always returns true, so ToString adds the space before the closing brace; a null Consumer
    /// appends nothing.
    /// </summary>
    private bool PrintMembers(StringBuilder builder)
    {
        builder.Append("HandlerCommand = ");
        builder.Append(Command.ToString());
        builder.Append(", Consumer = ");
        builder.Append(Consumer);
        builder.Append(", DisplaySize = ");
        builder.Append(DisplaySize.ToString());
        return true;
    }
}
