/*
 * Reads and writes clipboard text through Avalonia. The clipboard is found lazily from the top
 * level of the presentation scope's owner control and cached once found. Failures come back as
 * false or null rather than as exceptions, and each caught exception is logged as a warning.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.Logging;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input.Platform;
using Belrirel.Ui.Shared;

namespace Belrirel.Ui.Features.Shared.Services;

public class ClipboardService : IClipboardService
{
    private readonly IPresentationScope _presentationScope;
    private readonly ILogger<ClipboardService> _logger;

    private IClipboard? _clipboard;

    public ClipboardService(
        IPresentationScope presentationScope,
        ILogger<ClipboardService> logger)
    {
        _presentationScope = presentationScope;
        _logger = logger;
    }

    public async Task<bool> SetTextAsync(string text)
    {
        // A null lookup result is not cached, so every later call tries the lookup again until a
        // clipboard is found. After that, the same instance is reused.
        _clipboard ??= TryGetClipboard();
        if (_clipboard is null)
        {
            return false;
        }

        try
        {
            // This could throw an exception when a clipboard manager is present, but not running.
            await _clipboard.SetTextAsync(text);
            return true;
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "An exception occurred while setting the clipboard text");
        }
        return false;
    }

    /// <summary>
    /// Returns null both when no clipboard can be found and when reading throws, so callers cannot
    /// tell these apart from empty content.
    /// </summary>
    public async Task<string?> GetTextAsync()
    {
        _clipboard ??= TryGetClipboard();
        if (_clipboard is null)
        {
            return null;
        }

        try
        {
            // This could throw an exception when a clipboard manager is present, but not running.
            return await _clipboard.TryGetTextAsync();
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "An exception occurred while getting the clipboard text");
        }
        return null;
    }

    /// <summary>
    /// Gives null when the scope has no owner or the owner is not inside a top level. Otherwise it
    /// gives that top level's clipboard.
    /// </summary>
    private IClipboard? TryGetClipboard()
    {
        var control = _presentationScope.Owner;
        if (control is null)
        {
            return null;
        }

        // TopLevel is the basic unit that holds clipboard.
        if (TopLevel.GetTopLevel(control) is { } topLevel)
        {
            return topLevel.Clipboard;
        }

        return null;
    }
}
