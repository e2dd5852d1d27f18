namespace Belrirel.AvaloniaTheme
{
    /// <summary>
    /// Neither variant adds behaviour; both take their template from SelectionChipBase in
    /// DesignTheme.
    /// </summary>
    public class SelectionChipButton : SelectionChip { }
    public class SelectionRadioChip : SelectionChip { }
}
