using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Ui.Features.SimResolver.Services;

namespace Belrirel.Ui.Features.SimBrowser.CustomSolves;

/// <summary>One solve in the list: its text, its open and cancel actions, and its label editor.</summary>
public sealed partial class CustomSolveRowModel : ObservableObject
{
    private const string RenameFailedMessage = "Couldn't rename this solve.";

    private readonly Func<FlopSolveView, Task> _open;
    private readonly Func<FlopSolveView, Task> _cancel;
    private readonly Func<Guid, string?, Task<bool>> _rename;
    private readonly Action<CustomSolveRowModel> _renameStarted;

    public CustomSolveRowModel(
        FlopSolveView view,
        DateTimeOffset now,
        Func<FlopSolveView, Task> open,
        Func<FlopSolveView, Task> cancel,
        Func<Guid, string?, Task<bool>> rename,
        Action<CustomSolveRowModel> renameStarted)
    {
        _open = open;
        _cancel = cancel;
        _rename = rename;
        _renameStarted = renameStarted;
        _view = view;
        Update(view, now);
    }

    public Guid SolveId => View.Id;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(BoardCards), nameof(DisplayName), nameof(SpotLabel), nameof(StatusText), nameof(HasStatus), nameof(CanCancel))]
    private FlopSolveView _view;

    [ObservableProperty]
    private string _summary = "";

    /// <summary>The day line above the first row of each day; null on the others.</summary>
    [ObservableProperty]
    private string? _sectionHeader;

    [ObservableProperty]
    private bool _isCurrent;

    [ObservableProperty]
    private bool _isEditing;

    [ObservableProperty]
    private bool _isSavingName;

    [ObservableProperty]
    private string? _editName;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasRenameError))]
    private string? _renameError;

    public IReadOnlyList<string> BoardCards => View.Board;

    public string DisplayName => CustomSolveText.Name(View);

    public string SpotLabel => CustomSolveText.Spot(View);

    public string? StatusText => CustomSolveText.Status(View);

    public bool HasStatus => StatusText is not null;

    public bool CanCancel => View.Status is FlopSolveStatuses.Queued or FlopSolveStatuses.Running;

    public bool HasRenameError => RenameError is not null;

    public string RenameToolTip => "Rename";

    /// <summary>Takes the server's latest view of the solve.</summary>
    public void Update(FlopSolveView view, DateTimeOffset now)
    {
        View = view;
        Summary = CustomSolveText.Details(view, now);
    }

    [RelayCommand]
    public void CancelRename()
    {
        IsEditing = false;
        RenameError = null;
    }

    [RelayCommand]
    private Task Open() => _open(View);

    [RelayCommand]
    private Task Cancel() => _cancel(View);

    [RelayCommand]
    private void StartRename()
    {
        _renameStarted(this);
        EditName = View.Label;
        RenameError = null;
        IsEditing = true;
    }

    [RelayCommand]
    private async Task SaveName()
    {
        IsSavingName = true;
        try
        {
            if (await _rename(SolveId, CustomSolveText.NormalizeLabel(EditName)))
                CancelRename();
            else
                RenameError = RenameFailedMessage;
        }
        finally
        {
            IsSavingName = false;
        }
    }
}

public sealed partial class CustomSolvesListModel
{
    /// <summary>
    /// Puts the server's list on screen, newest first, each day headed by its day line. Returns the wait before
    /// the next read: the server's hint while a solve is queued or running, clamped, and the longest wait otherwise.
    /// </summary>
    private TimeSpan? Show(IReadOnlyList<FlopSolveView> items)
    {
        var now = _time.GetUtcNow();
        var ordered = items.OrderByDescending(item => item.CreatedAt).ToList();

        foreach (var gone in _rows.Keys.Except(ordered.Select(item => item.Id)).ToList())
        {
            Rows.Remove(_rows[gone]);
            _rows.Remove(gone);
        }

        string? day = null;
        for (var index = 0; index < ordered.Count; index++)
        {
            var item = ordered[index];
            if (_rows.TryGetValue(item.Id, out var row))
            {
                row.Update(item, now);
            }
            else
            {
                row = new CustomSolveRowModel(item, now, _open, Cancel, Rename, OnRenameStarted);
                _rows[item.Id] = row;
            }

            var rowDay = CustomSolveText.Day(item.CreatedAt, now);
            row.SectionHeader = rowDay == day ? null : rowDay;
            day = rowDay;

            var at = Rows.IndexOf(row);
            if (at < 0)
                Rows.Insert(index, row);
            else if (at != index)
                Rows.Move(at, index);
        }

        SetCurrent(_currentSolveId);

        var active = ordered.Where(item => item.Status is FlopSolveStatuses.Queued or FlopSolveStatuses.Running).ToList();
        if (active.Count == 0)
            return MaxDelay;

        var hint = active.Min(item => item.PollAfterMs);
        var delay = hint is { } ms ? TimeSpan.FromMilliseconds(ms) : FallbackDelay;
        return delay < MinDelay ? MinDelay : delay > MaxDelay ? MaxDelay : delay;
    }
}
