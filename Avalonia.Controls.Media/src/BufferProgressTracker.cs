/*
 * Holds back buffering progress so that short buffering phases show nothing. Report stores every
 * value, and a 50 ms timer starts forwarding only once half a second has passed since construction
 * and the latest value is below 100. At that point it replays the stored backlog, and later
 * reports pass straight through. Complete stops the timer and then either runs the follow-up
 * action at once (under half a second) or reports 100 and runs it one second later. One lock
 * guards all of this state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

internal class BufferProgressTracker : IDisposable
{
    private readonly Timer _animation;
    private Timer _aniamtionClear;
    private readonly DateTime _startTime;
    private bool isClear;

    private readonly List<double> _transValues = [];
    private readonly object _locker = new();
    private readonly Action<double> _onProgressChanged;
    private readonly Action _runAfetr;

    public BufferProgressTracker(Action<double> onProgressChanged, Action runAfetr)
    {
        _onProgressChanged = onProgressChanged;
        _runAfetr = runAfetr;
        _startTime = DateTime.UtcNow;

        _animation = new Timer((_) =>
        {
            lock (_locker)
            {
                // LastOrDefault gives 0 on an empty list, so an empty backlog does not block the
                // switch; a last value of 100 or more suppresses output for good.
                if (isClear || _transValues.LastOrDefault() >= 100)
                    return;

                var mTimeSpan = DateTime.UtcNow - _startTime;
                if (mTimeSpan.TotalSeconds < 0.5)
                    return;

                // The flag is set before the replay, so a later Report forwards directly and
                // nothing is replayed twice.
                isClear = true;
                foreach (var indexItem in _transValues)
                {
                    _onProgressChanged(indexItem);
                }
            }
        }, null, 50, 50);
    }

    public void Report(double currentValue)
    {
        lock (_locker)
        {
            _transValues.Add(currentValue);

            if (isClear)
                _onProgressChanged(currentValue);
        }
    }

    public void Complete()
    {
        lock (_locker)
        {
            var mTimeSpan = DateTime.UtcNow - _startTime;
            _animation.Dispose();
            if (mTimeSpan.TotalSeconds < 0.5)
            {
                _runAfetr();
                return;
            }

            _onProgressChanged(100);
            // A due time of 1000 and a period of -1 make this a one-shot timer, which disposes
            // itself inside its own callback.
            _aniamtionClear = new Timer((_) =>
            {
                _runAfetr();
                _aniamtionClear?.Dispose();
            }, null, 1000, -1);
        }
    }

    public void Dispose()
    {
        _animation.Dispose();
        _aniamtionClear?.Dispose();
    }
}
