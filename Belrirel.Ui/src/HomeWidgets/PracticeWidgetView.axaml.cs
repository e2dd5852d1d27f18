/*
 * Code-behind for a home widget view whose constructor loads its paired AXAML markup.
 */
namespace Belrirel.Ui.Features.HomeWidgets;

public partial class PracticeWidgetView : HomeWidgetControl
{
    public PracticeWidgetView()
    {
        // Named controls from the markup are only usable after this call.
        InitializeComponent();
    }
}
