/*
 * Manages the bet-size slot lists kept for each position, street and size category: enabling slots
 * up to a cap, opening and closing an edit view over one list, repairing and sorting values when
 * editing ends, copying sizes between positions, and turning enabled slots into a string. Only one
 * list is edited at a time; _editingCardId and _editingCategory record which one, and
 * _editSnapshot holds that list's values from when editing began so bad entries can be restored.
 * Switching lists, dismissing and saving each run ValidateAndSortEditingSlots before clearing the
 * editing flags.
 */
using Avalonia.Controls;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Belrirel.Ui.Shared.Dialogs;
using Belrirel.Api.Contracts.Notifications.Models;

namespace Belrirel.AvaloniaControls
{
    public partial class BetSizingWizard : UserControl
    {
        /// <summary>
        /// Joins the enabled slots with commas, in collection order, each formatted from its suffix
        /// and value; disabled slots are skipped, so a list with none enabled gives an empty
        /// string.
        /// </summary>
        private static string SaveActive(ObservableCollection<BetSizingSlotModel> collection) =>
            string.Join(
                ",",
                collection
                    .Where(s => s.IsEnabled)
                    .Select(s =>
                        Belrirel.Ui.Shared.UserConfiguration.Options.SizeSuffixExtensions.FormatForSolver(s.Suffix, s.Value)));

        /// <summary>
        /// Disabling always succeeds, but enabling is refused with a warning once the list already
        /// holds MaxEnabledSlotsPerCollection enabled slots; an out-of-range index does nothing.
        /// </summary>
        private void ToggleSlot(CardId cardId, SizeCategory category, int slotIndex)
        {
            var collection = GetCollection(cardId, category);
            if (slotIndex < 0 || slotIndex >= collection.Count) return;

            var slot = collection[slotIndex];

            if (slot.IsEnabled)
            {
                slot.IsEnabled = false;
                return;
            }

            // Check limit before enabling
            var enabledCount = collection.Count(s => s.IsEnabled);
            if (enabledCount >= MaxEnabledSlotsPerCollection)
            {
                ShowSelectionLimitWarning();
                return;
            }

            slot.IsEnabled = true;
        }

        private void ShowSelectionLimitWarning()
        {
            // If there is no presentation scope or no interaction service, the warning is dropped
            // without error.
            var interactions = PresentationScope.GetScope(this)?.GetOptionalService<IInteractionService>();
            if (interactions is null) return;

            var notification = new Notification
            {
                Title = "Maximum 3 sizes per action",
                Message = "Remove a size before adding another.",
                Level = NotificationLevel.Warning,
                Scope = NotificationScope.Global,
                Tag = NotificationTag.SimBrowser,
                ExpiresAtUtc = DateTimeOffset.UtcNow.AddSeconds(6),
            };
            interactions.PushNotification(notification, default(NotificationTarget));
        }

        private void OnEditClicked(CardId cardId, SizeCategory category)
        {
            // Dismiss existing edit
            ValidateAndSortEditingSlots();
            // The open edit is validated against its own snapshot before the snapshot is
            // overwritten below; otherwise the old list's values would be checked against the new
            // list's snapshot.
            if (_editingCardId != CardId.None) SetEditingFlag(_editingCardId, false);

            _editingCardId = cardId;
            _editingCategory = category;

            // Only the two IP ids give the IP name; every other id uses the OOP name.
            string actorName = cardId is CardId.IpTurn or CardId.IpRiver ? IpName : OopName;
            string streetName = cardId switch
            {
                CardId.IpTurn or CardId.OopTurn => "Turn",
                _ => "River",
            };
            string sizeName = category switch
            {
                SizeCategory.Bet => "Bets",
                SizeCategory.Raise => "Raises",
                SizeCategory.Donk => "Donks",
                _ => "Bets",
            };

            EditViewTitle = $"{actorName} {streetName} {sizeName}";
            // The view gets the stored collection itself, so edits made in the view change the
            // saved slots directly.
            EditViewSlots = GetCollection(cardId, category);
            EditViewIsMultiplierVisible = category == SizeCategory.Raise;
            EditViewIsGeoVisible = true;

            // The snapshot is index-aligned with the collection, which lets validation restore
            // each slot by position.
            _editSnapshot = EditViewSlots.Select(s => s.Value).ToArray();

            SetEditingFlag(cardId, true);
        }

        private void OnDismissEditView()
        {
            if (_editingCardId == CardId.None) return;

            ValidateAndSortEditingSlots();

            SetEditingFlag(_editingCardId, false);
            _editingCardId = CardId.None;
        }

        private void ValidateAndSortEditingSlots()
        {
            if (_editingCardId == CardId.None) return;

            var collection = GetCollection(_editingCardId, _editingCategory);

            if (_editSnapshot is not null)
            {
                // Each entry that is not a number, or is zero or negative, goes back to its value
                // at edit start. For example, snapshot ["33","75"] with edits ["abc","80"] becomes
                // ["33","80"].
                for (int i = 0; i < collection.Count && i < _editSnapshot.Length; i++)
                {
                    if (!double.TryParse(collection[i].Value, out double parsed)
                        || parsed <= 0)
                    {
                        collection[i].Value = _editSnapshot[i];
                    }
                }

                // Clearing the snapshot means any later call only sorts.
                _editSnapshot = null;
            }

            SortSlotsByValue(collection);
        }

