/*
 * Fixed integer codes for each kind of game tree node.
 */
namespace Poker.Solvers.Upi.Enums;

public enum NodeType
{
    ROOT = 0,
    OOP_DEC = 1,
    IP_DEC = 2,
    SPLIT_NODE = 3,
    END_NODE = 4,
}
