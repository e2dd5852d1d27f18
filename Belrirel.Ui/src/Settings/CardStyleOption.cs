using Belrirel.AvaloniaControls;
using Belrirel.Ui.Shared.UserConfiguration.Options;

namespace Belrirel.Ui.Features.Settings;

/// <summary>
///     Represents a card style option in the settings.
///     Binds the <see cref="CardRendererKind" /> to both a display label and an <see cref="ICardRenderer" /> instance.
/// </summary>
public sealed record CardStyleOption(CardRendererKind Kind, string Label, ICardRenderer Renderer);
