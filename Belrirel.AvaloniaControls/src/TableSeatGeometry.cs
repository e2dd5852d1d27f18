using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// Where the seats sit, and what stands on them.
///
/// Pods, chip stacks and dealer buttons are measured where they truly stand.
/// A chip stack's footprint depends on its dock, so it is measured the way it
/// will be drawn. The button is measured like everything else and settled
/// against every pod and stack in the layout.
///
/// <see cref="TableSeatProfile"/> supplies the curve, the placements and the sizes.
///
/// A layout is memoized per seat count. Call Invalidate() after changing the
/// profile's inputs.
/// </summary>
public sealed class TableSeatGeometry
{
    private readonly Point[] _samples;
    private readonly double[] _distances;
    private readonly Dictionary<int, TableSeat[]> _layouts = new();

    /// <summary>
    /// The closed curve is sampled, and seats are then placed by <em>arc
    /// length</em>, not by parameter: arc length gives even spacing whatever
    /// the curve's velocity.
    /// </summary>
    private const int SamplesPerSegment = 64;

    private const double CatmullRomAlpha = 0.5;

    /// <summary>
    /// A chip stack displaced by no more than this fraction of the chip distance
    /// is placed comfortably; the search stops looking further.
    /// </summary>
    private const double ComfortableDisplacement = 0.45;

    private const double BeyondTheStackCost = 2;

    private const double StackedChipsPenalty = 1.1;

    private const double OwnSeatBite = 3;

    private const double OwnSeatBiteCost = 8;

    private const double ButtonSeparation = 2.5;

    private const double OwnershipMargin = 1;

    private readonly record struct SearchResult(Point Point, double Cost, bool Settled);

    /// <summary>
    /// A grid search at a step of 4 with refinement at a step of 1 around the
    /// best coarse place. A candidate is taken only if it settles and costs less
    /// than the best found so far.
    /// </summary>
    private static SearchResult Search(
        Point origin,
        Vector inward,
        Vector alongEdge,
        double wantedInward,
        double wantedAlong,
        double reach,
        double slideCost,
        Func<Point, bool> isSettled,
        Func<Point, double>? costOf = null)
    {
        double bestIn = wantedInward, bestAlong = wantedAlong;
        double bestCost = double.MaxValue;

        foreach (var step in new[] { 4.0, 1.0 })
        {
            // The coarse pass spans the whole reach at step 4. The fine pass spans ±5 at step 1
            // around the best coarse place. With a reach of 60 that is 31 × 31 coarse candidates
            // and 11 × 11 fine ones. bestCost carries over, so the fine pass can only improve on
            // the coarse one.
            double halfWidth = step == 4.0 ? reach : 5.0;
            double coarseIn = step == 4.0 ? wantedInward : bestIn;
            double coarseAlong = step == 4.0 ? wantedAlong : bestAlong;
            int cells = (int)Math.Ceiling(halfWidth / step);

            for (int row = -cells; row <= cells; row++)
            {
                for (int col = -cells; col <= cells; col++)
                {
                    double intoEdge = coarseIn + row * step;
                    double alongEdgeOffset = coarseAlong + col * step;

                    var at = origin + inward * intoEdge + alongEdge * alongEdgeOffset;
                    double cost = costOf is null
                        ? Math.Abs(intoEdge - wantedInward) + Math.Abs(alongEdgeOffset - wantedAlong) * slideCost
                        : costOf(at);
                    // The cost test comes first, so the costlier settle check runs only for
                    // candidates that would improve. Equal costs keep the earlier candidate, which
                    // has the lower row and column.
                    if (cost >= bestCost || !isSettled(at))
                    {
                        continue;
                    }

                    bestIn = intoEdge;
                    bestAlong = alongEdgeOffset;
                    bestCost = cost;
                }
            }

            // When nothing settles in the coarse pass, the fine pass is skipped and the wanted
            // place comes back unsettled.
            if (bestCost == double.MaxValue)
            {
                break;
            }
        }

        return new SearchResult(origin + inward * bestIn + alongEdge * bestAlong, bestCost, bestCost < double.MaxValue);
    }

