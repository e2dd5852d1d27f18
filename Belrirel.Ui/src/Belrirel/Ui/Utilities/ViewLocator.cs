/*
 * Avalonia data template that turns a view-model object into its view by asking the presentation
 * factory for one. When the data is null, does not implement INotifyPropertyChanged, or has no
 * view from the factory, it writes a trace message and returns a "Page Not Found" text block
 * instead of throwing.
 */
using System.Diagnostics;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Belrirel.AvaloniaControls;
using Belrirel.Ui.Shared;
using System.ComponentModel;

using PresentationFactory = Belrirel.Ui.Utilities.PresentationFactory;

namespace Belrirel.Ui.Utilities;

public class ViewLocator(IPresentationFactory presentationFactory) : IDataTemplate
{
    public Control? Build(object? data)
    {
        if (data is null)
        {
            Trace.WriteLine("Invalid object was provided to ViewLocator");
            return new TextBlock { Text = "Page Not Found" };
        }
        
        if (data is not INotifyPropertyChanged viewModel)
        {
            Trace.WriteLine($"Invalid object of type '{data.GetType()}' with value '{data}' was provided to {nameof(ViewLocator)}");
            return new TextBlock { Text = "Page Not Found" };
        }
        
        var view = presentationFactory.CreateViewFor(viewModel);
        if (view is not null)
            return view;

        Trace.WriteLine($"ViewModel of type '{viewModel.GetType()}' could not be instantiated by the {nameof(PresentationFactory)}");
        return new TextBlock { Text = "Page Not Found" };
    }

    /// <summary>
    /// Claims any object that implements INotifyPropertyChanged except SelectionOption instances,
    /// which this template never matches.
    /// </summary>
    public bool Match(object? data) =>  data is INotifyPropertyChanged { } viewModel and not SelectionOption;
}