        private static void SortSlotsByValue(ObservableCollection<BetSizingSlotModel> collection)
        {
            // Values are sorted in ascending numeric order, and unparseable ones go last through
            // double.MaxValue. The tuples are copied out first so that writing back into the slots
            // does not disturb the data being read. For example, "75","33","x" become
            // "33","75","x". The slot objects keep their places and only their contents move.
            var sorted = collection
                .Select(s => (s.Value, s.Suffix, s.IsEnabled))
                .OrderBy(x => double.TryParse(x.Value, out double d) ? d : double.MaxValue)
                .ToList();

            for (int i = 0; i < collection.Count; i++)
            {
                collection[i].Value = sorted[i].Value;
                collection[i].Suffix = sorted[i].Suffix;
                collection[i].IsEnabled = sorted[i].IsEnabled;
            }
        }

        private void OnSaveSizes()
        {
            // Any open edit is closed first so the saved configuration holds repaired, sorted
            // values; SaveToConfig runs before SaveCommand.
            if (_editingCardId != CardId.None)
            {
                ValidateAndSortEditingSlots();
                SetEditingFlag(_editingCardId, false);
                _editingCardId = CardId.None;
            }

            SaveToConfig();

            SaveCommand?.Execute(null);
        }

        private void OnCopyIpToOop()
        {
            // Only bet and raise lists are copied, because donk lists exist only for OOP and are
            // left as they are.
            CopyAndSort(_ipTurnBets, _oopTurnBets);
            CopyAndSort(_ipTurnRaises, _oopTurnRaises);
            CopyAndSort(_ipRiverBets, _oopRiverBets);
            CopyAndSort(_ipRiverRaises, _oopRiverRaises);
            OopTurnAllIn = IpTurnAllIn;
            OopRiverAllIn = IpRiverAllIn;
        }

        private void OnCopyOopToIp()
        {
            CopyAndSort(_oopTurnBets, _ipTurnBets);
            CopyAndSort(_oopTurnRaises, _ipTurnRaises);
            CopyAndSort(_oopRiverBets, _ipRiverBets);
            CopyAndSort(_oopRiverRaises, _ipRiverRaises);
            IpTurnAllIn = OopTurnAllIn;
            IpRiverAllIn = OopRiverAllIn;
        }

        private static void CopyAndSort(ObservableCollection<BetSizingSlotModel> source, ObservableCollection<BetSizingSlotModel> target)
        {
            CopySlots(source, target);
            SortSlotsByValue(target);
        }

        private static void CopySlots(ObservableCollection<BetSizingSlotModel> source, ObservableCollection<BetSizingSlotModel> target)
        {
            // Copies by index up to the shorter list; extra target slots keep their contents.
            for (int i = 0; i < Math.Min(source.Count, target.Count); i++)
            {
                target[i].Value = source[i].Value;
                target[i].Suffix = source[i].Suffix;
                target[i].IsEnabled = source[i].IsEnabled;
            }
        }

        private ObservableCollection<BetSizingSlotModel> GetCollection(
            CardId cardId, SizeCategory category)
        {
            // Only these ten pairs are valid; CardId.None, or a donk category for an IP id,
            // throws.
            return (cardId, category) switch
            {
                (CardId.IpTurn,  SizeCategory.Bet)   => _ipTurnBets,
                (CardId.IpTurn,  SizeCategory.Raise) => _ipTurnRaises,
                (CardId.IpRiver, SizeCategory.Bet)   => _ipRiverBets,
                (CardId.IpRiver, SizeCategory.Raise) => _ipRiverRaises,
                (CardId.OopTurn, SizeCategory.Bet)   => _oopTurnBets,
                (CardId.OopTurn, SizeCategory.Raise) => _oopTurnRaises,
                (CardId.OopTurn, SizeCategory.Donk)  => _oopTurnDonks,
                (CardId.OopRiver,SizeCategory.Bet)   => _oopRiverBets,
                (CardId.OopRiver,SizeCategory.Raise) => _oopRiverRaises,
                (CardId.OopRiver,SizeCategory.Donk)  => _oopRiverDonks,
                _ => throw new ArgumentOutOfRangeException(nameof(cardId), $"Unexpected ({cardId}, {category})"),
            };
        }

        private void SetEditingFlag(CardId cardId, bool value)
        {
            // All four flags are set on each call, so at most one is true, and passing false
            // clears all of them whatever cardId is.
            IsEditingIpTurn  = cardId == CardId.IpTurn  && value;
            IsEditingIpRiver = cardId == CardId.IpRiver && value;
            IsEditingOopTurn = cardId == CardId.OopTurn && value;
            IsEditingOopRiver= cardId == CardId.OopRiver&& value;
        }
    }
}
