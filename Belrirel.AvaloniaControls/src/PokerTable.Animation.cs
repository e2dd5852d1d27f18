/*
 * Flies a dealt card from its current canvas spot to a point on a player's pod while spinning it,
 * and once the move ends updates that player's received-card flags and removes the card from the
 * canvas.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Belrirel.AvaloniaControls.Utilities;
using Poker;
using Poker.Enums;

namespace Belrirel.AvaloniaControls;

#region animation
public partial class PokerTable : UserControl, IPokerTableAnimator
{
    private record BlindOrStraddle(
        AbsolutePosition Position,
        float Amount,
        int StraddleIndex = 0);

    private enum TableOrientation
    {
        Landscape = 0,
        Portrait = 1
    }

    private async Task AnimateCardToPod(PlayerPod targetPod, PokerCard card, TimeSpan singleCardAnimationDuration,
        int handCardIndex, PokerTablePlayer player)
    {
        _soundPlayer?.PlaySound(SoundPlayer.Sound.PlayerCard);
        // TranslatePoint yields null when the pod and canvas share no visual tree, so the pod
        // origin falls back to (0, 0).
        var start = targetPod.TranslatePoint(new Point(), TableCanvas) ?? new(0, 0);
        var startingPoint = new Point(Canvas.GetLeft(card), Canvas.GetTop(card));
        // Target is a quarter of the width in and half the height down: a 200×100 pod at (50, 30)
        // gives (100, 80).
        var middleHandCardPoint = new Point(start.X + targetPod.Bounds.Width / 4,
            start.Y + targetPod.Bounds.Height / 2);
        var moveTask = AnimationFactory.CanvasMoveTo(startingPoint, middleHandCardPoint, singleCardAnimationDuration).RunAsync(card);
        var spinTask = AnimationFactory.Spin(-45, -720, false, singleCardAnimationDuration).RunAsync(card);
        // The move and the spin run together over the same duration, so the flags below change
        // only after both finish.
        await Task.WhenAll(moveTask, spinTask);
        // Any index other than 1 or 2 leaves both flags unchanged.
        switch (handCardIndex)
        {
            case 1:
                player.HasReceivedCard2 = true;
                break;
            case 2:
                player.HasReceivedCard1 = true;
                break;
        }
        TableCanvas.Children.Remove(card);
    }
}
#endregion
