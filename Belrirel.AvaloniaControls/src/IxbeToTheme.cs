using System;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Merged styles for every control in the Belrirel.AvaloniaControls library.
/// Add this to your Application.Styles after <see cref="Belrirel.AvaloniaTheme.BelrirelTheme"/>.
/// </summary>
/// <example>
/// <Application.Styles>
///     <lat:BelrirelTheme />
///     <controls:IxbeToTheme />
/// </Application.Styles>
/// </example>
public partial class IxbeToTheme : Styles
{
    public IxbeToTheme(IServiceProvider? sp = null)
    {
        // Fills this collection from its paired XAML; without this call the theme adds no styles.
        AvaloniaXamlLoader.Load(sp, this);
        // The Sheet's theme and its backdrop brush are built in code
        // (IxbeToTheme.SheetTheme.axaml.cs), as are the Toast's (IxbeToTheme.ToastTheme.axaml.cs),
        // the ActionButton's (IxbeToTheme.ActionButtonTheme.axaml.cs), the dialog host's and
        // frame's (Dialog.axaml.cs) and the dialog content's (IxbeToTheme.DialogContentTheme.cs).
        Resources[typeof(Sheet)] = CreateSheetTheme();
        Resources["SheetSkrimBackground"] = CreateBlackBrush();
        Resources[typeof(Toast)] = CreateToastTheme();
        Resources[typeof(ActionButton)] = BuildActionButtonTheme();
        Resources["DialogHostSkrimBackground"] = Builders.Build_109();
        Resources["DialogHostSkrimOpacity"] = 0.85;
        Resources["DialogHostOverlaySkrimOpacity"] = 0.6;
        Resources[typeof(DialogHost)] = Builders.Build_110();
        Resources["DialogCornerRadius"] = new Avalonia.CornerRadius(16);
        Resources[typeof(DialogFrame)] = Builders.Build_112();
        Resources[typeof(DialogContent)] = CreateDialogContentTheme();
    }
}
