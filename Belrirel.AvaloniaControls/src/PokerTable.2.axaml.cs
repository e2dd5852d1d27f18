/*
 * Animates the randomizer die when it is pressed and runs the roll command between two halves of
 * the animation. The die slides up out of its parent, the command runs, and then the die slides
 * back in from below to its resting place. A cancellation source kept in a field is replaced on
 * each press, so a new press cancels an animation still running.
 */
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Media;
using Belrirel.AvaloniaControls.SoundPlayer;
using System;
using Belrirel.AvaloniaControls.Utilities;

namespace Belrirel.AvaloniaControls
{
    public partial class PokerTable : UserControl, IPokerTableAnimator
    {
        private async void OnRandomizerClicked(object? sender, PointerPressedEventArgs e)
        {
            // Only proceed if the command exists and can execute
            if (RollRandomizerCommand?.CanExecute(null) != true)
            {
                return;
            }

            // Get required control
            var dieSvg = this.FindControl<Control>(nameof(Die));

            // The parent's height is needed for the offset, so the handler stops if the die is
            // missing or its parent is not a Control.
            if (dieSvg is not { Parent: Control dieSvgParent })
                return;

            // For example, a 40-high die in a 60-high parent gives 100. The die rises to -100,
            // then starts at +100 (below) and returns to 0.
            double offset = dieSvg.Bounds.Height + dieSvgParent.Bounds.Height;
            // Each slide takes half of this, which is 100 ms.
            var animationDuration = TimeSpan.FromMilliseconds(200);

            // Cancel previous animation if still running (double-click protection)
            _randomizerCts?.Cancel();
            _randomizerCts?.Dispose();
            // Both slides share this token.
            _randomizerCts = new CancellationTokenSource();

            // Play rolling sound
            _soundPlayer?.PlaySound(Sound.RollingCardTraditional);

            // Animate: slide up
            await ControlAnimations.AnimateOnce(
                dieSvg, TranslateTransform.YProperty,
                0d, -offset,
                animationDuration / 2, new CubicEaseIn(),
                _randomizerCts.Token);

            //Call the command
            RollRandomizerCommand.Execute(null);

            // Animate: slide back down
            await ControlAnimations.AnimateOnce(
                dieSvg, TranslateTransform.YProperty,
                offset, 0d,
                animationDuration / 2, new CubicEaseOut(),
                _randomizerCts.Token);
        }
    }
}
