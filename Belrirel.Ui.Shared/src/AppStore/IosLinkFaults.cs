/*
 * Decides whether each App Store link should fail on purpose, either for a set number of links or
 * indefinitely until turned off. Arming is refused whenever the supplied permission check is
 * false, and TryConsume, called per link, also wipes any armed state once permission is gone. One
 * lock guards the count and the indefinite flag.
 */
namespace Belrirel.Ui.Shared.AppStore;

/// <summary>
/// Makes App Store links fail on purpose, for testing, while allowed.
/// </summary>
public sealed class IosLinkFaults
{
    /// <summary>
    /// Evaluated on every call, so permission can change at runtime.
    /// </summary>
    private readonly Func<bool> _isAllowed;
    private int _remaining;
    private bool _untilTurnedOff;
    private readonly Lock _gate = new();

    public IosLinkFaults(Func<bool> isAllowed)
    {
        _isAllowed = isAllowed;
    }

    public static IosLinkFaults ForDeveloperBuilds() =>
        new(() => DeveloperTestTools.IsEnabled);

    public bool IsAllowed => _isAllowed();

    public bool FailNext(int count)
    {
        if (!IsAllowed)
        {
            return false;
        }

        lock (_gate)
        {
            _untilTurnedOff = false;
            // Negative counts clamp to zero, so FailNext(-3) disarms yet still returns true.
            _remaining = Math.Max(count, 0);
        }
        return true;
    }

    public bool FailUntilTurnedOff()
    {
        if (!IsAllowed)
        {
            return false;
        }

        lock (_gate)
        {
            _untilTurnedOff = true;
            _remaining = 0;
        }
        return true;
    }

    public void TurnOff()
    {
        lock (_gate)
        {
            _untilTurnedOff = false;
            _remaining = 0;
        }
    }

    public string Describe()
    {
        lock (_gate)
        {
            if (_untilTurnedOff)
            {
                return "Every App Store link fails until turned off.";
            }

            return _remaining switch
            {
                0 => "App Store links are sent normally.",
                1 => "The next App Store link fails.",
                _ => $"The next {_remaining} App Store links fail.",
            };
        }
    }

    public bool TryConsume()
    {
        // Read before taking the lock, so the predicate never runs inside it.
        var allowed = IsAllowed;
        lock (_gate)
        {
            if (!allowed)
            {
                _untilTurnedOff = false;
                _remaining = 0;
                return false;
            }

            if (_untilTurnedOff)
            {
                return true;
            }

            if (_remaining <= 0)
            {
                return false;
            }

            // After FailNext(2), two calls return true and the third returns false.
            _remaining--;
            return true;
        }
    }
}
