using Poker;
using Poker.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// IPokerTableAnimator is an interface that defines the methods for animating a poker table.
/// </summary>
public interface IPokerTableAnimator
{
    /// <summary>
    /// Call this method to prepare the table for animation. This is the first step in any animation sequence.
    /// </summary>
    Task AnimateTablePreparation(List<float> blinds);

    /// <summary>
    /// Awaited after each board change, once for the flop and once for each of the turn and river.
    /// </summary>
    Task AnimateUpdateBoard(); // Call this when the board updates this means that the flop, turn, or river has dealt.

    /// <summary>
    /// Call this method to animate the chips, when the bet is being placed.
    /// </summary>
    Task AnimateChips(ChipAnimationRequest request);

    /// <summary>
    /// When the pot is distributed, this method is called to animate the chips going to the winner.
    /// </summary>
    Task AnimatePotChips();

    /// <summary>
    /// Clear out the pot to prepare for the pot animation to begin.
    /// </summary>
    void ClearPot();
}
