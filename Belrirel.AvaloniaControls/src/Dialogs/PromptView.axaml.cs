using System.Diagnostics.CodeAnalysis;
using Avalonia.Markup.Xaml;

namespace Belrirel.AvaloniaControls.Dialogs;

/// <summary>
///     Compiled-XAML code-behind for <see cref="PromptView" />.
///     Shows a prompt's title and message with up to three action buttons,
///     each bound to the prompt's view model.
/// </summary>
[SuppressMessage("StyleCop.CSharp.DocumentationRules",
    "SA1600:Elements should be documented",
    Justification = "Standard compiled-AXAML code-behind; documented at the type summary above.")]
public partial class PromptView : DialogContent
{
    public PromptView()
    {
        // Builds the footer buttons, message viewer and bindings declared in PromptView.axaml;
        // without it none of them exist.
        InitializeComponent();
    }
}
