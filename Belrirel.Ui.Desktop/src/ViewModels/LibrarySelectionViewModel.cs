/*
 * Shows the FTP-stored sim pack libraries in two sorted lists, favorites and the rest, each entry
 * paired with a thumbnail. LoadData reads the libraries, decodes their images and hands the result
 * to UpdateLibraries, which splits them against the FavoriteSims table. FavoriteClick toggles a
 * library's favorite row in the database and moves the entry between the two collections. Clicking
 * a library records its id and raises LibraryClicked. A LibraryUpdatedMessage triggers a full
 * reload.
 */
using System.Collections.ObjectModel;
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Belrirel.Core.Data;
using Belrirel.Core.Models;
using Belrirel.Ui.Core.Utilities;
using Belrirel.Ui.Desktop.Messages;
using Microsoft.EntityFrameworkCore;

namespace Belrirel.Ui.Desktop.ViewModels;

public partial class LibrarySelectionViewModel : ViewModelBase, IRecipient<LibraryUpdatedMessage>
{
    /// <summary>
    /// Each method creates its own short-lived context from this factory and disposes it before
    /// returning.
    /// </summary>
    private readonly IDbContextFactory<BelrirelDbContext> _dbFactory;
    private readonly ImageLoader _imageLoader;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasNoLibraries))]
    private ObservableCollection<LibraryWithImage> _favoriteLibraries = new();

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasNoLibraries))]
    private ObservableCollection<LibraryWithImage> _libraries = new();

    [ObservableProperty] private Guid? _selectedSimPackLibraryId;

    /// <summary>
    /// Change notification for this comes from NotifyPropertyChangedFor, which fires when either
    /// collection property is reassigned.
    /// </summary>
    public bool HasNoLibraries => FavoriteLibraries.Count == 0 && Libraries.Count == 0;
    /// <summary>
    /// Holds every loaded library with its bitmap; LoadData clears and rebuilds it.
    /// </summary>
    private readonly List<LibraryWithImage> _allLibs = new();

    public LibrarySelectionViewModel(IDbContextFactory<BelrirelDbContext> dbFactory, ImageLoader imageLoader)
    {
        _dbFactory = dbFactory;
        _imageLoader = imageLoader;
    }

    /// <summary>
    /// Resolves dependencies from Ioc.Default, so the container must be configured before this
    /// constructor runs, or GetRequiredService throws.
    /// </summary>
    public LibrarySelectionViewModel()
    {
        _dbFactory = Ioc.Default.GetRequiredService<IDbContextFactory<BelrirelDbContext>>();
        _imageLoader = Ioc.Default.GetRequiredService<ImageLoader>();
    }

    public async Task LoadData()
    {
        _allLibs.Clear();
        await using var db = await _dbFactory.CreateDbContextAsync();
        var libs = new List<SimPackLibrary>();
        // Only libraries whose storage location is Ftp are listed.
        libs.AddRange(await db.SimPackLibraries.Where(l => l.StorageLocation == StorageLocation.Ftp).ToListAsync());
        foreach (var lib in libs)
        {
            var imageStream = await _imageLoader.LoadImage(lib.ImgUrl);
            Bitmap? i = null;
            // A null stream leaves the bitmap null, and the library is still listed without an
            // image.
            if (imageStream != null)
            {
                // Decoding runs on the thread pool; DecodeToHeight scales to 100 pixels high and
                // keeps the aspect ratio.
                i = await
                    Task.Run(() =>
                        Bitmap.DecodeToHeight(imageStream, 100,
                            BitmapInterpolationMode.HighQuality));
            }
            
            _allLibs.Add(new LibraryWithImage(lib,
                i));
        }

        await UpdateLibraries(_allLibs);
    }


    /// <summary>
    /// A favorite row whose library is not in the list is skipped. Both lists sort by TableSize
    /// ascending, then newest CreatedOn first: sizes 3, 1, 1 give the two size-1 libraries first,
    /// newer before older.
    /// </summary>
    private async Task UpdateLibraries(IList<LibraryWithImage> libraries)
    {
        await using var db = await _dbFactory.CreateDbContextAsync();

        var favs = await db.FavoriteSims.ToListAsync();


        var favoriteLibraries = new List<LibraryWithImage>();
        foreach (var favorite in favs)
        {
            var lib = libraries.FirstOrDefault(l => l.Library.Id == favorite.SimPackLibraryId);
            if (lib != null)
            {
                favoriteLibraries.Add(lib);
            }
        }

        favoriteLibraries = favoriteLibraries
            .OrderBy(l => l.Library.TableSize)
            .ThenByDescending(l => l.Library.CreatedOn)
            .ToList();
        // Cleared and refilled in place, so bound views keep the same collection instance.
        FavoriteLibraries.Clear();
        foreach (var lib in favoriteLibraries)
        {
            FavoriteLibraries.Add(lib);
        }

        var otherLibraries = new List<LibraryWithImage>();

        foreach (var lib in libraries)
        {
            // With no favorite rows, All returns true and every library lands here.
            if (favs.All(f => f.SimPackLibraryId != lib.Library.Id))
            {
                otherLibraries.Add(lib);
            }
        }

        otherLibraries = otherLibraries
            .OrderBy(l => l.Library.TableSize)
            .ThenByDescending(l => l.Library.CreatedOn)
            .ToList();
        Libraries.Clear();
        foreach (var lib in otherLibraries)
        {
            Libraries.Add(lib);
        }
    }

    public event EventHandler<Guid>? LibraryClicked;

    [RelayCommand]
    private void LibraryClick(LibraryWithImage lib)
    {
        SelectedSimPackLibraryId = lib.Library.Id;
        LibraryClicked?.Invoke(this, lib.Library.Id);
    }

    [RelayCommand]
    private async Task FavoriteClick(LibraryWithImage e)
    {
        await using var db = await _dbFactory.CreateDbContextAsync();
        var fav = await db.FavoriteSims.FirstOrDefaultAsync(f => f.SimPackLibraryId == e.Library.Id);

        // An existing row means the library is already a favorite, so the click removes it;
        // otherwise a row is added.
        if (fav is not null)
        {
            db.FavoriteSims.Remove(fav);
            await db.SaveChangesAsync();
            FavoriteLibraries.Remove(e);
            var libs = Libraries.ToList();
            libs.Add(e);
            libs = libs.OrderBy(l => l.Library.TableSize)
                .ThenByDescending(l => l.Library.CreatedOn)
                .ToList();
            // Assigning a new collection raises PropertyChanged for Libraries and HasNoLibraries.
            Libraries = new ObservableCollection<LibraryWithImage>(libs);
        }
        else
        {
            var fsl = new FavoriteSimPackLibrary
            {
                SimPackLibraryId = e.Library.Id,
                StorageLocation = e.Library.StorageLocation
            };
            db.FavoriteSims.Add(fsl);
            await db.SaveChangesAsync();
            // Appended at the end without re-sorting; the sorted order returns on the next
            // LoadData.
            FavoriteLibraries.Add(e);
            Libraries.Remove(e);
        }
    }

    public async void Receive(LibraryUpdatedMessage message)
    {
        await LoadData();
    }

    [RelayCommand]
    private async Task GoToLocalSims()
    {
        // Libraries are loaded before the request is sent, so the local sims view opens with its
        // data ready.
        var vm = Ioc.Default.GetRequiredService<LocalSimsLibraryViewModel>();
        await vm.LoadLibraries();
        WeakReferenceMessenger.Default.Send(new MainViewRequest(vm,
            ViewModelRequestType.Open, "localsims"));
    }
}
