using System.Globalization;

namespace Belrirel.Ui;

/// <summary>
/// The culture the app formats numbers with: the invariant culture with '%' written right after
/// the number ("25%", "-25%").
/// </summary>
public static class DisplayCulture
{
    public static CultureInfo Create()
    {
        var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        culture.NumberFormat.PercentNegativePattern = 1;
        culture.NumberFormat.PercentPositivePattern = 1;
        return culture;
    }

    /// <summary>
    /// Applies to every thread whose culture was not set explicitly; call it before the XAML is
    /// loaded so bindings format with it from the first window on.
    /// </summary>
    public static void ApplyAsDefault()
    {
        var culture = Create();
        CultureInfo.DefaultThreadCurrentCulture = culture;
        CultureInfo.DefaultThreadCurrentUICulture = culture;
    }
}
