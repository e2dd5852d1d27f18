/*
 * Holds static templates, shared by all NodeNavigation instances, for a horizontal child-node
 * panel and ChildNodeDisplay items.
 */
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.Templates;

namespace Belrirel.AvaloniaControls
{
  public partial class NodeNavigation : UserControl
  {
    /// <summary>
    /// FuncTemplate builds a new StackPanel on each use, laying child nodes left to right with 10
    /// units between them.
    /// </summary>
    private static readonly ITemplate<Panel?> ChildNodesItemsPanel =
      new FuncTemplate<Panel?>(() => new StackPanel
      {
        Orientation = Orientation.Horizontal,
        Spacing = 10d
      });

    /// <summary>
    /// Only DataType is set here, so it matches ChildNodeDisplay items.
    /// </summary>
    private static readonly DataTemplate ChildNodeTemplate = new DataTemplate
    {
      DataType = typeof(ChildNodeDisplay)
    };
  }
}
