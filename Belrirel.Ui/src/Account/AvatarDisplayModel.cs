/*
 * Immutable pairing of an avatar's URL with its loaded bitmap.
 */
using Avalonia.Media.Imaging;

namespace Belrirel.Ui.Features.Account;

public record AvatarDisplayModel(string Url, Bitmap Avatar);
