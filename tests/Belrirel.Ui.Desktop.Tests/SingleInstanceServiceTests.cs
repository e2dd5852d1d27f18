using Belrirel.Ui.Desktop.Services;

namespace Belrirel.Ui.Desktop.Tests;

public class SingleInstanceServiceTests
{
    [Fact]
    public void SecondInstanceIsRefusedTheLockAndItsSignalWakesTheFirst()
    {
        using var first = new SingleInstanceService();
        using var activated = new ManualResetEventSlim();
        Assert.True(first.TryAcquireLock());
        first.StartListening(activated.Set);

        using var second = new SingleInstanceService();
        // The first instance holds the lock, so the second is refused and can only signal.
        Assert.False(second.TryAcquireLock());
        second.SignalExistingInstance();

        // The signal arrives asynchronously, so the wait allows up to five seconds.
        Assert.True(activated.Wait(TimeSpan.FromSeconds(5)));
    }
}