    public TableSeatGeometry(TableSeatProfile profile)
    {
        ArgumentNullException.ThrowIfNull(profile);
        // The closed spline takes each segment's four neighbouring control points modulo the
        // count.
        if (profile.SeatCurve.Count < 3)
        {
            throw new ArgumentException("A seat curve needs at least three control points.", nameof(profile));
        }

        Profile = profile;
        (_samples, _distances) = SampleCurve(profile.SeatCurve);
        CurveLength = _distances[^1];
        Bounds = ComputeBounds(_samples);
    }

    public TableSeatProfile Profile { get; }

    public double CurveLength { get; }

    public Rect Bounds { get; }

    /// <summary>
    /// Drops the memoized layouts. The cache is built once per seat count, so
    /// replacing or mutating the profile's inputs must end with this call, or
    /// the cache serves a layout that no longer matches its inputs.
    /// </summary>
    public void Invalidate() => _layouts.Clear();

    /// <summary>
    /// Every seat of an N-seat table, in play order from seat 0.
    /// </summary>
    public IReadOnlyList<TableSeat> GetSeats(int seatCount)
    {
        if (seatCount < 1)
        {
            throw new ArgumentOutOfRangeException(nameof(seatCount));
        }

        if (!_layouts.TryGetValue(seatCount, out var seats))
        {
            // The cached array itself is returned, so every caller for one seat count shares it.
            _layouts[seatCount] = seats = BuildLayout(seatCount);
        }

        return seats;
    }

    /// <summary>One seat of an N-seat table, in play order from seat 0.</summary>
    public TableSeat GetSeat(int seatIndex, int seatCount)
    {
        if (seatIndex < 0 || seatIndex >= seatCount)
        {
            throw new ArgumentOutOfRangeException(nameof(seatIndex));
        }

        return GetSeats(seatCount)[seatIndex];
    }

    /// <summary>A pod's footprint, where it stands — under the seat's own scale.</summary>
    public Rect PodBounds(TableSeat seat)
    {
        return Centered(seat.PodCenter, new Size(
            Profile.PodSize.Width * seat.Scale,
            Profile.PodSize.Height * seat.Scale));
    }

    /// <summary>
    /// A chip stack's footprint — measured as it is drawn, <em>for its dock</em>.
    /// </summary>
    public Rect ChipsBounds(TableSeat seat)
    {
        return Centered(seat.ChipsCenter, ChipsSizeFor(seat.ChipsDock));
    }

    /// <summary>
    /// The footprint of a stack as drawn in a dock: beside the pod it is the
    /// plain stack, above or below it the stacked one.
    /// </summary>
    private Size ChipsSizeFor(Dock dock) => dock switch
    {
        Dock.Left or Dock.Right => Profile.ChipsSize,
        _ => Profile.ChipsStackedSize,
    };

    /// <summary>
    /// The dealer button's footprint — measured before the search, so the
    /// button owns a place like everything else.
    /// </summary>
    public Rect ButtonBounds(TableSeat seat)
    {
        return Centered(seat.ButtonCenter, new Size(
            Profile.ButtonSize.Width * Profile.ButtonScale,
            Profile.ButtonSize.Height * Profile.ButtonScale));
    }

    public Point ButtonTopLeft(TableSeat seat)
    {
        return seat.ButtonCenter - new Vector(
            Profile.ButtonSize.Width / 2,
            Profile.ButtonSize.Height / 2);
    }

    /// <summary>Maps a normalised position in [0, 1) to a table point, along the seat curve.</summary>
    public Point PointAt(double position) => PointAtDistance(position * CurveLength);

    /// <summary>
    /// Whether a rectangle lies entirely on the felt. With no felt to measure
    /// against, everything fits.
    /// </summary>
    public bool IsOnFelt(Rect rect)
    {
        bool Contains(Point p)
        {
            double dx = (p.X - Profile.FeltCenter.X) / Profile.FeltRadii.Width;
            double dy = (p.Y - Profile.FeltCenter.Y) / Profile.FeltRadii.Height;
            return dx * dx + dy * dy <= 1;
        }

        // This check also keeps Contains from dividing by a zero radius.
        if (Profile.FeltRadii.Width <= 0 || Profile.FeltRadii.Height <= 0)
        {
            return true;
        }

        // The felt is an ellipse, which is convex, so a rectangle whose four corners lie inside it
        // lies wholly inside.
        return Contains(rect.TopLeft) && Contains(rect.TopRight)
            && Contains(rect.BottomLeft) && Contains(rect.BottomRight);
    }

