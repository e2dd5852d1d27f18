using CommunityToolkit.Mvvm.ComponentModel;
using Belrirel.Ui.Shared.Configs;
using Belrirel.Ui.Shared.UserConfiguration;
using System;
using System.ComponentModel;

namespace Belrirel.AvaloniaControls;

public static class GlobalCardRenderer
{
    /// <summary>
    /// Every read goes through Live, which moves the settings subscription when needed.
    /// </summary>
    public static ICardRenderer Current => CardRenderers.For(Live.CardStyle);

    // The live read re-subscribes when UserConfig swaps the whole Settings instance:
    // the listener moves from the old instance to the new one, so Changed keeps
    // firing for the settings actually in use.
    private static UserSettings Hook(UserSettings settings)
    {
        settings.PropertyChanged += OnSettingsChanged;
        return settings;
    }

    /// <summary>
    /// Hooks the settings instance current at type initialization. A later swap is noticed only
    /// when Live is read, and until then events come from the earlier instance.
    /// </summary>
    private static UserSettings _hooked = Hook(UserConfig.Settings);
    private static UserSettings Live
    {
        get
        {
            if (!ReferenceEquals(UserConfig.Settings, _hooked))
            {
                // Unsubscribes first so the old instance no longer raises Changed for settings
                // that are out of use.
                _hooked.PropertyChanged -= OnSettingsChanged;
                _hooked = Hook(UserConfig.Settings);
            }
            return _hooked;
        }
    }

    private static void OnSettingsChanged(object? sender, PropertyChangedEventArgs e)
    {
        // The sender is null because the event is static.
        if (e.PropertyName == nameof(UserSettings.CardStyle)) Changed?.Invoke(null, EventArgs.Empty);
    }

    public static event EventHandler? Changed;
}
