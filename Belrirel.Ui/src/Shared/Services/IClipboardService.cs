/*
 * Clipboard text access: setting reports success as a bool, and reading may yield null.
 */
namespace Belrirel.Ui.Features.Shared.Services;

public interface IClipboardService
{
	Task<bool> SetTextAsync(string text);

	Task<string?> GetTextAsync();
}
