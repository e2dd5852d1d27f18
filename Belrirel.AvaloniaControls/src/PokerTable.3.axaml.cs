/*
 * Animates one dealt card image across the table canvas to a player's pod, and declares a private
 * blind/straddle record and an orientation enum for the partial PokerTable class. The method moves
 * and spins the card in parallel, then marks the card as received and removes its image from the
 * canvas.
 */
using Avalonia;
using Avalonia.Animation;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using Belrirel.AvaloniaControls.Extensions;
using Belrirel.AvaloniaControls.Models;
using Belrirel.AvaloniaControls.Utilities;
using Microsoft.Extensions.Logging;
using Poker;
using Poker.Enums;
using Poker.Extensions;
using Poker.GameParameters;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using static Belrirel.AvaloniaControls.Utilities.PokerConverters;
using Timer = System.Timers.Timer;

namespace Belrirel.AvaloniaControls;

public partial class PokerTable : UserControl, IPokerTableAnimator
{
    private record BlindOrStraddle(AbsolutePosition Position, float Amount, int StraddleIndex);
    private enum TableOrientation
    {
        Landscape,
        Portrait
    }

    private async Task DealCardToPlayerAsync(PlayerPod targetPod, PokerCard card, TimeSpan singleCardAnimationDuration, int handCardIndex, PokerTablePlayer player)
    {
        _soundPlayer?.PlaySound(SoundPlayer.Sound.CardDeal);

        // If the pod cannot be mapped into canvas coordinates, the target falls back to the canvas
        // origin.
        var podPosition = targetPod.TranslatePoint(new Point(0, 0), TableCanvas) ?? new Point(0, 0);
        var startPoint = new Point(Canvas.GetLeft(card), Canvas.GetTop(card));
        // Aims a quarter across and halfway down the pod, so a pod at (100, 200) sized 80 by 60
        // gives (120, 230).
        var endPoint = new Point(
            podPosition.X + targetPod.Bounds.Width / 4,
            podPosition.Y + targetPod.Bounds.Height / 2);

        var moveTask = AnimationFactory.CanvasMoveTo(startPoint, endPoint, singleCardAnimationDuration).RunAsync(card);
        var spinTask = AnimationFactory.Spin(-45, -720, false, singleCardAnimationDuration).RunAsync(card);
        // Awaiting both tasks keeps the flag update and removal below from running until the card
        // has landed.
        await Task.WhenAll(moveTask, spinTask);

        // Indexes other than 1 and 2 set no flag.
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
