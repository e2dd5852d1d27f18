/*
 * Builds the board-solve dialog's footer in code. It is a three-column grid with status text on
 * the left, settings shortcut buttons in the middle and the Solve button on the right. Each
 * element gets its text, visibility, brush or command from a binding or resource lookup, so the
 * footer keeps no state of its own. Paths starting with "Settings." reach into a nested object of
 * the data context, and the other paths name members of BoardSolveDialogViewModel. The footer only
 * shows live values once the caller places the returned grid where that data context is inherited.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using Belrirel.AvaloniaTheme;

namespace Belrirel.Ui.Features.SimBrowser.BoardSolve;

public partial class BoardSolveDialogView : UserControl
{
    public BoardSolveDialogView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Static, so every call makes a fresh footer that shares nothing with earlier ones.
    /// </summary>
    private static Control BuildFooter()
    {
        // The star column takes the remaining width, so long status messages wrap there while the
        // two Auto columns keep the buttons at their natural size.
        var footer = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto"),
            ColumnSpacing = 16,
        };

        var statusPanel = new StackPanel
        {
            VerticalAlignment = VerticalAlignment.Center,
            Spacing = 2,
        };
        footer.Children.Add(statusPanel);

        // A plain Panel stacks its children in the same spot, so the summary and validation error
        // overlap. Their opposite IsNull / IsNotNull visibility bindings on
        // Settings.ValidationError show the summary only while there is no error, and the error
        // text otherwise.
        var settingsPanel = new Panel();
        statusPanel.Children.Add(settingsPanel);

        var summaryText = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            FontWeight = FontWeight.SemiBold,
            TextWrapping = TextWrapping.Wrap,
        };
        summaryText.Classes.Add("body-small");
        // A resource observable rather than a one-time lookup keeps the brush current if theme
        // resources change after the footer is built.
        summaryText.Bind(TextBlock.ForegroundProperty, summaryText.GetResourceObservable("BrushGreyscale100"));
        summaryText.Bind(Visual.IsVisibleProperty, new Binding("Settings.ValidationError") { Converter = ObjectConverters.IsNull });
        summaryText.Bind(TextBlock.TextProperty, new Binding("Settings.Summary"));
        settingsPanel.Children.Add(summaryText);

        var validationErrorText = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            FontWeight = FontWeight.SemiBold,
            TextWrapping = TextWrapping.Wrap,
        };
        validationErrorText.Classes.Add("body-small");
        validationErrorText.Bind(TextBlock.ForegroundProperty, validationErrorText.GetResourceObservable("BrushError400"));
        validationErrorText.Bind(Visual.IsVisibleProperty, new Binding("Settings.ValidationError") { Converter = ObjectConverters.IsNotNull });
        validationErrorText.Bind(TextBlock.TextProperty, new Binding("Settings.ValidationError"));
        settingsPanel.Children.Add(validationErrorText);

        var queueingText = new TextBlock
        {
            Text = "Queueing the solve…",
            TextWrapping = TextWrapping.Wrap,
        };
        queueingText.Classes.Add("body-small");
        queueingText.Bind(TextBlock.ForegroundProperty, queueingText.GetResourceObservable("BrushGreyscale300"));
        // Visible only while IsSubmitting is true; it sits below the settings text in the same
        // vertical stack as the submit error.
        queueingText.Bind(Visual.IsVisibleProperty, new Binding(nameof(BoardSolveDialogViewModel.IsSubmitting)));
        statusPanel.Children.Add(queueingText);

        var submitErrorText = new TextBlock
        {
            Name = "SubmitErrorText",
            TextWrapping = TextWrapping.Wrap,
        };
        submitErrorText.Classes.Add("body-small");
        submitErrorText.Bind(TextBlock.ForegroundProperty, submitErrorText.GetResourceObservable("BrushError400"));
        // Hidden while SubmitError is null, so clearing it to null removes the message.
        submitErrorText.Bind(Visual.IsVisibleProperty, new Binding(nameof(BoardSolveDialogViewModel.SubmitError)) { Converter = ObjectConverters.IsNotNull });
        submitErrorText.Bind(TextBlock.TextProperty, new Binding(nameof(BoardSolveDialogViewModel.SubmitError)));
        statusPanel.Children.Add(submitErrorText);

        var settingsActions = new StackPanel
        {
            VerticalAlignment = VerticalAlignment.Center,
            Orientation = Orientation.Horizontal,
            Spacing = 16,
        };
        Grid.SetColumn(settingsActions, 1);
        footer.Children.Add(settingsActions);

        var flopSettingsButton = new BorderlessButton
        {
            Content = "Use flop solve settings",
        };
        flopSettingsButton.Classes.Add("m");
        flopSettingsButton.Bind(Button.CommandProperty, new Binding("Settings.ApplyFlopSettingsCommand"));
        // Shown only when HasFlopSettings is true, while the default-settings button below is
        // always shown.
        flopSettingsButton.Bind(Visual.IsVisibleProperty, new Binding("Settings.HasFlopSettings"));
        settingsActions.Children.Add(flopSettingsButton);

        var defaultSettingsButton = new BorderlessButton
        {
            Content = "Use default settings",
        };
        defaultSettingsButton.Classes.Add("m");
        defaultSettingsButton.Bind(Button.CommandProperty, new Binding("Settings.ResetToDefaultsCommand"));
        settingsActions.Children.Add(defaultSettingsButton);

        var solveButton = new SolidButton
        {
            MinWidth = 120,
            HorizontalContentAlignment = HorizontalAlignment.Center,
            Content = "Solve",
        };
        // Placed directly in the last grid column rather than in the settings button row, so it
        // stays right-aligned apart from those buttons.
        Grid.SetColumn(solveButton, 2);
        solveButton.Classes.Add("primary");
        solveButton.Classes.Add("m");
        solveButton.Bind(Button.CommandProperty, new Binding(nameof(BoardSolveDialogViewModel.SolveCommand)));
        footer.Children.Add(solveButton);

        return footer;
    }
}
