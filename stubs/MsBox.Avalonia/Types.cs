// Stand-in for MsBox.Avalonia, which no registry here serves: the enums, parameters and box interface of its message boxes
using Avalonia.Controls;

namespace MsBox.Avalonia.Enums
{
    public enum ButtonEnum { Ok, YesNo }

    /// <summary>Accepted for the callers' sake; the stand-in draws no icon.</summary>
    public enum Icon { None, Success }

    /// <summary>None when the box is closed without a button.</summary>
    public enum ButtonResult { Ok, Yes, No, None }
}

namespace MsBox.Avalonia.Models
{
    public class ButtonDefinition
    {
        public string Name { get; set; } = "";
        /// <summary>The button that Escape presses.</summary>
        public bool IsCancel { get; set; }
    }

    /// <summary>A link shown under the message; clicking it runs Action.</summary>
    public class HyperLinkParams
    {
        public string Text { get; set; } = "";
        public Action? Action { get; set; }
    }
}

namespace MsBox.Avalonia.Dto
{
    using MsBox.Avalonia.Enums;
    using MsBox.Avalonia.Models;

    public class MessageBoxCustomParams
    {
        public IEnumerable<ButtonDefinition> ButtonDefinitions { get; set; } = [];
        public string ContentTitle { get; set; } = "";
        public string ContentMessage { get; set; } = "";
        public Icon Icon { get; set; }
        public WindowStartupLocation WindowStartupLocation { get; set; } = WindowStartupLocation.CenterScreen;
        public bool CanResize { get; set; }
        public double MaxWidth { get; set; } = double.PositiveInfinity;
        public double MaxHeight { get; set; } = double.PositiveInfinity;
        public SizeToContent SizeToContent { get; set; } = SizeToContent.WidthAndHeight;
        /// <summary>Centres the message text.</summary>
        public bool ShowInCenter { get; set; }
        public bool Topmost { get; set; }
        public HyperLinkParams? HyperLinkParams { get; set; }
    }
}

namespace MsBox.Avalonia.Base
{
    public interface IMsBox<T>
    {
        /// <summary>Shows the box as a window and completes with the button pressed once it closes.</summary>
        Task<T> ShowAsync();
    }
}
