using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Svg.Skia;
using Belrirel.Core;
using Belrirel.Ui.Shared;
using Random = System.Random;

namespace Belrirel.AvaloniaControls;

public partial class PokerTable : UserControl, IPokerTableAnimator
{
}
