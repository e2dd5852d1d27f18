/*
 * Supplies a home view model filled with fixed sample quiz content instead of loaded data. It
 * resolves every base-class dependency from the default service locator, builds one sample quiz,
 * starts loading that quiz's image in the background and shows the quiz at once.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Ui.Features.Teltetec;

public class DesignTeltetecHomeViewModel : TeltetecHomeViewModel
{
    /// <summary>
    /// Ioc.Default must be configured before this constructor runs, because GetRequiredService
    /// throws when a service is not registered.
    /// </summary>
    public DesignTeltetecHomeViewModel() :
        base(
            Ioc.Default.GetRequiredService<Belrirel.Ui.Features.Main.UserBannerViewModel>(),
            Ioc.Default.GetRequiredService<Belrirel.Ui.Features.Teltetec.Services.TeltetecManager>(),
            Ioc.Default.GetRequiredService<Belrirel.Ui.Utilities.ImageLoader>(),
            Ioc.Default.GetRequiredService<Belrirel.Ui.Utilities.UserSessions.UserSessionManager>(),
            WeakReferenceMessenger.Default,
            Ioc.Default.GetRequiredService<Belrirel.Ui.Shared.Dialogs.IInteractionService>(),
            Ioc.Default.GetRequiredService<Shared.Services.IClipboardService>(),
            Ioc.Default.GetRequiredService<Belrirel.Ui.Utilities.PaywallService>(),
            Ioc.Default.GetRequiredService<Microsoft.Extensions.Logging.ILogger<TeltetecHomeViewModel>>())
    {
        var teltetecVm = new TeltetecQuizViewModel()
        {
            AuthorName = "Alex Rivers",
            AuthorPitch = "5-time WSOP bracelet winner",
            Title = "In Position Indecision",
            PublishDate = new DateOnly(2025, 1, 20),
            ImageUrl = "https://images.example/images/quiz-001.png",
            Intro =
"""
Today's drill focuses on a common scenario that separates winning players from break-even ones: playing in position against a tight regular. You're on the button with a tricky hand, facing action from a player whose tendencies you've noted over hundreds of hands.

Let's see if you can navigate this spot like a pro. Remember, in position play is where the biggest edges in poker are found – but only if you know how to leverage it.
"""
        };

        var imageloader = Ioc.Default.GetRequiredService<Belrirel.Ui.Utilities.ImageLoader>();
        // The task is not awaited, so the constructor returns before the image arrives, and any
        // failure inside the task is not observed here.
        _ = Task.Run(async () =>
        {
            var imageStream = await imageloader.LoadImageStream(teltetecVm.ImageUrl, CancellationToken.None);
            // A null stream leaves AuthorImage unset.
            if (imageStream is not null)
            {
                teltetecVm.AuthorImage = new Avalonia.Media.Imaging.Bitmap(imageStream);
            }
        });

        // This is set immediately, so the quiz appears without its image until the load completes.
        CurrentTeltetec = teltetecVm;
    }
}
