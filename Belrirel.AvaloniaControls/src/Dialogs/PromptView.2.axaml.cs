/*
 * Derives from DialogContent; its constructor only loads the paired XAML markup.
 */
namespace Belrirel.AvaloniaControls.Dialogs
{
    public partial class PromptView : DialogContent
    {
        public PromptView()
        {
            InitializeComponent();
        }
    }
}
