/*
 * Keeps an ordered list of view models whose last entry is the active one. Activating an item
 * moves it to the end and subscribes to its close request once. Closing pops the last entry or the
 * requesting item, unsubscribes it, and makes the new last entry active.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;


namespace Belrirel.Ui.Desktop.ViewModels
{
    public partial class ConductorOneActive : ViewModelBase
    {
        [ObservableProperty]
        private ObservableCollection<ViewModelBase> _viewModels = [];
        [ObservableProperty]
        private ViewModelBase _activeItem;
        [ObservableProperty]
        private bool _isBaseView;

        public ConductorOneActive()
        {
            ViewModels.CollectionChanged += (s, e) =>
            {
                IsBaseView = ViewModels.Count < 2;
            };
        }

        public void ActivateItem(ViewModelBase item)
        {
            if (item == null || item == ActiveItem) return;
            if (!ViewModels.Contains(item))
            {
                item.CloseRequested += ViewModel_RequestClose;
            }
            // Remove then Add moves an open item to the end; for a new item Remove does nothing,
            // so each item appears only once.
            ViewModels.Remove(item);
            ViewModels.Add(item);
            ActiveItem = item;
        }

        public void CloseAllButFirst()
        {
            var holdItem = ViewModels.FirstOrDefault();
            foreach (var item in ViewModels)
            {
                item.CloseRequested -= ViewModel_RequestClose;
            }
            ViewModels.Clear();
            // Reset first so ActivateItem doesn't return early when the kept item was already
            // active, which would leave the list empty.
            ActiveItem = null;
            if (holdItem != null)
                ActivateItem(holdItem);
        }

        public void CloseLast()
        {
            // With zero or one item nothing changes, so the first entry is never popped here.
            if (ViewModels.Count <= 1) return;

            var last = ViewModels.Last();
            ViewModels.Remove(last);
            last.CloseRequested -= ViewModel_RequestClose;

            ActiveItem = ViewModels.LastOrDefault();
        }

        public virtual void ViewModel_RequestClose(object sender, EventArgs e)
        {
            var item = sender as ViewModelBase;
            if (item == null) return;
            ViewModels.Remove(item);
            item.CloseRequested -= ViewModel_RequestClose;
            ActiveItem = ViewModels.LastOrDefault();
        }
    }
}
