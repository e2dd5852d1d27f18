/*
 * Declares WizardStep, a content control with no members of its own, listing the pending and done
 * pseudo-classes that the theme styles.
 */
using System.Diagnostics.Contracts;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using ExCSS;
using Belrirel.AvaloniaTheme;

namespace Belrirel.AvaloniaTheme;

[PseudoClasses(BelrirelPseudoClasses.pending, BelrirelPseudoClasses.done)]
public class WizardStep : ContentControl
{
}
