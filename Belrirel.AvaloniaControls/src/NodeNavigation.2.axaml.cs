/*
 * Supplies the items panel and item template for showing child nodes: a horizontal row with 10
 * units of spacing, with each ChildNodeDisplay drawn by BuildChildNodeView.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Layout;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Ui.Shared.Navigation;

namespace Belrirel.AvaloniaControls;

public partial class NodeNavigation : UserControl
{
    private static ITemplate<Panel?> CreateChildNodesPanel()
    {
        // The lambda runs on every build, so each host gets its own StackPanel.
        return new FuncTemplate<Panel?>(() => new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 10
        });
    }

    private static IDataTemplate CreateChildNodeTemplate()
    {
        // Only ChildNodeDisplay items match this template; the name scope argument is unused.
        return new FuncDataTemplate<ChildNodeDisplay>((node, _) => BuildChildNodeView(node));
    }
}
