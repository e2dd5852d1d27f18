namespace Belrirel.Ui.Features.Shared.Messages;

/// <summary>
/// Signals a page that its container is closing it.
/// Pages should release resources and prepare for deletion.
/// </summary>
public record ClosePageMessage;
