/*
 * Builds a vertical panel for sizing a street: a title row whose header text is bound to Header,
 * with size syntax help on the right, above a content area that shows the current data object.
 */
using System;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.SimResolver;

public partial class CustomSizeSolveView : Avalonia.Controls.UserControl
{
    private partial class gr
    {
        public static object Build_10(global::System.IServiceProvider serviceProvider)
        {
            var root = new StackPanel { Spacing = 8 };

            // "*,Auto" gives the header all spare width and the help control only the width it
            // needs, which keeps the help at the right edge.
            var titleGrid = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto") };
            titleGrid.Classes.Add("street-title");
            root.Children.Add(titleGrid);

            var header = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
            header.Classes.Add("section-label");
            header.Bind(TextBlock.TextProperty, new Binding(nameof(SimResolverStreetSizingViewModel.Header)));
            titleGrid.Children.Add(header);

            var syntaxHelp = new SizeSyntaxHelp();
            Grid.SetColumn(syntaxHelp, 1);
            titleGrid.Children.Add(syntaxHelp);

            var content = new ContentControl();
            // A binding with no path binds to the DataContext itself, so the whole inherited data
            // object becomes the content.
            content.Bind(ContentControl.ContentProperty, new Binding());
            root.Children.Add(content);

            return root;
        }
    }
}
