using Avalonia.Media.Imaging;

namespace Belrirel.Ui.Features.Paywall;

/// <summary>
/// One slide in the paywall carousel: an image, a title and a
/// description, with an optional image for mobile/compact layouts.
/// </summary>
public sealed record PaywallFeatureSlide(
    Bitmap Image, string Title, string Description,
    Bitmap? MobileImageOverride = null)
{
    /// <summary>Mobile/compact variant of <see cref="Image"/>. Falls
    /// back to <see cref="Image"/> when no override is provided.</summary>
    public Bitmap MobileImage => MobileImageOverride
        ?? Image;
}
