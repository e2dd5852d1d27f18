/*
 * Builds the data template that displays ParentNodeDisplay items as part of NodeNavigation.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;

namespace Belrirel.AvaloniaControls
{
    public partial class NodeNavigation : UserControl
    {
        private IDataTemplate CreateParentNodeTemplate()
        {
            // The lambda ignores both the item and the scope, and builds new content on every
            // call.
            return new FuncDataTemplate<ParentNodeDisplay>((display, scope) => BuildParentNodeContent());
        }
    }
}