    /// <summary>
    /// Whether a rectangle, with the chip clearance around it, lies on the felt.
    /// </summary>
    private bool IsWellInsideFelt(Rect rect) => IsOnFelt(rect.Inflate(Profile.ChipPodGap));

    /// <summary>
    /// Every seat's pod, where it sits, its chips and its button.
    /// </summary>
    private TableSeat[] BuildLayout(int seatCount)
    {
        var pods = new Point[seatCount];
        var inwards = new Vector[seatCount];
        var alongEdges = new Vector[seatCount];
        var tangents = new Vector[seatCount];
        var scales = new double[seatCount];

        var chips = new Point[seatCount];
        var docks = new Dock[seatCount];
        for (int i = 0; i < seatCount; i++)
        {
            // Warp keeps 0 at 0, and Catmull-Rom at t = 0 returns its control point, so seat 0
            // always sits on SeatCurve[0]. Its X serves as the table's vertical axis elsewhere.
            double t = Warp((double)i / seatCount) * CurveLength;
            pods[i] = PointAtDistance(t);
            tangents[i] = TangentAtDistance(t);
            inwards[i] = InwardAt(pods[i], tangents[i]);
            scales[i] = ScaleAt(i, pods[i]);

            // The tangent is oriented away from the top or bottom point on the
            // table's axis, whichever half the pod lies in.
            var anchor = new Point(
                Profile.SeatCurve[0].X,
                pods[i].Y < Bounds.Center.Y ? Bounds.Top : Bounds.Bottom);
            alongEdges[i] = Vector.Dot(tangents[i], pods[i] - anchor) >= 0
                ? tangents[i]
                : -tangents[i];
        }

        // Chips first, settled against the pods and the felt.
        for (int i = 0; i < seatCount; i++)
        {
            (chips[i], docks[i]) = ResolveChips(i, pods, scales, inwards[i], alongEdges[i], null, null);
        }

        // A second round lets each stack settle against where every other stack
        // landed in the first.
        var stackPlaces = (Point[])chips.Clone();
        // The copies freeze the first round's places, so every seat in the second round reads the
        // same rivals whatever the loop order.
        var stackDocks = (Dock[])docks.Clone();
        for (int i = 0; i < seatCount; i++)
        {
            (chips[i], docks[i]) = ResolveChips(i, pods, scales, inwards[i], alongEdges[i], stackPlaces, stackDocks);
        }

        // The buttons, likewise in two rounds: the second settles each button
        // against every other button's first place.
        var buttons = new Point[seatCount];
        for (int i = 0; i < seatCount; i++)
        {
            // With no rivals yet, the first round skips the button-to-button distance.
            buttons[i] = ResolveButton(i, pods, scales, chips, docks, inwards[i], alongEdges[i], null);
        }

        // Frozen for the same reason as the stacks: the second round reads first-round places
        // only.
        var buttonRivals = (Point[])buttons.Clone();
        for (int i = 0; i < seatCount; i++)
        {
            buttons[i] = ResolveButton(i, pods, scales, chips, docks, inwards[i], alongEdges[i], buttonRivals);
        }

        var seats = new TableSeat[seatCount];
        for (int i = 0; i < seatCount; i++)
        {
            var seat = new TableSeat(
                i,
                pods[i],
                chips[i],
                docks[i],
                buttons[i],
                scales[i],
                inwards[i],
                tangents[i]);

            // Overrides run in list order, and each sees the seat as the earlier ones left it.
            // They run after all searching, so their results are not checked against the felt or
            // other seats.
            foreach (var placement in Profile.Overrides)
            {
                if (placement.Applies(i, seatCount))
                {
                    seat = placement.ApplyTo(seat);
                }
            }

            seats[i] = seat;
        }

        return seats;
    }

