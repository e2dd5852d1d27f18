/*
 * Positional record of preflop game settings; record equality compares the Stacks array by
 * reference, not by contents.
 */
using Poker.Enums;
using System;

namespace Poker.Solvers.LucFiles.Models;

public sealed record LucPreflopMetadata(
    int Version,
    int FormatStreet,
    int Pot,
    int[] Stacks,
    int BigBlind,
    int SmallBlind,
    int Ante,
    float Rake,
    int RakeCap,
    StraddleType StraddleType);
