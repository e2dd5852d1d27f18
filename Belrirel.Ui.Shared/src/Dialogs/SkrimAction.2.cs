namespace Belrirel.Ui.Shared.Dialogs;

/// <summary>What a click on the viewport backdrop (skrim) does for a viewport/drawer dialog.</summary>
public enum SkrimAction
{
    /// <summary>Nothing; the dialog must be closed explicitly.</summary>
    None,

    /// <summary>Close the dialog.</summary>
    Close,

    /// <summary>As a cancel gesture; also closes.</summary>
    Cancel,
}
