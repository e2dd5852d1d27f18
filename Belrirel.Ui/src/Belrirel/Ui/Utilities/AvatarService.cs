/*
 * Supplies avatar bitmaps for the UI, and every public path ends in LoadAvatarAsync, which hands a
 * URL to ImageLoader and turns a blank URL, a null image or any exception into null. The hero
 * avatar's path comes from the user session. The random and all-avatar methods first get the
 * public image URLs in the "avatars" storage bucket from LoadAvailableAvatarsAsync, which lists
 * the bucket once under a semaphore and keeps the result in _cachedAvatarUrls.
 */
using Avalonia.Media.Imaging;
using Belrirel.Ui.Utilities.UserSessions;
using Microsoft.Extensions.Logging;
using Supabase;
using Supabase.Storage;
using System.Collections.Immutable;

namespace Belrirel.Ui.Utilities;

public class AvatarService(
    UserSessionManager userSessionManager,
    ImageLoader imageLoader,
    ILogger<AvatarService> logger)
{
    private Client SupabaseClient => userSessionManager.SupabaseClient;
    private readonly UserSessionManager _userSessionManager = userSessionManager;
    private readonly ImageLoader _imageLoader = imageLoader;
    private readonly ILogger<AvatarService> _logger = logger;

    // Cache for available avatars to avoid repeated storage queries
    private ImmutableList<string>? _cachedAvatarUrls;
    /// <summary>
    /// One-slot semaphore, so at most one caller runs the storage listing in
    /// LoadAvailableAvatarsAsync at a time.
    /// </summary>
    private readonly SemaphoreSlim _loadAvatarsSemaphore = new(1, 1);

    public async Task<Bitmap?> GetHeroAvatarAsync(CancellationToken cancellationToken = default)
    {
        // Get the user's configured sprite style avatar path
        var avatarPath = _userSessionManager.GetAvatarPath();

        if (string.IsNullOrWhiteSpace(avatarPath))
        {
            // No avatar configured yet - return null so UI can show fallback
            _logger.LogInformation("No avatar path for hero");
            return null;
        }

        return await LoadAvatarAsync(avatarPath, cancellationToken).ConfigureAwait(false);
    }

    public async Task<Bitmap?> GetRandomAvatarAsync(CancellationToken cancellationToken = default)
    {
        var availableAvatars = await LoadAvailableAvatarsAsync().ConfigureAwait(false);
        if (availableAvatars == null || availableAvatars.Count == 0)
        {
            _logger.LogWarning("No available avatars to choose from");
            return null;
        }

        // Next(n) returns an index from 0 to n-1, which is valid because the empty case has
        // already returned.
        var randomUrl = availableAvatars[Random.Shared.Next(availableAvatars.Count)];
        return await LoadAvatarAsync(randomUrl, cancellationToken).ConfigureAwait(false);
    }

    public async Task<List<Bitmap?>> GetRandomAvatarsAsync(int count, CancellationToken cancellationToken = default)
    {
        var availableAvatars = await LoadAvailableAvatarsAsync().ConfigureAwait(false);
        var availableAvatarUrls = availableAvatars;
        if (availableAvatarUrls == null || availableAvatarUrls.Count == 0)
        {
            _logger.LogWarning("No available avatars to choose from, returning null avatars");
            // With no URLs the caller still gets count null entries, so the list length matches
            // count on both paths. A negative count makes Enumerable.Repeat throw here, and
            // Enumerable.Range throw below.
            return [.. Enumerable.Repeat((Bitmap?)null, count)];
        }

        // fires off random avatar loading requests in parallel, with each one selecting a random avatar from the available pool
        // without downloading them more than necessary (will cache the bitmaps in memory after first download)
        return [.. await Task.WhenAll(Enumerable.Range(0, count).Select(_ =>
        {
            // Each slot picks on its own, so URLs can repeat: with three URLs and a count of 5, at
            // least two slots get the same URL.
            var randomUrl = availableAvatarUrls[Random.Shared.Next(availableAvatarUrls.Count)];
            return LoadAvatarAsync(randomUrl, cancellationToken);
        })).ConfigureAwait(false)];
    }

    public async Task<List<(string url, Bitmap? bitmap)>> GetAllAvatarsAsync(CancellationToken cancellationToken = default)
    {
        var availableAvatars = await LoadAvailableAvatarsAsync().ConfigureAwait(false);

        if (availableAvatars == null || availableAvatars.Count == 0)
        {
            _logger.LogWarning("No available avatars to load");
            return [];
        }

        // Load all avatars in parallel (will use cache for previously loaded ones)
        var avatarTasks = availableAvatars.Select(async url =>
        {
            var bitmap = await LoadAvatarAsync(url, cancellationToken).ConfigureAwait(false);
            return (url, bitmap);
        });

        // Task.WhenAll keeps input order, so each (url, bitmap) pair lines up with the cached URL
        // list. A failed image shows up as a null bitmap and does not fail the whole call, because
        // LoadAvatarAsync catches its own exceptions.
        var results = await Task.WhenAll(avatarTasks).ConfigureAwait(false);
        return [.. results];
    }

    public async Task<Bitmap?> LoadAvatarAsync(string avatarUrl, CancellationToken cancellationToken)
    {
        if (string.IsNullOrWhiteSpace(avatarUrl))
        {
            _logger.LogWarning("Avatar URL is null or empty");
            return null;
        }

        try
        {
            _logger.LogDebug("Loading avatar from {Url}", avatarUrl);
            var bitmap = await _imageLoader.LoadImage(avatarUrl, cancellationToken).ConfigureAwait(false);
            if (bitmap is null)
            {
                _logger.LogWarning("ImageLoader returned null for {Url}", avatarUrl);
            }
            return bitmap;
        }
        catch (Exception ex)
        {
            // Every exception lands here, cancellation included, so a cancelled load also yields
            // null instead of throwing.
            _logger.LogError(ex, "Failed to load avatar from {Url}", avatarUrl);
            return null;
        }
    }

    private async Task<ImmutableList<string>?> LoadAvailableAvatarsAsync()
    {
        // Fast path: return cached value if available
        if (_cachedAvatarUrls != null)
        {
            _logger.LogDebug("Returning cached avatar URLs");
            return _cachedAvatarUrls;
        }

        // Only allow one storage query at a time to avoid duplicate fetches
        await _loadAvatarsSemaphore.WaitAsync().ConfigureAwait(false);
        try
        {
            // Double-check caching after acquiring lock
            if (_cachedAvatarUrls != null)
            {
                // Another caller filled the cache while this one waited at the semaphore, and its
                // result is reused without a second listing.
                return _cachedAvatarUrls;
            }

            _logger.LogInformation("Loading available avatars from Supabase storage");

            // List files from the avatars bucket
            var files = await SupabaseClient.Storage
                .From("avatars")
                .List(path: "", options: null).ConfigureAwait(false);

            if (files == null || files.Count == 0)
            {
                _logger.LogWarning("No avatars found in storage bucket");
                // Nothing is cached on this path or on an exception, so the next call queries
                // storage again.
                return null;
            }

            _logger.LogDebug("Found {Count} files in storage", files.Count);

            // Only names ending in .png, .jpg or .jpeg, in any letter case, are kept; for example
            // "Hero.PNG" passes and "readme.txt" is dropped. Each kept name becomes its public URL
            // in the same bucket.
            var avatarUrls = files
                .Where(f => !string.IsNullOrWhiteSpace(f.Name) &&
                           (f.Name.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ||
                            f.Name.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) ||
                            f.Name.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase)))
                .Select(f => SupabaseClient.Storage
                    .From("avatars")
                    .GetPublicUrl(f.Name))
                .ToImmutableList();

            _logger.LogInformation("Loaded {Count} avatars from storage", avatarUrls.Count);
            // An empty filtered list is non-null and is stored too, so from then on callers see
            // zero avatars without a new storage query.
            _cachedAvatarUrls = avatarUrls;
            return avatarUrls;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error loading available avatars");
            return null;
        }
        finally
        {
            _loadAvatarsSemaphore.Release();
        }
    }
}
