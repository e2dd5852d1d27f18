/*
 * Describes which chip animation to play at a seat: a bet, a blind post with its amount, a blind
 * posted earlier, or a post at the posted price, each carrying the seat position.
 */
using Avalonia;
using Avalonia.Media;
using Belrirel.AvaloniaTheme;
using Poker.Enums;

namespace Belrirel.AvaloniaControls;

public abstract record ChipAnimationRequest(AbsolutePosition Position)
{
    public sealed record Bet(AbsolutePosition Position, int BetIndex = 0) : ChipAnimationRequest(Position);
    public sealed record PostBlind(AbsolutePosition Position, float Amount, int StraddleIndex = 0) : ChipAnimationRequest(Position);
    public sealed record PreviouslyPostedBlind(AbsolutePosition Position, int StraddleIndex = 0) : ChipAnimationRequest(Position);
    public sealed record AtPostedPrice(AbsolutePosition Position, int StraddleIndex = 0) : ChipAnimationRequest(Position);
}
