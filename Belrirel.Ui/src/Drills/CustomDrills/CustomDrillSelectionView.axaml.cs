/*
 * Avalonia user control whose constructor loads its layout from the paired XAML markup.
 */
using Avalonia.Controls;

namespace Belrirel.Ui.Features.Drills.CustomDrills;

public partial class CustomDrillSelectionView : UserControl
{
	public CustomDrillSelectionView()
	{
		InitializeComponent();
	}
}
