#if !__ANDROID__
using Belrirel.Ui.Data;
using System.Threading.Tasks;

namespace Belrirel.AvaloniaControls.SoundPlayer
{
    public sealed class NullSoundPlayer : ISoundPlayer
    {
        public Task<ISound?> PlaySound(Sound sound)
        {
            return Task.FromResult<ISound?>(null);
        }
        public Task StopSound(ISound sound)
        {
            return Task.CompletedTask;
        }
        public Task StopAllSounds()
        {
            return Task.CompletedTask;
        }
    }
}
#endif
