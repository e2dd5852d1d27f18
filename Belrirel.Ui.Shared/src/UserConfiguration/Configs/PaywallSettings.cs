/*
 * Records whether each user has completed the switch for each promotion, in an observable
 * dictionary keyed by user id plus promotion id. Both reading and marking ignore blank user ids.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Belrirel.Ui.Shared.UserConfiguration.Configs;

public partial class PaywallSettings : ObservableObject
{
    [ObservableProperty] public partial Dictionary<string, bool> SwitchCompletedByUserAndPromotion { get; set; } = new();

    public bool HasCompletedSwitch(string userId, Guid promotionId)
    {
        return !string.IsNullOrWhiteSpace(userId)
               && SwitchCompletedByUserAndPromotion.GetValueOrDefault(Key(userId, promotionId));
    }

    public void MarkSwitchCompleted(string userId, Guid promotionId)
    {
        if (string.IsNullOrWhiteSpace(userId))
        {
            return;
        }

        var key = Key(userId, promotionId);
        // An entry that is already true returns early, so repeat calls raise no extra change
        // notification.
        if (SwitchCompletedByUserAndPromotion.GetValueOrDefault(key))
        {
            return;
        }

        SwitchCompletedByUserAndPromotion[key] = true;
        // Setting an entry changes the dictionary in place and bypasses the generated setter, so
        // the change is announced here by hand.
        OnPropertyChanged(nameof(SwitchCompletedByUserAndPromotion));
    }

    /// <summary>
    /// The "D" format writes the Guid as 32 hex digits with hyphens, so a key reads like "u1|"
    /// followed by that text.
    /// </summary>
    private static string Key(string userId, Guid promotionId)
        => $"{userId}|{promotionId:D}";
}
