using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.VisualTree;
using System.Linq;

namespace Belrirel.AvaloniaTheme.Tests;

public class DesignThemeTests
{
    [AvaloniaFact]
    public void Theme_templates_SolidButton_and_TextField_with_its_brushes()
    {
        var button = new SolidButton { Content = "Go" };
        var field = new TextField { Header = "Name", Text = "x" };
        var window = new Window();
        // The theme goes into the window's styles, so these controls take DesignTheme templates
        // over the FluentTheme the test app loads.
        window.Styles.Add(new DesignTheme());
        window.Content = new StackPanel { Children = { button, field } };
        TextBlock? header = null;
        // The header is taken from the template's name scope when the template is applied. If
        // TextField never gets a template, it stays null and the Text check below fails.
        field.TemplateApplied += (_, e) => header = e.NameScope.Find<TextBlock>("PART_Header");
        window.Show();

        var presenter = button.GetVisualDescendants().OfType<ContentPresenter>().Single(p => p.Name == "PART_ContentPresenter");
        // The background must be a solid brush. Any other brush type fails on the cast before the
        // colour is compared.
        Assert.Equal(Color.FromUInt32(0xFF893C95), ((ISolidColorBrush)button.Background!).Color);
        Assert.NotNull(presenter);
        Assert.Equal("Name", header?.Text);
        Assert.NotNull(field.CaretBrush);
    }

    [AvaloniaFact]
    public void Two_icon_buttons_show_the_same_icon()
    {
        const string Icon = "avares://Belrirel.AvaloniaTheme/Assets/Icons/close.svg";
        var buttons = new[] { new IconButton { Content = Icon }, new IconButton { Content = Icon } };
        var window = new Window();
        window.Styles.Add(new DesignTheme());
        window.Content = new StackPanel { Children = { buttons[0], buttons[1] } };
        window.Show();

        // Both buttons use one icon path, and each must still build its own SingleToneSvg with a
        // loaded picture. Single fails if a template adds none or two.
        Assert.All(buttons, b => Assert.Equal(1, b.GetVisualDescendants().OfType<SingleToneSvg>().Single().Picture!.CullRect.Width));
    }

    [AvaloniaFact]
    public void Chip_and_InlineAlert_get_their_templates()
    {
        var chip = new Chip { Text = "New" };
        var alert = new InlineAlert { Text = "Careful" };
        var window = new Window();
        window.Styles.Add(new DesignTheme());
        window.Content = new StackPanel { Children = { chip, alert } };
        window.Show();

        // Single fails if a template has no TextBlock named PART_Text or names two of them.
        Assert.Equal(["New", "Careful"], new TemplatedControl[] { chip, alert }.Select(c => c.GetVisualDescendants().OfType<TextBlock>().Single(t => t.Name == "PART_Text").Text));
    }

    [AvaloniaFact]
    public void ComboBox_gets_the_sheet_template_with_its_popup()
    {
        var combo = new ComboBox { ItemsSource = new[] { "A", "B" } };
        var window = new Window();
        window.Styles.Add(new DesignTheme());
        window.Content = combo;
        window.Show();

        // The drop-down is opened after Show, so the template is already applied when the popup is
        // read.
        combo.IsDropDownOpen = true;
        // A glyph Path without geometry fails here even though the template has the part.
        Assert.NotNull(combo.GetVisualDescendants().OfType<Avalonia.Controls.Shapes.Path>().Single(p => p.Name == "DropDownGlyph").Data);
        Assert.True(combo.GetVisualDescendants().OfType<Popup>().Single(p => p.Name == "PART_Popup").IsOpen);
    }

    [AvaloniaFact]
    public void Rating_brushes_take_their_palette_colours()
    {
        // The resource is read from the theme alone, with no window or app, so the brush must be
        // defined in DesignTheme itself.
        var theme = new DesignTheme();

        Assert.True(theme.TryGetResource("RatingBlunderBrush", null, out var brush));
        Assert.Equal(Color.FromUInt32(0xFFCE3636), ((ISolidColorBrush)brush!).Color);
    }

    [AvaloniaFact]
    public void Action_and_toggle_cards_get_their_templates()
    {
        var action = new CreateActionCard { Title = "Build" };
        var toggle = new SelectionToggleCard();
        var window = new Window();
        window.Styles.Add(new DesignTheme());
        window.Content = new StackPanel { Children = { action, toggle } };
        window.Show();

        Assert.Contains(action.GetVisualDescendants().OfType<TextBlock>(), t => t.Name == "PART_Title" && t.Text == "Build");
        Assert.Contains(toggle.GetVisualDescendants().OfType<Border>(), b => b.Name == "PART_Border");
    }
}
