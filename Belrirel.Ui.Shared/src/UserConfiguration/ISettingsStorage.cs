/*
 * Loads and saves UserSettings asynchronously. Only saving accepts a cancellation token, and it
 * defaults to none.
 */
using System.Threading;
using System.Threading.Tasks;
using Belrirel.Ui.Shared.Configs;

namespace Belrirel.Ui.Shared.UserConfiguration
{
    public interface ISettingsStorage
    {
        Task<UserSettings> LoadSettings();

        Task SaveSettings(UserSettings settings, CancellationToken cancellationToken = default);
    }
}
