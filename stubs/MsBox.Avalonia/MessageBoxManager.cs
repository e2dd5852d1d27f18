// Stand-in for MsBox.Avalonia, which no registry here serves: a plain window with the text and the buttons asked for, returning the button pressed
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using MsBox.Avalonia.Base;
using MsBox.Avalonia.Dto;
using MsBox.Avalonia.Enums;

namespace MsBox.Avalonia;

public static class MessageBoxManager
{
    public static IMsBox<ButtonResult> GetMessageBoxStandard(string title, string text, ButtonEnum @enum = ButtonEnum.Ok,
        Icon icon = Icon.None, WindowStartupLocation windowStartupLocation = WindowStartupLocation.CenterScreen)
    {
        (string, ButtonResult, bool)[] buttons = @enum == ButtonEnum.YesNo
            ? [("Yes", ButtonResult.Yes, false), ("No", ButtonResult.No, true)]
            : [("Ok", ButtonResult.Ok, true)];
        return new Box<ButtonResult>(() => Show(new MessageBoxCustomParams
        {
            ContentTitle = title,
            ContentMessage = text,
            WindowStartupLocation = windowStartupLocation,
        }, buttons, ButtonResult.None));
    }

    /// <summary>The box answers with the Name of the button pressed, or null when it is closed without one.</summary>
    public static IMsBox<string> GetMessageBoxCustom(MessageBoxCustomParams @params)
        => new Box<string>(() => Show(@params, [.. @params.ButtonDefinitions.Select(b => (b.Name, b.Name, b.IsCancel))], null!));

    private sealed class Box<T>(Func<Task<T>> show) : IMsBox<T>
    {
        public Task<T> ShowAsync() => show();
    }

    private static async Task<T> Show<T>(MessageBoxCustomParams p, (string Label, T Result, bool IsCancel)[] buttons, T closedResult)
    {
        var result = closedResult;
        var window = new Window
        {
            Title = p.ContentTitle,
            WindowStartupLocation = p.WindowStartupLocation,
            CanResize = p.CanResize,
            MaxWidth = p.MaxWidth,
            MaxHeight = p.MaxHeight,
            SizeToContent = p.SizeToContent,
            Topmost = p.Topmost,
            MinWidth = 300,
        };

        var content = new StackPanel { Margin = new Thickness(16), Spacing = 12 };
        content.Children.Add(new TextBlock
        {
            Text = p.ContentMessage,
            TextWrapping = TextWrapping.Wrap,
            TextAlignment = p.ShowInCenter ? TextAlignment.Center : TextAlignment.Left,
        });
        if (p.HyperLinkParams is { } link)
        {
            var linkButton = new Button { Content = link.Text, Foreground = Brushes.RoyalBlue, Background = Brushes.Transparent };
            linkButton.Click += (_, _) => link.Action?.Invoke();
            content.Children.Add(linkButton);
        }

        var buttonRow = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8, HorizontalAlignment = HorizontalAlignment.Right };
        foreach (var (label, value, isCancel) in buttons)
        {
            var button = new Button { Content = label, IsCancel = isCancel };
            button.Click += (_, _) =>
            {
                result = value;
                window.Close();
            };
            buttonRow.Children.Add(button);
        }

        content.Children.Add(buttonRow);
        window.Content = content;

        var closed = new TaskCompletionSource();
        window.Closed += (_, _) => closed.TrySetResult();
        window.Show();
        await closed.Task;
        return result;
    }
}
