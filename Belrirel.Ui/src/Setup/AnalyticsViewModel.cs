/*
 * Backs the analytics consent step. The two toggles default to on, can be replaced by a saved
 * configuration, and are stored together with the device name when the user shares the selection.
 * On success the step reports whether any sharing was enabled and moves to the next step; a save
 * failure is logged and asks the host to exit instead.
 */
using System.Text.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Ui.Infrastructure.DeviceName;
using Belrirel.Ui.Infrastructure.OpenTelemetry;
using Belrirel.Ui.Presentation.Ui;
using Belrirel.Ui.Presentation.Legal;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.Setup;

public sealed partial class AnalyticsViewModel : ObservableObject, ISetupStepViewModel
{
    private readonly Action _goToNextStep;
    private readonly IDeviceNameProvider _deviceNameProvider;
    private readonly ILogger<AnalyticsViewModel> _logger;
    /// <summary>
    /// Cleared by ApplyConfiguration once saved values replace the defaults.
    /// </summary>
    private bool _useRecommendedDefaults = true;

    private AnalyticsViewModel()
        : this(() => { }, new DeviceNameProvider())
    {
    }

    public AnalyticsViewModel(
        Action goToNextStep,
        IDeviceNameProvider deviceNameProvider,
        ILogger<AnalyticsViewModel>? logger = null)
    {
        _goToNextStep = goToNextStep;
        _deviceNameProvider = deviceNameProvider;
        _logger = logger ?? BelrirelLogger.Create<AnalyticsViewModel>();
    }

    public event Action<bool>? AnalyticsChoiceRecorded;
    public event Action? ExitRequested;

    public bool AllowsBackNavigation => false;

    [ObservableProperty]
    private bool _isAutomaticErrorReportingEnabled = true;

    [ObservableProperty]
    private bool _isUsageAnalyticsEnabled = true;

    /// <summary>
    /// Copies the three stored values into a new configuration object.
    /// </summary>
    public static AnalyticsLocalConfiguration LoadCurrentConfiguration()
    {
        var configuration = AnalyticsLocalConfigurationStore.Load();

        return new AnalyticsLocalConfiguration(
            configuration.AutomaticErrorReportingEnabled,
            configuration.UsageAnalyticsEnabled,
            configuration.DeviceName);
    }

    public void ApplyConfiguration(AnalyticsLocalConfiguration configuration)
    {
        _useRecommendedDefaults = false;
        ApplyPropertyValue(nameof(IsAutomaticErrorReportingEnabled), _isAutomaticErrorReportingEnabled, configuration.AutomaticErrorReportingEnabled, value => IsAutomaticErrorReportingEnabled = value);
        ApplyPropertyValue(nameof(IsUsageAnalyticsEnabled), _isUsageAnalyticsEnabled, configuration.UsageAnalyticsEnabled, value => IsUsageAnalyticsEnabled = value);
    }

    [RelayCommand]
    private async Task ShareSelectionAsync()
    {
        try
        {
            // The device name is resolved at save time and stored alongside both flags.
            var deviceName = await _deviceNameProvider.GetAsync();
            AnalyticsLocalConfigurationStore.Save(new AnalyticsLocalConfiguration(
                IsAutomaticErrorReportingEnabled,
                IsUsageAnalyticsEnabled,
                deviceName));

            // Reports true if either toggle is on; false only when both are off.
            AnalyticsChoiceRecorded?.Invoke(IsAutomaticErrorReportingEnabled || IsUsageAnalyticsEnabled);
            _goToNextStep();
        }
        catch (Exception exception)
        {
            _logger.LogWarning(
                exception,
                "Failed to persist desktop analytics configuration. FailureCategory={FailureCategory}.",
                BelrirelTelemetry.UnexpectedException);

            // On failure neither the choice event nor the next step fires; the host is asked to
            // exit instead.
            ExitRequested?.Invoke();
        }
    }

    [RelayCommand]
    private static async Task OpenPrivacyPolicyAsync()
    {
        await LegalNavigator.OpenPrivacyPolicyAsync();
    }
}
