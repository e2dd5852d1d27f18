using Avalonia.Controls;
using System.ComponentModel;

namespace Belrirel.Ui.Shared;

/// <summary>
/// Builds views, view models and presentation scopes. View models must implement
/// INotifyPropertyChanged, and CreateViewFor returns an Avalonia Control.
/// CreateNewPresentationScopeWith takes an existing view model instead of creating a new one.
/// </summary>
public interface IPresentationFactory
{
    TView CreateView<TView>() where TView : class;

    TViewModel CreateViewModel<TViewModel>() where TViewModel : class, INotifyPropertyChanged;

    /// <summary>
    /// Creates a control for the view model type specified.
    /// </summary>
    Control CreateViewFor<TViewModel>();

    /// <summary>
    /// Creates a control for the view model specified.
    /// </summary>
    Control CreateViewFor(INotifyPropertyChanged viewModel);

    /// <summary>
    /// Configures a presentation scope for the view model specified.
    /// </summary>
    IPresentationScope ConfigurePresentationScopeFor<TViewModel>()
        where TViewModel : class, INotifyPropertyChanged;

    /// <summary>
    /// Creates a new presentation scope for the view model specified.
    /// </summary>
    IPresentationScope CreateNewPresentationScopeFor<TViewModel>()
        where TViewModel : class, INotifyPropertyChanged;

    /// <summary>
    /// Creates a new presentation scope with the view model specified.
    /// </summary>
    IPresentationScope CreateNewPresentationScopeWith<TViewModel>(TViewModel viewModel)
        where TViewModel : class, INotifyPropertyChanged;
}
