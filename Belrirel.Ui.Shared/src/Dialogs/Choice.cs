/*
 * Describes a dialog's choices as up to three optional button labels, with shared presets for
 * common sets.
 */
namespace Belrirel.Ui.Shared.Dialogs
{
    public record PromptChoice(string? Accept = null, string? Reject = null, string? Cancel = null);

    public static class PromptChoices
    {
        /// <summary>
        /// Each preset sets only the labels it names; the others stay null.
        /// </summary>
        public static PromptChoice Ok { get; } = new(Accept: "Ok");
        public static PromptChoice OkCancel { get; } = new(Accept: "Ok", Cancel: "Cancel");
        public static PromptChoice YesNo { get; } = new(Accept: "Yes", Reject: "No");
        public static PromptChoice YesNoCancel { get; } = new(Accept: "Yes", Reject: "No", Cancel: "Cancel");
    }
}