    /// <summary>
    /// The chip stack beside a pod. The dock facing the centre horizontally is
    /// tried first; the vertical one is taken only where it settles with less
    /// relaxation, leaves room for the button where the other does not, or is
    /// cheaper even after its penalty.
    /// </summary>
    private (Point Center, Dock Dock) ResolveChips(int seatIndex, Point[] pods, double[] scales, Vector inward, Vector alongEdge, Point[]? otherChips, Dock[]? otherDocks)
    {
        // With inward.X exactly zero the stack docks right; with inward.Y exactly zero the turned
        // dock is the bottom one.
        var stay = inward.X >= 0 ? Dock.Right : Dock.Left;
        var turn = inward.Y >= 0 ? Dock.Bottom : Dock.Top;
        var first = ResolveChipsFor(seatIndex, pods, scales, inward, alongEdge, stay, otherChips, otherDocks);

        // A stack that settles unrelaxed, all but where it was wanted, stays.
        if (first.Relaxed == 0 && first.Cost <= 1)
        {
            return (first.Point, stay);
        }

        var other = ResolveChipsFor(seatIndex, pods, scales, inward, alongEdge, turn, otherChips, otherDocks);
        // Tuples compare item by item. Fewer relaxations win first, then a dock that leaves room
        // for the button (false sorts before true), then the cost. The stacked dock's cost is
        // raised by 10%, so with costs 10 and 10.5 the stacked one counts as 11 and loses. A tie
        // keeps the horizontal dock.
        bool chooseOther = (other.Relaxed, !CanStack(seatIndex, pods, scales, inward, turn), other.Cost * StackedChipsPenalty)
            .CompareTo((first.Relaxed, !CanStack(seatIndex, pods, scales, inward, stay), first.Cost)) < 0;
        return chooseOther
            ? (other.Point, turn)
            : (first.Point, stay);
    }

    /// <summary>
    /// True when a stack in this dock still leaves room for the button between
    /// pod and stack. Seats off the table's vertical axis always pass.
    /// </summary>
    private bool CanStack(int seatIndex, Point[] pods, double[] scales, Vector inward, Dock dock)
    {
        // Seats a pixel or more from SeatCurve[0].X count as off the axis.
        if (Math.Abs(pods[seatIndex].X - Profile.SeatCurve[0].X) >= 1)
        {
            return true;
        }

        var pod = new Size(
            Profile.PodSize.Width * scales[seatIndex],
            Profile.PodSize.Height * scales[seatIndex]);
        double margin = Profile.ChipDistance
            - Extent(pod, inward)
            - Extent(ChipsSizeFor(dock), inward);
        // For example, a scaled button of 20 × 20 and inward (0, -1) give an extent of 10, so the
        // margin must be at least 14.
        return margin >= Extent(ButtonSize, inward) * 2 - 6;
    }

