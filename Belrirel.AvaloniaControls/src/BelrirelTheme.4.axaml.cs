/*
 * Builds in code the visual tree for a saved-drill card: a toggle button wrapping a bordered card,
 * with a header showing the drill name, player count and library, and a row of Delete, Load and
 * Play buttons below it. The toggle's checked state is two-way bound to the card's IsExpanded, so
 * clicking the card and setting IsExpanded stay in step. The action row starts with zero MaxHeight
 * and clipping, so it is hidden until its MaxHeight is raised. Named parts are registered in the
 * given name scope so they can be looked up by name, and CreateActionButton builds each action
 * button with its command wired to the templated parent.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;

namespace Belrirel.AvaloniaControls;

public partial class BelrirelTheme : Styles
{
    private static Control BuildSavedDrillCard(SavedDrillCard card, INameScope scope)
    {
        var toggle = new ToggleButton
        {
            Name = "PART_ToggleButton",
            Padding = new Thickness(0),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            HorizontalContentAlignment = HorizontalAlignment.Stretch,
            Background = Brushes.Transparent,
            BorderThickness = new Thickness(0)
        };
        scope.Register("PART_ToggleButton", toggle);
        // TwoWay means a click on the card writes IsExpanded back to the templated parent, and a
        // change to IsExpanded checks or unchecks the toggle.
        toggle.Bind(ToggleButton.IsCheckedProperty, new Binding
        {
            Path = SavedDrillCard.IsExpandedProperty.Name,
            RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent),
            Mode = BindingMode.TwoWay
        });

        var cardBorder = new Border
        {
            Padding = new Thickness(12),
            VerticalAlignment = VerticalAlignment.Top,
            Cursor = new Cursor(StandardCursorType.Hand)
        };
        cardBorder.Classes.Add("card");
        cardBorder.Classes.Add("card-lined");
        toggle.Content = cardBorder;

        var layout = new Grid
        {
            RowDefinitions = new RowDefinitions("Auto,Auto")
        };
        cardBorder.Child = layout;

        // Column 0 is star-sized and takes the width the Auto column 1 leaves, so a long drill
        // name is trimmed with an ellipsis rather than pushing the player count off the card.
        var header = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            RowDefinitions = new RowDefinitions("Auto,Auto")
        };
        Grid.SetRow(header, 0);
        layout.Children.Add(header);

        var nameText = new TextBlock
        {
            Margin = new Thickness(0, 0, 4, 0),
            FontWeight = FontWeight.Bold,
            TextTrimming = TextTrimming.CharacterEllipsis
        };
        Grid.SetRow(nameText, 0);
        Grid.SetColumn(nameText, 0);
        nameText.Bind(TextBlock.TextProperty, new TemplateBinding(SavedDrillCard.DrillNameProperty));
        // The tooltip carries the same name, so the full text can still be read when it is
        // trimmed.
        nameText.Bind(ToolTip.TipProperty, new TemplateBinding(SavedDrillCard.DrillNameProperty));
        header.Children.Add(nameText);

        var playerCountText = new TextBlock
        {
            HorizontalAlignment = HorizontalAlignment.Right,
            FontSize = 11
        };
        Grid.SetRow(playerCountText, 0);
        Grid.SetColumn(playerCountText, 1);
        // StringFormat turns the raw count into a label, for example a PlayerCount of 5 shows as
        // "5 players".
        playerCountText.Bind(TextBlock.TextProperty, new Binding
        {
            Path = SavedDrillCard.PlayerCountProperty.Name,
            RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent),
            StringFormat = "{0} players"
        });
        header.Children.Add(playerCountText);

        var libraryText = new TextBlock
        {
            Margin = new Thickness(0, 8, 0, 0),
            FontSize = 14
        };
        Grid.SetRow(libraryText, 1);
        Grid.SetColumn(libraryText, 0);
        libraryText.Bind(TextBlock.TextProperty, new TemplateBinding(SavedDrillCard.LibraryNameProperty));
        header.Children.Add(libraryText);

        // MaxHeight 0 with ClipToBounds keeps the buttons in the tree but invisible. The 8-pixel
        // top margin still adds space below the header while the panel is collapsed.
        var actionPanel = new Border
        {
            Name = "ActionPanel",
            MaxHeight = 0,
            Margin = new Thickness(0, 8, 0, 0),
            ClipToBounds = true
        };
        scope.Register("ActionPanel", actionPanel);
        Grid.SetRow(actionPanel, 1);
        layout.Children.Add(actionPanel);

        var actions = new Grid
        {
            VerticalAlignment = VerticalAlignment.Center,
            ColumnDefinitions = new ColumnDefinitions("*,8,*,8,*")
        };
        actionPanel.Child = actions;

        actions.Children.Add(CreateActionButton(scope, "DeleteButton", 0, "btn-error-outline",
            SavedDrillCard.DeleteCommandProperty, SavedDrillCard.DeleteCommandParameterProperty, "Delete"));
        actions.Children.Add(CreateActionButton(scope, "LoadButton", 2, "btn-primary-outline",
            SavedDrillCard.LoadCommandProperty, SavedDrillCard.LoadCommandParameterProperty, "Load"));
        actions.Children.Add(CreateActionButton(scope, "PlayButton", 4, "accent",
            SavedDrillCard.PlayCommandProperty, SavedDrillCard.PlayCommandParameterProperty, "Play"));

        return toggle;
    }

    private static Button CreateActionButton(INameScope scope, string name, int column, string styleClass,
        AvaloniaProperty commandProperty, AvaloniaProperty parameterProperty, string text)
    {
        var button = new Button
        {
            Name = name,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            HorizontalContentAlignment = HorizontalAlignment.Center,
            Content = new TextBlock
            {
                Text = text,
                TextAlignment = TextAlignment.Center
            }
        };
        // Each call registers its name in the shared scope, so names passed in should differ from
        // one another and from the card's other parts.
        scope.Register(name, button);
        Grid.SetColumn(button, column);
        button.Classes.Add(styleClass);
        // The command and its parameter both come from the templated parent's properties given by
        // the caller, so each button invokes whatever the card supplies.
        button.Bind(Button.CommandProperty, new TemplateBinding(commandProperty));
        button.Bind(Button.CommandParameterProperty, new TemplateBinding(parameterProperty));
        return button;
    }
}
