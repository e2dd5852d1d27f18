/*
 * Adds Title and Description strings to a ToggleButton, so the card keeps its checked state and
 * click behaviour. The template built in DesignTheme binds these two styled properties into its
 * text blocks.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Avalonia.Styling;

namespace Belrirel.AvaloniaTheme;

/// <summary>
/// Card control for selection lists
/// </summary>
public class SelectionRadioCard : ToggleButton
{
    /// <summary>
    /// Content title
    /// </summary>
    public static readonly StyledProperty<string?> TitleProperty;

    /// <summary>
    /// Content Description
    /// </summary>
    public static readonly StyledProperty<string?> DescriptionProperty;


    /// <summary>
    /// Reads and writes TitleProperty, so styles and bindings see the same value.
    /// </summary>
    public string? Title
    {
        get
        {
            return GetValue(TitleProperty);
        }
        set
        {
            SetValue(TitleProperty, value);
        }
    }

    public string? Description
    {
        get
        {
            return GetValue(DescriptionProperty);
        }
        set
        {
            SetValue(DescriptionProperty, value);
        }
    }

    #region Statics
    /// <summary>
    /// Registers both properties with no default value, so they start as null and the description
    /// stays hidden until set.
    /// </summary>
    static SelectionRadioCard()
    {
        TitleProperty = AvaloniaProperty.Register<SelectionRadioCard, string?>(nameof(Title));
        DescriptionProperty = AvaloniaProperty.Register<SelectionRadioCard, string?>(nameof(Description));
    }
    #endregion
}