    /// <summary>
    /// The cash stack beside a pod, for one dock — inward first, settled against
    /// every pod, stack and the felt. Each relaxation level drops one category:
    /// first stack-to-stack, then stack-to-pod.
    /// </summary>
    private (Point Point, double Cost, int Relaxed) ResolveChipsFor(
        int seatIndex, Point[] pods, double[] scales,
        Vector inward, Vector alongEdge,
        Dock dock, Point[]? otherChips, Dock[]? otherDocks)
    {
        var size = ChipsSizeFor(dock);

        // The seat's own pod, with the chip clearance around it.
        var ownPod = Centered(pods[seatIndex], new Size(
            Profile.PodSize.Width * scales[seatIndex] + Profile.ChipPodGap * 2,
            Profile.PodSize.Height * scales[seatIndex] + Profile.ChipPodGap * 2));

        var wanted = pods[seatIndex] + inward * Profile.ChipDistance;

        // Best over relaxation levels, not first fit.
        var best = new SearchResult(wanted, double.MaxValue, false);
        var bestRelaxed = int.MaxValue;
        // Level 0 clears other pods and other stacks. Level 1 drops the stacks, and level 2 drops
        // the pods too. The felt, the own pod and reserved areas hold at every level.
        for (int relaxed = 0; relaxed <= 2; relaxed++)
        {
            // Sliding along the edge costs 1.2 per pixel and moving in or out costs 1, so the
            // stack prefers to shift inward. The reach is 1.5 chip distances: with ChipDistance 40
            // the grid spans ±60.
            var result = Search(
                    pods[seatIndex],
                    inward,
                    alongEdge,
                    Profile.ChipDistance,
                    0,
                    Profile.ChipDistance * 1.5,
                    1.2,
                    center =>
                    {
                        var footprint = Centered(center, size);
                        if (!IsWellInsideFelt(footprint) || footprint.Intersects(ownPod))
                        {
                            return false;
                        }

                        // Reserved areas are never covered by chips.
                        if (Profile.Reserved.Any(r => footprint.Intersects(r)))
                        {
                            return false;
                        }

                        var otherPodArea = footprint.Inflate(Profile.ChipPodGap);
                        for (int other = 0; other < pods.Length; other++)
                        {
                            if (other == seatIndex)
                            {
                                continue;
                            }

                            if (relaxed < 2)
                            {
                                var otherPod = Centered(pods[other], new Size(
                                    Profile.PodSize.Width * scales[other],
                                    Profile.PodSize.Height * scales[other]));
                                if (otherPodArea.Intersects(otherPod))
                                {
                                    return false;
                                }
                            }

                            // Chips also clear every other seat's chips, where
                            // those are known. First to go when relaxed.
                            if (relaxed < 1 && otherChips is not null && otherDocks is not null)
                            {
                                var otherCash = Centered(otherChips[other], ChipsSizeFor(otherDocks[other]));
                                if (otherPodArea.Intersects(otherCash))
                                {
                                    return false;
                                }
                            }
                        }

                        return true;
                    });

            // A comfortable place ends the search at the first level that gives one.
            if (result.Settled)
            {
                // The first settled level is always kept; a later level replaces it only when
                // strictly cheaper.
                if (bestRelaxed == int.MaxValue || result.Cost < best.Cost)
                {
                    best = result;
                    bestRelaxed = relaxed;
                }

                // With ChipDistance 40, a cost of 18 or less counts as comfortable.
                if (result.Cost <= Profile.ChipDistance * ComfortableDisplacement)
                {
                    return (result.Point, result.Cost, relaxed);
                }
            }
        }

        // When nothing settled, the point is the wanted one and Relaxed is int.MaxValue, which
        // sorts last in ResolveChips.
        return (best.Point, best.Cost, bestRelaxed == int.MaxValue ? int.MaxValue : bestRelaxed);
    }

