/*
 * Loads the view's markup, then sets its DataContext to a view model from the app's services when
 * available.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.PreflopTrainer;

public partial class PreflopTrainerView : UserControl
{
    public PreflopTrainerView()
    {
        InitializeComponent();

        // Without a service provider, the view is left with no DataContext.
        if (App.Services == null)
            return;

        var vm = App.Services.GetService(typeof(PreflopTrainerViewModel)) as PreflopTrainerViewModel;
        if (vm != null)
            DataContext = vm;
    }
}
