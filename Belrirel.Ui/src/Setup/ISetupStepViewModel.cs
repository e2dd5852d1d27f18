namespace Belrirel.Ui.Features.Setup;

/// <summary>
/// One step of the first-run setup.
/// </summary>
public interface ISetupStepViewModel
{
    bool AllowsBackNavigation { get; }
}
