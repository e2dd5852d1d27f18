/*
 * Opens URIs through the platform launcher of the top-level window that owns the presentation
 * scope.
 */
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Launcher;

namespace Belrirel.Ui.Features.Shared.Services;

public class LauncherService : ILauncherService
{
    private readonly IPresentationScope _presentationScope;
    private ILauncher? _launcher;

    public LauncherService(IPresentationScope presentationScope)
    {
        _presentationScope = presentationScope;
    }

    public async Task<bool> LaunchUriAsync(Uri uri)
    {
        // The launcher is looked up on the first call and cached. If no top level is found, the
        // call returns false and the lookup is retried on the next call.
        _launcher ??= TopLevel.GetTopLevel(_presentationScope.Owner)?.Launcher;

        if (_launcher is null)
        {
            return false;
        }

        return await _launcher.LaunchUriAsync(uri).ConfigureAwait(false);
    }
}