    /// <summary>
    /// The dealer button: on the far side of the cash stack from the pod,
    /// searched along and across the line from pod to stack. Never over another
    /// seat's pod or stack, and only biting a little into its own.
    /// </summary>
    private Point ResolveButton(int seatIndex, Point[] pods, double[] scales, Point[] chips, Dock[] docks, Vector inward, Vector alongEdge, Point[]? otherButtons)
    {
        var button = ButtonSize;
        // With a scaled button width of 20, this keeps button centres 50 apart.
        double apart = Profile.ButtonSize.Width * Profile.ButtonScale * ButtonSeparation;

        // The line from pod to stack, and the direction across it.
        var crossed = Normalize(chips[seatIndex] - pods[seatIndex]);
        var acrossStack = new Vector(crossed.Y, -crossed.X);
        // The across direction is turned to point down the screen, so its sign does not depend on
        // which way the stack lies.
        if (acrossStack.Y < 0) acrossStack = -acrossStack;

        double along = Extent(ChipsSizeFor(docks[seatIndex]), crossed) + Profile.ButtonGap + Extent(button, crossed);
        // The wanted place steps back from the stack's centre towards the pod. The step is the
        // stack's reach, the gap and the button's reach along that line, so the button's edge just
        // clears the stack.
        var wanted = chips[seatIndex] + crossed * -along;

        double stackReach = Distance(pods[seatIndex], chips[seatIndex]);
        double axis = Profile.SeatCurve[0].X;
        bool onAxis = Math.Abs(pods[seatIndex].X - axis) < 1;

        // The seat's own layout, where the draw places it.
        var ownPod = Centered(pods[seatIndex], new Size(
            Profile.PodSize.Width * scales[seatIndex],
            Profile.PodSize.Height * scales[seatIndex]));
        var ownStack = Centered(chips[seatIndex], ChipsSizeFor(docks[seatIndex]));

        // Each relaxation level drops a constraint: first the distance to other
        // buttons, then that the button lies nearer its own pod than any other.
        for (int relaxed = 0; relaxed <= 2; relaxed++)
        {
            var result = Search(
                        chips[seatIndex],
                        crossed,
                        acrossStack,
                        -along,
                        0,
                        Profile.ChipDistance * 2,
                        1.0,
                        center => {
                            // An on-axis seat's button must stay within half a pixel of the axis.
                            if (onAxis && Math.Abs(center.X - axis) > 0.5) return false;
                            var footprint = Centered(center, button);
                            if (!IsWellInsideFelt(footprint) || Profile.Reserved.Any(r => footprint.Intersects(r))) return false;
                            var clearArea = footprint.Inflate(Profile.ChipPodGap);
                            double ownDistance = Distance(center, pods[seatIndex]);
                            for (int other = 0; other < pods.Length; other++)
                            {
                                // Buttons keep apart from each other.
                                if (relaxed < 1 && otherButtons is not null && other != seatIndex
                                    && Distance(center, otherButtons[other]) < apart)
                                {
                                    return false;
                                }

                                var otherPod = Centered(pods[other], new Size(
                                    Profile.PodSize.Width * scales[other],
                                    Profile.PodSize.Height * scales[other]));

                                // Checked against where that seat's chips actually stand.
                                var otherCash = Centered(chips[other], ChipsSizeFor(docks[other]));

                                if (other == seatIndex)
                                {
                                    // Over its own pod and stack the button may
                                    // bite a few pixels into their edges.
                                    if (footprint.Intersects(otherPod.Deflate(OwnSeatBite))
                                        || footprint.Intersects(otherCash.Deflate(OwnSeatBite)))
                                    {
                                        return false;
                                    }

                                    continue;
                                }

                                if (clearArea.Intersects(otherPod) || clearArea.Intersects(otherCash))
                                {
                                    return false;
                                }

                                // Off the vertical axis a button must lie nearer
                                // its own pod than any other seat's.
                                if (relaxed <= 1 && !onAxis && Distance(center, pods[other]) < ownDistance * OwnershipMargin)
                                {
                                    return false;
                                }
                            }

                            return true;
                        },
                        at => DealtRival(at, button, ownPod, ownStack, wanted, pods[seatIndex], stackReach));

            if (result.Settled)
            {
                return result.Point;
            }
        }

        // Nowhere settles: the button goes where it was wanted.
        return wanted;
    }

    private Size ButtonSize => new(
        Profile.ButtonSize.Width * Profile.ButtonScale,
        Profile.ButtonSize.Height * Profile.ButtonScale);

    /// <summary>
    /// How far two rectangles overlap along the axis where they overlap least.
    /// Zero when they do not intersect.
    /// </summary>
    private static double Overlap(Rect button, Rect other)
    {
        if (!button.Intersects(other))
        {
            return 0;
        }

        // This is the least penetration: overlapping 6 across and 2 down gives 2.
        return Math.Min(Math.Min(button.Right - other.Left, other.Right - button.Left),
            Math.Min(button.Bottom - other.Top, other.Bottom - button.Top));
    }

    /// <summary>
    /// The cost of a button's place: its distance from where it was wanted,
    /// plus a penalty for reaching beyond the stack and for overlapping its own
    /// pod or stack.
    /// </summary>
    private static double DealtRival(Point center, Size button, Rect ownPod, Rect ownStack,
        Point wanted, Point pod, double stackReach)
    {
        var footprint = Centered(center, button);
        double marriage = Math.Max(
            Overlap(footprint, ownPod),
            Overlap(footprint, ownStack));

        // For example, 4 from wanted, inside the stack's reach, with an overlap of 2, gives 4 + 0
        // + 2 × 8 = 20.
        return Distance(center, wanted)
            + Math.Max(0, Distance(center, pod) - stackReach) * BeyondTheStackCost
            + marriage * OwnSeatBiteCost;
    }

