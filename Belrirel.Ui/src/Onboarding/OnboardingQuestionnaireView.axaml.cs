using Avalonia.Controls;

namespace Belrirel.Ui.Features.Onboarding;

/// <summary>
/// Onboarding personalisation questionnaire. Hides the nav bar
/// (<c>RouteContainer.ShowsNavBar="False"</c>) and switches between a small-size
/// layout (back, progress and close in the header) and a regular layout.
/// </summary>
public partial class OnboardingQuestionnaireView : UserControl
{
    public OnboardingQuestionnaireView()
    {
        // Loads the paired XAML, creating the named progress tracks that the ElementName bindings
        // reference.
        InitializeComponent();
    }
}
