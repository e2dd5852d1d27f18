/*
 * Lists the libraries whose storage location is local and lets the user create, edit or delete
 * them. Each operation opens its own short-lived database context from the factory. After a
 * change, LoadLibraries refills the list and broadcasts LibraryUpdatedMessage. Create and edit
 * pass an EditLibraryViewModel to the main view through a MainViewRequest message and reload when
 * that view model raises OnSaved.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Collections;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Core.Data;
using Belrirel.Core.Models;
using Belrirel.Ui.Desktop.Messages;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using MsBox.Avalonia;
using MsBox.Avalonia.Enums;

namespace Belrirel.Ui.Desktop.ViewModels;

public partial class LocalSimsLibraryViewModel : ViewModelBase
{
    private readonly IDbContextFactory<BelrirelDbContext> _dbFactory;

    /// <summary>
    /// Changing the selection re-evaluates CanEditLibrary, so the edit and delete commands are
    /// enabled only while a library is selected.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(EditLibraryCommand), nameof(DeleteLibraryCommand))]
    private SimPackLibrary _selectedLibrary;

    [ObservableProperty]
    private AvaloniaList<SimPackLibrary> _localLibraries = new AvaloniaList<SimPackLibrary>();

    public LocalSimsLibraryViewModel()
    {
        _dbFactory = Ioc.Default.GetRequiredService<IDbContextFactory<BelrirelDbContext>>();
        // The load is started but not awaited, so the list fills in after construction; the
        // constructor that takes a factory does not load at all.
        LoadLibraries();
    }

    public LocalSimsLibraryViewModel(IDbContextFactory<BelrirelDbContext> dbFactory)
    {
        _dbFactory = dbFactory;
    }

    public async Task LoadLibraries()
    {
        using var context = _dbFactory.CreateDbContext();

        // SimPacks are included so each library arrives with its packs already attached.
        var libraries = await context.SimPackLibraries
            .Include(l => l.SimPacks)
            .Where(l => l.StorageLocation == StorageLocation.Local)
            .ToListAsync();

        // Clearing and refilling keeps the same collection instance, so views bound to
        // LocalLibraries stay attached.
        LocalLibraries.Clear();
        LocalLibraries.AddRange(libraries);

        WeakReferenceMessenger.Default.Send(new LibraryUpdatedMessage());
    }

    [RelayCommand]
    public void CreateLibrary()
    {
        var vm = Ioc.Default.GetRequiredService<EditLibraryViewModel>();
        vm.OnSaved += async (s, e) => await LoadLibraries();

        WeakReferenceMessenger.Default.Send(new MainViewRequest(vm, ViewModelRequestType.Open, null));
    }

    public bool CanEditLibrary => SelectedLibrary != null;

    [RelayCommand(CanExecute = nameof(CanEditLibrary))]
    public async Task EditLibrary()
    {
        if (SelectedLibrary == null)
            return;

        var vm = Ioc.Default.GetRequiredService<EditLibraryViewModel>();
        // The editor is filled with the selected library's data before it is opened.
        await vm.SetLibraryToEdit(SelectedLibrary.Id);
        vm.OnSaved += async (s, e) => await LoadLibraries();

        WeakReferenceMessenger.Default.Send(new MainViewRequest(vm, ViewModelRequestType.Open, null));
    }

    [RelayCommand(CanExecute = nameof(CanEditLibrary))]
    public async Task DeleteLibrary()
    {
        if (SelectedLibrary == null)
            return;

        var result = await MessageBoxManager.GetMessageBoxStandard(
            "Confirm delete library",
            "Are you sure you want to delete this library?\nThis will also delete any associated packs and drill history.",
            ButtonEnum.YesNo,
            Icon.None,
            WindowStartupLocation.CenterScreen).ShowAsync();

        if (result != ButtonResult.Yes)
            return;

        using var db = await _dbFactory.CreateDbContextAsync();

        var library = await db.SimPackLibraries
            .Include(l => l.SimPacks)
            .ThenInclude(p => p.PreflopSimInfo)
            .FirstAsync(l => l.Id == SelectedLibrary.Id);

        // Each pack's PreflopSimInfo is marked for removal explicitly, so it is deleted in the
        // same SaveChangesAsync call as the library.
        foreach (var pack in library.SimPacks)
        {
            if (pack.PreflopSimInfo != null)
                db.PreflopSimInfos.Remove(pack.PreflopSimInfo);
        }

        db.SimPackLibraries.Remove(library);
        await db.SaveChangesAsync();

        // Reloading refreshes the list and notifies other views through the update message.
        await LoadLibraries();
    }
}
