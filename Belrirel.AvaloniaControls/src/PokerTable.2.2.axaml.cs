/*
 * Keeps the table's dealer-button, player-list and per-seat chip styling values as Avalonia styled
 * properties, and animates bets moving into the pot. ChangeChipImageForPlayer sends a seat either
 * to ApplyInitialChip, which picks a straddle or blind color, or to ApplyActionChip, which picks a
 * color by bet index. Both write one of the ten PlayerNChipCss strings, with seat index 0 mapping
 * to Player1ChipCss. UpdatePotChips adds one PotChip to PotControl for each canvas chip stack
 * holding chips, and flies a short-lived copy of that stack to the pot. ClearPot empties those pot
 * chips again.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Threading;
using Belrirel.AvaloniaControls.Animation;
using Belrirel.AvaloniaControls.Utilities;
using Poker.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Belrirel.AvaloniaControls;

public partial class PokerTable : UserControl, IPokerTableAnimator
{
    public int DealerButtonSeatPosition
    {
        get => GetValue(DealerButtonSeatPositionProperty);
        set => SetValue(DealerButtonSeatPositionProperty, value);
    }

    /// <summary>
    /// Stored in DealerButtonCanvasPositionProperty, whose name differs from this property's.
    /// </summary>
    public Point DealerButtonCanvasCoordinate
    {
        get => GetValue(DealerButtonCanvasPositionProperty);
        set => SetValue(DealerButtonCanvasPositionProperty, value);
    }
    
    /// <summary>
    /// The ten chip properties are written only through the seat-index switches below, where seat
    /// index N sets Player(N+1)ChipCss.
    /// </summary>
    public string Player1ChipCss
    {
        get => GetValue(Player1ChipCssProperty);
        set => SetValue(Player1ChipCssProperty, value);
    }

    public string Player2ChipCss
    {
        get => GetValue(Player2ChipCssProperty);
        set => SetValue(Player2ChipCssProperty, value);
    }

    public string Player3ChipCss
    {
        get => GetValue(Player3ChipCssProperty);
        set => SetValue(Player3ChipCssProperty, value);
    }

    public string Player4ChipCss
    {
        get => GetValue(Player4ChipCssProperty);
        set => SetValue(Player4ChipCssProperty, value);
    }

    public string Player5ChipCss
    {
        get => GetValue(Player5ChipCssProperty);
        set => SetValue(Player5ChipCssProperty, value);
    }

    public string Player6ChipCss
    {
        get => GetValue(Player6ChipCssProperty);
        set => SetValue(Player6ChipCssProperty, value);
    }

    public string Player7ChipCss
    {
        get => GetValue(Player7ChipCssProperty);
        set => SetValue(Player7ChipCssProperty, value);
    }

    public string Player8ChipCss
    {
        get => GetValue(Player8ChipCssProperty);
        set => SetValue(Player8ChipCssProperty, value);
    }

    public string Player9ChipCss
    {
        get => GetValue(Player9ChipCssProperty);
        set => SetValue(Player9ChipCssProperty, value);
    }

    public string Player10ChipCss
    {
        get => GetValue(Player10ChipCssProperty);
        set => SetValue(Player10ChipCssProperty, value);
    }
    
    /// <summary>
    /// Read from the control's resources on each access, and cast directly, so a resource of
    /// another type throws InvalidCastException.
    /// </summary>
    internal PokerActionButtons PokerActionButtons => (PokerActionButtons)Resources["pokerButtons"];

    
    public IEnumerable<PokerTablePlayer> Players
    {
        get => GetValue(PlayersProperty);
        set => SetValue(PlayersProperty, value);
    }

   
    /// <summary>
    /// Both resources must exist and both must hold doubles. If either is missing, or either is
    /// stored as another type such as an int, the result is (0, 0).
    /// </summary>
    private Point GetDealingOriginCenter()
    {
        // Retrieve from XAML resource if defined
        if (Resources.TryGetResource("DealingOriginCenterX", null, out var xVal) &&
            Resources.TryGetResource("DealingOriginCenterY", null, out var yVal) &&
            xVal is double x && yVal is double y)
        {
            return new Point(x, y);
        }

        // Fallback to the origin
        return new Point(0, 0);
    }

    /// <summary>
    /// When init is true only straddleIndex matters and betIndex is ignored, and the reverse holds
    /// when init is false. Both paths finish synchronously and return an already completed task.
    /// </summary>
    private Task ChangeChipImageForPlayer(PokerTablePlayer player, int betIndex, int playerIndex, bool init = false, int straddleIndex = 0)
    {
        if (init)
        {
            return ApplyInitialChip(player, playerIndex, straddleIndex);
        }
        return ApplyActionChip(playerIndex, betIndex); 
    }
    
    /// <summary>
    /// Straddle positions 1 to 3 take priority over the blind seats. Any other value, including 0,
    /// falls back to the player's AbsolutePosition. Seats that are neither blind nor straddle get
    /// null.
    /// </summary>
    private static string? GetInitialChipCss(PokerTablePlayer player, int straddlePosition)
    {
        return straddlePosition switch
        {
            1 => ".cls-4, .cls-5 { fill: #000080; }",
            2 => ".cls-4, .cls-5 { fill: #C0C0C0; }",
            3 => ".cls-4, .cls-5 { fill: #EE82EE; }",
            _ => player.AbsolutePosition switch
            {
                AbsolutePosition.SmallBlind => ".cls-4, .cls-5 { fill: #000000; }", // Black
                AbsolutePosition.BigBlind => ".cls-4, .cls-5 { fill: #B8860B; }",  // Dark goldenrod
                _ => null
            }
        };
    }

    private Task ApplyInitialChip(PokerTablePlayer player, int seatIndex, int straddleIdx)
    {
        var cssString = GetInitialChipCss(player, straddleIdx);
        // A null result leaves the seat's current chip styling unchanged.
        if (cssString == null) return Task.CompletedTask;

        // Seat indices outside 0 to 9 match no case and change nothing.
        switch (seatIndex)
        {
            case 0: Player1ChipCss = cssString; break;
            case 1: Player2ChipCss = cssString; break;
            case 2: Player3ChipCss = cssString; break;
            case 3: Player4ChipCss = cssString; break;
            case 4: Player5ChipCss = cssString; break;
            case 5: Player6ChipCss = cssString; break;
            case 6: Player7ChipCss = cssString; break;
            case 7: Player8ChipCss = cssString; break;
            case 8: Player9ChipCss = cssString; break;
            case 9: Player10ChipCss = cssString; break;
        }
        return Task.CompletedTask;
    }

    private Task ApplyActionChip(int seatIndex, int betIndex)
    {
        // Clamp index to available strings
        var colorHex = BetChipColors[Math.Clamp(betIndex, 0, BetChipColors.Length - 1)];
        // The doubled braces produce literal braces in the interpolated CSS. A betIndex of -3 uses
        // the first color, and any index past the end uses the last. BetChipColors must have at
        // least one entry, because with none Math.Clamp receives a max below its min and throws.
        var cssString = $".cls-4, .cls-5 {{ fill: {colorHex}; }}";

        switch (seatIndex)
        {
            case 0: Player1ChipCss = cssString; break;
            case 1: Player2ChipCss = cssString; break;
            case 2: Player3ChipCss = cssString; break;
            case 3: Player4ChipCss = cssString; break;
            case 4: Player5ChipCss = cssString; break;
            case 5: Player6ChipCss = cssString; break;
            case 6: Player7ChipCss = cssString; break;
            case 7: Player8ChipCss = cssString; break;
            case 8: Player9ChipCss = cssString; break;
            case 9: Player10ChipCss = cssString; break;
        }
        
        return Task.CompletedTask;
    }


    /// <summary>
    /// The type check is exact. For example, a ChipSize resource stored as a double is not an int,
    /// so the fallback 20 is used.
    /// </summary>
    private T GetResourceOrFallback<T>(string key, T @default)
    {
        if (Resources.TryGetResource(key, null, out var obj) && obj is T t)
            return t;
        return @default;
    }

    /// <summary>
    /// When shouldAnimate is false nothing happens at all, so no PotChip is added either. The token
    /// is only checked between chips.
    /// </summary>
    private async Task UpdatePotChips(bool shouldAnimate, bool shouldPlaySound, CancellationToken token)
    {
        if (!shouldAnimate)
            return;

        var duration = TimeSpan.FromMilliseconds(800);

        List<Task> tasks = [];
        // ToList takes a snapshot, because the loop adds transient chips to TableCanvas.Children.
        // Enumerating that collection while it changes would throw.
        foreach (var chip in TableCanvas.Children.OfType<PlayerChips>().Where(chip => chip.ChipsAmount > 0).ToList())
        {
            // Returning here skips awaiting the chip animations already started.
            if (token.IsCancellationRequested)
                return;

            // Target: Pot Position
            var potLeft = GetResourceOrFallback("PotLeft", 620.0);
            var potTop = GetResourceOrFallback("PotTop", 280.0);

            // Create One Individual Pot Chip for this player
            var sourceChip = new PotChip(potLeft, potTop, chip.ChipCss);
            // Every contributing stack adds one PotChip at the pot position, styled with that
            // stack's CSS.
            PotControl.PotChips.Add(sourceChip);
            
            var chipSize = GetResourceOrFallback("ChipSize", 20);
            var transientChip = new PlayerChips
            {
                ChipCss = chip.ChipCss,
                ShowLabel = false,
                ChipsAmount = chip.ChipsAmount,
                Width = chipSize,
                Height = chipSize,
                IsVisible = true,
                ClipToBounds = false
            };

            // TranslatePoint returns null when the chip and TableCanvas share no visual tree, and
            // then .Value throws.
            var startPos = chip.TranslatePoint(new Point(0,0), TableCanvas);
            // Vertically center the transient chip on the player's chip area.
            var verticalOffset = (chip.Bounds.Height - chipSize) / 2d;
            // For example, a chip Bounds.Height of 40 with chipSize 20 gives an offset of 10,
            // centering the 20-pixel copy.
            var transientOrigin = new Point(startPos.Value.X, startPos.Value.Y + verticalOffset);

            // Add Transient Chip to Canvas
            TableCanvas.Children.Add(transientChip);
            Canvas.SetLeft(transientChip, transientOrigin.X);
            Canvas.SetTop(transientChip, transientOrigin.Y);

            Point targetPos = new Point(potLeft, potTop);

            // The move and the fade both last 800 ms and run with a default token, so cancellation
            // does not stop them.
            var moveTask = AnimationFactory.CanvasMoveTo(transientOrigin, targetPos, duration)
                .RunAsync(transientChip, default);
            var fadeTask = AnimationFactory.FadeOut(duration)
                .RunAsync(transientChip, default);

            var chipAnimationTask = Task.WhenAll(moveTask, fadeTask);

            // The continuation runs whether the animations succeed or fail. It posts the removal
            // to the UI thread because it may run on a pool thread. The InvokeAsync result is
            // discarded, so this task completes once the removal is queued.
            tasks.Add(chipAnimationTask.ContinueWith(_ =>
            {
                Dispatcher.UIThread.InvokeAsync(() =>
                {
                    // Remove the transient chip from canvas
                    if (TableCanvas.Children.Contains(transientChip))
                        TableCanvas.Children.Remove(transientChip);
                });
            }));
        }

        await Task.WhenAll(tasks);
    }
    
    /// <summary>
    /// Removes every PotChip added by UpdatePotChips. Transient canvas chips are not touched.
    /// </summary>
    public void ClearPot()
    {
        PotControl.PotChips.Clear();
    }
}
