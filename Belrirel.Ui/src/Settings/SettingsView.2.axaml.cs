/*
 * Builds, in code, the controls for the settings view's templates: each public builder ignores its
 * service provider and returns a new control tree. Build_8 and Build_10 make list-item rows with a
 * star-sized text column and an auto-sized column holding a radio button that mirrors the
 * selection of the enclosing ListBoxItem. Build_10 also shows a fixed sample of cards drawn by the
 * item's bound Renderer. Build_9 returns an empty panel spaced 32 units apart. Build_11 to
 * Build_15 each return a ContentControl showing one settings property of the element named "root".
 */
using System;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Belrirel.AvaloniaControls;

namespace Belrirel.Ui.Features.Settings;

public partial class SettingsView : UserControl
{
  private sealed partial class TemplateBuilders
  {
    public static object Build_8(IServiceProvider _)
    {
      var grid = new Grid
      {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        ColumnDefinitions = new ColumnDefinitions
        {
          new ColumnDefinition(new GridLength(1.0, GridUnitType.Star)),
          new ColumnDefinition(new GridLength(0.0, GridUnitType.Auto)),
        },
      };

      var textPanel = new StackPanel { Spacing = 4.0 };
      Grid.SetColumn(textPanel, 0);
      grid.Children.Add(textPanel);

      var header = new TextBlock();
      header.Classes.Add("setting-header");
      // Name and Description bind to the row's DataContext, so the row shows whatever item the
      // list hands it.
      header.Bind(TextBlock.TextProperty, new Binding("Name"));
      textPanel.Children.Add(header);

      var description = new TextBlock();
      description.Classes.Add("label-xs");
      description.Classes.Add("setting-description");
      description.Bind(TextBlock.TextProperty, new Binding("Description"));
      textPanel.Children.Add(description);

      grid.Children.Add(CreateSelectionIndicator());

      return grid;
    }

    public static object Build_9(IServiceProvider _)
    {
      var panel = new StackPanel();
      // Set at Template priority rather than as a local value, so a local value given to the panel
      // later outranks this spacing.
      panel.SetValue(StackPanel.SpacingProperty, 32.0, BindingPriority.Template);
      return panel;
    }

    public static object Build_10(IServiceProvider _)
    {
      var grid = new Grid
      {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        ColumnDefinitions = new ColumnDefinitions
        {
          new ColumnDefinition(new GridLength(1.0, GridUnitType.Star)),
          new ColumnDefinition(new GridLength(0.0, GridUnitType.Auto)),
        },
      };

      var contentPanel = new StackPanel { Spacing = 8.0 };
      Grid.SetColumn(contentPanel, 0);
      grid.Children.Add(contentPanel);

      var header = new TextBlock();
      header.Classes.Add("setting-header");
      header.Bind(TextBlock.TextProperty, new Binding("Name"));
      contentPanel.Children.Add(header);

      // Cards is a fixed literal, so every row draws the same sample and only the bound Renderer
      // changes how it looks.
      var cardPresenter = new PokerCardPresenter
      {
        HorizontalAlignment = HorizontalAlignment.Left,
        Cards = "AcKdQhJs",
        PokerCardSize = PokerCardSize.Large,
      };
      cardPresenter.Bind(PokerCardPresenter.RendererProperty, new Binding("Renderer"));
      contentPanel.Children.Add(cardPresenter);

      grid.Children.Add(CreateSelectionIndicator());

      return grid;
    }

    public static object Build_11(IServiceProvider _)
    {
      return CreateRootContent(SettingsView.AccountSettingsProperty.Name);
    }

    public static object Build_12(IServiceProvider _)
    {
      return CreateRootContent(SettingsView.GameSettingsProperty.Name);
    }

    public static object Build_13(IServiceProvider _)
    {
      return CreateRootContent(SettingsView.SimBrowserSettingsProperty.Name);
    }

    public static object Build_14(IServiceProvider _)
    {
      return CreateRootContent(SettingsView.LookAndFeelSettingsProperty.Name);
    }

    public static object Build_15(IServiceProvider _)
    {
      return CreateRootContent(SettingsView.InternalSettingsProperty.Name);
    }

    static RadioButton CreateSelectionIndicator()
    {
      var radioButton = new RadioButton { VerticalAlignment = VerticalAlignment.Center };
      Grid.SetColumn(radioButton, 1);
      // The source is the nearest ListBoxItem found by walking up the visual tree, so the binding
      // only takes a value once the row is inside a ListBoxItem.
      radioButton.Bind(
        ToggleButton.IsCheckedProperty,
        new Binding(nameof(ListBoxItem.IsSelected))
        {
          RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
          {
            AncestorType = typeof(ListBoxItem),
            Tree = TreeType.Visual,
          },
        });
      return radioButton;
    }

    static ContentControl CreateRootContent(string propertyName)
    {
      var contentControl = new ContentControl();
      // The path comes from the registered property's Name, so renaming the property keeps this
      // binding in step, and ElementName looks up "root" in the name scope the control ends up in.
      contentControl.Bind(ContentControl.ContentProperty, new Binding(propertyName) { ElementName = "root" });
      return contentControl;
    }
  }
}
