/*
 * Immutable value record bundling one seat's layout: an index, three points, a dock side, a scale
 * and two vectors.
 */
using System;
using Avalonia.Controls;
using Avalonia;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Record struct equality compares all eight fields, including Index.
/// </summary>
public readonly record struct TableSeat(
    int Index,
    Point PodCenter,
    Point ChipsCenter,
    Dock ChipsDock,
    Point ButtonCenter,
    double Scale,
    Vector Inward,
    Vector Tangent);