    /// <summary>
    /// An object's reach — half its footprint — along a direction.
    /// </summary>
    private static double Extent(Size size, Vector direction)
    {
        // For example, size 30 × 20 along (0.6, 0.8) gives (18 + 16) / 2 = 17. Along an axis it is
        // plain half the width or height.
        return (Math.Abs(direction.X) * size.Width + Math.Abs(direction.Y) * size.Height) / 2;
    }

    /// <summary>
    /// Warps a seat's normalised position so seats gather or thin out along the
    /// curve, as <see cref="TableSeatProfile.DensityBias"/> asks.
    /// </summary>
    private double Warp(double position)
    {
        // Clamped below one, so the warp stays monotonic.
        double bias = Math.Clamp(Profile.DensityBias, -0.95, 0.95);

        if (bias == 0)
        {
            return position;
        }

        // Each position shifts by a sine with a period of one half, so 0, 0.25, 0.5, 0.75 and 1
        // stay fixed. The slope 1 - bias·cos(4πt) stays positive while |bias| < 1. A positive bias
        // gathers seats near 0, 0.5 and 1 and thins them near 0.25 and 0.75. With bias 0.5,
        // position 0.125 becomes about 0.125 - 0.040 = 0.085.
        return position - bias / (4 * Math.PI) * Math.Sin(4 * Math.PI * position);
    }

    /// <summary>
    /// Near seats are larger. <see cref="TableSeatProfile.BottomSeatScale"/>, when set, overrides the law at
    /// seat 0 alone.
    /// </summary>
    private double ScaleAt(int seatIndex, Point podCenter)
    {
        // NaN means BottomSeatScale is unset.
        if (seatIndex == 0 && !double.IsNaN(Profile.BottomSeatScale))
        {
            return Profile.BottomSeatScale;
        }

        // A flat curve gives depth 0, so every seat gets NearScale.
        double depth = Bounds.Height <= 0
            ? 0
            : (Bounds.Bottom - podCenter.Y) / Bounds.Height;
        depth = Math.Clamp(depth, 0, 1);

        // Depth 0 at the curve's bottom gives NearScale; depth 1 at its top gives FarScale. With
        // FarScale 0.8, NearScale 1.2, gamma 2 and depth 0.5: 0.8 + 0.4 × 0.25 = 0.9.
        return Profile.FarScale
            + (Profile.NearScale - Profile.FarScale) * Math.Pow(1 - depth, Profile.ScaleGamma);
    }

    /// <summary>
    /// The direction towards the table's centre, blended towards the curve's
    /// inward normal by <see cref="TableSeatProfile.NormalBias"/>.
    /// </summary>
    private Vector InwardAt(Point point, Vector tangent)
    {
        var normal = new Vector(tangent.Y, -tangent.X);
        var toCenter = Bounds.Center - point;

        // The normal is flipped to face the bounds' centre, so both blended vectors face inward.
        if (Vector.Dot(normal, toCenter) < 0)
        {
            normal = -normal;
        }

        var radial = Normalize(toCenter);
        var blend = Math.Clamp(Profile.NormalBias, 0, 1);
        return Normalize(Lerp(radial, normal, blend));
    }

    private Point PointAtDistance(double distance)
    {
        // Any distance, negative or past the length, wraps onto the loop.
        distance = Wrap(distance, CurveLength);

        int index = FindSampleIndex(distance);
        double start = _distances[index];
        // distances has one more entry than samples, and FindSampleIndex stops one short of its
        // end, so index + 1 is valid here. The last segment closes back to sample 0 through the
        // modulo.
        double span = _distances[index + 1] - start;
        double t = span <= 0 ? 0 : (distance - start) / span;

        var a = _samples[index];
        var b = _samples[(index + 1) % _samples.Length];
        return a + (b - a) * t;
    }

    private Vector TangentAtDistance(double distance)
    {
        // This is a central difference over 1/2000 of the length each way. Wrapping lets it work
        // across the seam at distance 0.
        double delta = CurveLength / 2000.0;
        var forward = PointAtDistance(distance + delta);
        var backward = PointAtDistance(distance - delta);
        return Normalize(forward - backward);
    }

    private int FindSampleIndex(double distance)
    {
        int low = 0;
        int high = _distances.Length - 1;

        while (low < high - 1)
        {
            int mid = (low + high) / 2;
            if (_distances[mid] <= distance)
            {
                low = mid;
            }
            else
            {
                high = mid;
            }
        }

        // Returns the largest index whose distance is at most the one sought, within [0, Length -
        // 2].
        return low;
    }

