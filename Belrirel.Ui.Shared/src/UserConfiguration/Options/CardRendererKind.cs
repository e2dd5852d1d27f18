/*
 * Three card renderer choices with display labels; Classic is 0 and so the default.
 */
using System.ComponentModel.DataAnnotations;

namespace Belrirel.Ui.Shared.UserConfiguration.Options;

public enum CardRendererKind
{
    [Display(Name = "Classic")]
    Classic = 0,

    [Display(Name = "Two color")]
    TwoColor = 1,

    [Display(Name = "Four color")]
    FourColor = 2,
}
