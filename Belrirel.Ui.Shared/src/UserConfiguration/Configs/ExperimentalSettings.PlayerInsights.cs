/*
 * Adds one observable boolean flag to the shared experimental settings class.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

public partial class ExperimentalSettings : ObservableObject
{
    /// <summary>
    /// The toolkit's source generator implements this property and raises PropertyChanged.
    /// </summary>
    [ObservableProperty] public partial bool InternalPreviewNewPages { get; set; }
}