    private static (Point[] Samples, double[] Distances) SampleCurve(IList<Point> controlPoints)
    {
        int count = controlPoints.Count;
        var samples = new List<Point>(count * SamplesPerSegment);

        for (int i = 0; i < count; i++)
        {
            var p0 = controlPoints[(i - 1 + count) % count];
            var p1 = controlPoints[i];
            var p2 = controlPoints[(i + 1) % count];
            var p3 = controlPoints[(i + 2) % count];

            for (int step = 0; step < SamplesPerSegment; step++)
            {
                // t runs over [0, 1), so each segment's end point is the next one's start and is
                // not sampled twice.
                samples.Add(CatmullRom(p0, p1, p2, p3, step / (double)SamplesPerSegment));
            }
        }

        // The extra entry holds the loop's total length, closing from the last sample back to the
        // first.
        var distances = new double[samples.Count + 1];
        for (int i = 1; i <= samples.Count; i++)
        {
            var a = samples[i - 1];
            var b = samples[i % samples.Count];
            distances[i] = distances[i - 1] + Distance(a, b);
        }

        return (samples.ToArray(), distances);
    }

    private static Point CatmullRom(Point p0, Point p1, Point p2, Point p3, double t)
    {
        // Alpha 0.5 gives centripetal Catmull-Rom. The floor of 1e-6 keeps coincident control
        // points from giving zero-width knot spans.
        double Knot(Point a, Point b) => Math.Max(Math.Pow(Distance(a, b), CatmullRomAlpha), 1e-6);

        var a = 0.0;
        var b = a + Knot(p0, p1);
        var c = b + Knot(p1, p2);
        var d = c + Knot(p2, p3);
        // u maps t onto [b, c], so the segment runs from p1 to p2.
        var u = b + (c - b) * t;

        static Point Blend(Point x, Point y, double tx, double ty, double u)
        {
            var span = ty - tx;
            if (span <= 0)
            {
                return x;
            }

            var f = (u - tx) / span;
            return new Point(x.X + (y.X - x.X) * f, x.Y + (y.Y - x.Y) * f);
        }

        var a1 = Blend(p0, p1, a, b, u);
        var a2 = Blend(p1, p2, b, c, u);
        var a3 = Blend(p2, p3, c, d, u);
        var b1 = Blend(a1, a2, a, c, u);
        var b2 = Blend(a2, a3, b, d, u);
        return Blend(b1, b2, b, c, u);
    }

    private static Rect ComputeBounds(Point[] samples)
    {
        double minX = double.MaxValue, minY = double.MaxValue;
        double maxX = double.MinValue, maxY = double.MinValue;

        foreach (var p in samples)
        {
            minX = Math.Min(minX, p.X);
            minY = Math.Min(minY, p.Y);
            maxX = Math.Max(maxX, p.X);
            maxY = Math.Max(maxY, p.Y);
        }

        // Bounds come from the samples, since the spline can pass outside its control points.
        return new Rect(minX, minY, maxX - minX, maxY - minY);
    }

    private static Rect Centered(Point center, Size size)
    {
        return new Rect(center.X - size.Width / 2, center.Y - size.Height / 2,
            size.Width, size.Height);
    }

    private static double Distance(Point a, Point b)
    {
        double dx = b.X - a.X;
        double dy = b.Y - a.Y;
        return Math.Sqrt(dx * dx + dy * dy);
    }

    private static double Wrap(double value, double period)
    {
        // C#'s % keeps the dividend's sign: -5 % 100 is -5, shifted here to 95.
        double m = value % period;
        return m < 0 ? m + period : m;
    }

    private static Vector Lerp(Vector from, Vector to, double t) =>
        new(from.X + (to.X - from.X) * t, from.Y + (to.Y - from.Y) * t);

    private static Vector Normalize(Vector vector)
    {
        double length = vector.Length;
        // A zero vector yields straight up in screen coordinates, where Y grows downward.
        return length > 0 ? vector / length : new Vector(0, -1);
    }
}
