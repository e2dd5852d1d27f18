using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Belrirel.Ui.Features.SimResolver.Services;
using Microsoft.Extensions.Logging;

namespace Belrirel.Ui.Features.SimBrowser.CustomSolves;

/// <summary>
/// Owns the solve list and keeps it in step with the server.
/// </summary>
public sealed partial class CustomSolvesListModel : ObservableObject, IDisposable
{
    private const string LoadFailedMessage = "Your solves didn't load.";

    private static readonly TimeSpan MinDelay = TimeSpan.FromSeconds(1);
    private static readonly TimeSpan MaxDelay = TimeSpan.FromSeconds(30);
    private static readonly TimeSpan FallbackDelay = TimeSpan.FromSeconds(5);

    private readonly IFlopSolveService _service;
    private readonly Func<FlopSolveView, Task> _open;
    private readonly Func<FlopSolveView, Task<bool>> _cancel;
    private readonly Func<Task> _newSolve;
    private readonly Action<FlopSolveView> _renamed;
    private readonly ILogger _logger;
    private readonly TimeProvider _time;
    private readonly Dictionary<Guid, CustomSolveRowModel> _rows = new();

    private CancellationTokenSource? _watch;
    private Guid? _currentSolveId;

    public CustomSolvesListModel(
        IFlopSolveService service,
        Func<FlopSolveView, Task> open,
        Func<FlopSolveView, Task<bool>> cancel,
        Func<Task> newSolve,
        Action<FlopSolveView> renamed,
        ILogger logger,
        TimeProvider? time = null)
    {
        _service = service;
        _open = open;
        _cancel = cancel;
        _newSolve = newSolve;
        _renamed = renamed;
        _logger = logger;
        _time = time ?? TimeProvider.System;

        // Adding or removing rows raises no change for IsEmpty by itself, so it is raised here.
        Rows.CollectionChanged += (_, _) => OnPropertyChanged(nameof(IsEmpty));
    }

    public ObservableCollection<CustomSolveRowModel> Rows { get; } = new();

    [NotifyPropertyChangedFor(nameof(IsEmpty))]
    [ObservableProperty]
    private bool _isLoading;

    [NotifyPropertyChangedFor(nameof(IsEmpty))]
    [NotifyPropertyChangedFor(nameof(HasError))]
    [ObservableProperty]
    private string? _errorMessage;

    [ObservableProperty]
    private bool _canRetry;

    /// <summary>
    /// The server switches the whole feature off with 403, so a plan page is
    /// worth more here than a Retry button that can only fail again.
    /// </summary>
    [NotifyPropertyChangedFor(nameof(CanStartSolve))]
    [ObservableProperty]
    private bool _isForbidden;

    public bool HasError => ErrorMessage is not null;

    /// <summary>
    /// True when the list is neither loading nor failed and holds no rows.
    /// </summary>
    public bool IsEmpty => !IsLoading && !HasError && Rows.Count == 0;

    public bool CanStartSolve => !IsForbidden;

    /// <summary>
    /// Begins watching the list, replacing any run already in progress.
    /// Returning to the Browser tab must not stack a second watcher.
    /// </summary>
    public void Start()
    {
        Stop();

        var watch = new CancellationTokenSource();
        _watch = watch;
        _ = Follow(watch.Token);
    }

    /// <summary>Stops refetching and abandons any rename in progress.</summary>
    public void Stop()
    {
        // The old Follow loop ends at its next await through the cancelled token, which keeps two
        // loops from writing Rows at once.
        _watch?.Cancel();
        _watch?.Dispose();
        _watch = null;

        foreach (var row in Rows)
        {
            row.CancelRename();
        }
    }

    /// <summary>
    /// Flags whichever row is open in the Results tab.
    /// </summary>
    public void SetCurrent(Guid? solveId)
    {
        _currentSolveId = solveId;

        foreach (var row in Rows)
        {
            // A null id clears the flag on every row.
            row.IsCurrent = solveId is { } id && row.SolveId == id;
        }
    }

    public void Dispose() => Stop();

    /// <summary>
    /// Starts the watcher again after a failed load.
    /// </summary>
    [RelayCommand]
    private void Retry() => Start();

    /// <summary>
    /// The same action as the Results tab's New solve button.
    /// </summary>
    [RelayCommand]
    private Task NewSolve() => _newSolve();

    private void OnRenameStarted(CustomSolveRowModel renaming)
    {
        // Only one row edits its label at a time.
        foreach (var row in Rows.Where(row => row != renaming))
        {
            row.CancelRename();
        }
    }

    private async Task<bool> Rename(Guid solveId, string? label)
    {
        var result = await _service.RenameAsync(solveId, label);
        if (result.IsError)
        {
            _logger.LogWarning(
                "Failed to rename flop solve {SolveId}: {Details}",
                solveId,
                result.Error.Details);
            return false;
        }

        // The row may have left the list while the request was out; the rename callback still
        // runs.
        if (_rows.TryGetValue(solveId, out var model))
        {
            model.Update(result.Value, _time.GetUtcNow());
        }

        _renamed(result.Value);
        return true;
    }

    private async Task Follow(CancellationToken token)
    {
        // The spinner shows only on a first load; a restart with rows already present keeps them
        // on screen.
        IsLoading = Rows.Count == 0;

        try
        {
            while (!token.IsCancellationRequested)
            {
                var delay = await Read(token);
                if (delay is null)
                {
                    return;
                }

                // Cancellation during the wait throws, and the catch below turns that into a quiet
                // exit.
                await Task.Delay(delay.Value, token);
            }
        }
        catch (OperationCanceledException)
        {
        }
    }

    /// <summary>
    /// One round trip. Returns how long to wait before the next, or null when
    /// polling should stop for good.
    /// </summary>
    private async Task<TimeSpan?> Read(CancellationToken token)
    {
        var result = await _service.ListAsync(token);
        // A reply that lands after Stop is dropped, so a stopped watcher never changes the list or
        // its flags.
        token.ThrowIfCancellationRequested();

        IsLoading = false;

        if (result.IsError)
        {
            _logger.LogWarning("Failed to list flop solves: {Details}", result.Error.Details);

            // Clearing a list that is still there would be worse than a
            // failed refresh, so keep it up and try again shortly.
            if (Rows.Count > 0)
            {
                return FallbackDelay;
            }

            // Only a 403 means the plan lacks the feature; every other failure offers Retry.
            var forbidden = result.Error.StatusCode is HttpStatusCode code
                && (int)code == 403;

            CanRetry = !forbidden;
            IsForbidden = forbidden;
            ErrorMessage = forbidden
                ? "Your current plan doesn't include custom solves."
                : LoadFailedMessage;
            // Polling ends here and only Start or Retry begins it again.
            return null;
        }

        // A success clears both the error and the forbidden state, so a plan change takes effect
        // on the next successful read.
        ErrorMessage = null;
        IsForbidden = false;

        return Show(result.Value.Items);
    }

    private async Task Cancel(FlopSolveView solve)
    {
        // Back into the watch loop only when the server agreed; the row stays
        // as it is otherwise and the next poll settles things.
        if (await _cancel(solve))
        {
            // Restarting refetches at once instead of waiting out the current delay, and it also
            // abandons any rename in progress.
            Start();
        }
    }
}
