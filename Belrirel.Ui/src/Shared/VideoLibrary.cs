/*
 * Holds fixed tutorial video links for desktop and mobile.
 */
namespace Belrirel.Ui.Features.Shared;

public static class VideoLibrary
{
    public static string TutorialDesktop => "https://youtu.be/gOuqwHSe0mo?si=bfdTL0LHbeuZCqYt";
    public static string TutorialMobile => "https://youtu.be/oCV--4An5F8?si=Esl5RBnpx1XUrBfE";
}
