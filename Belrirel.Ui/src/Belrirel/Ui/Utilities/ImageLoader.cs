/*
 * Loads images by URL through three layers: a keyed memory cache of decoded Bitmaps, a file under
 * the temp folder, and an anonymous HTTP download. Both caches use GetCacheKey, the lowercase hex
 * SHA-256 of the URL, so each URL maps to one 64-character key. LoadImage checks memory first,
 * then runs LoadImageStream inside a static retry pipeline, decodes the stream and stores the
 * bitmap in memory.
 */
using Avalonia.Media.Imaging;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Clients;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Polly;
using Polly.Retry;
using System.Security.Cryptography;

namespace Belrirel.Ui.Utilities;

public class ImageLoader
{
    IHttpClientFactory _httpClientFactory;
    IMemoryCache _imageCache;
    /// <summary>
    /// Retries on any exception, up to 3 times after a 2-second base delay that grows exponentially
    /// with jitter (about 2s, 4s and 8s before jitter). In headless testing it retries once after
    /// 100 ms.
    /// </summary>
    private static readonly ResiliencePipeline _pipeline = new ResiliencePipelineBuilder()
        .AddRetry(new RetryStrategyOptions
        {
            ShouldHandle = new PredicateBuilder().Handle<Exception>(),
            Delay = GlobalValues.IsHeadlessTesting ? TimeSpan.FromMilliseconds(100) : TimeSpan.FromSeconds(2),
            MaxRetryAttempts = GlobalValues.IsHeadlessTesting ? 1 : 3,
            BackoffType = DelayBackoffType.Exponential,
            UseJitter = true,
        })
        .Build();

    public ImageLoader(IHttpClientFactory httpClientFactory,
        [FromKeyedServices(CacheKeys.ImageLoader)] IMemoryCache cache)
    {
        _httpClientFactory = httpClientFactory;
        _imageCache = cache;
    }

    public async Task<Bitmap?> LoadImage(string url, CancellationToken token)
    {
        if (string.IsNullOrWhiteSpace(url))
            return null;

        string cacheKey = GetCacheKey(url);

        // 1. Check if the Bitmap is already sitting in RAM
        // This is nearly instantaneous.
        if (_imageCache.TryGetValue(cacheKey, out Bitmap? cachedBitmap))
        {
            // A stored null is treated as a miss, and the image is loaded again.
            if (cachedBitmap is not null)
                return cachedBitmap;
        }

        // 2. Wrap load logic in retry pipeline to handle network glitches
        var stream = await _pipeline.ExecuteAsync(async ct =>
        {
            return await LoadImageStream(url, ct);
        }, token);

        // LoadImageStream returns null for a non-success HTTP status without throwing, so that
        // case is not retried and ends as null.
        if (stream is null)
        {
            return null;
        }


        // 3. Decode the stream
        var bitmap = new Bitmap(stream);

        // 4. Calculate approximate memory usage (Width * Height * 4 bytes per pixel)
        // This tells the cache how "heavy" this image is.
        long bitmapSize = (long)bitmap.PixelSize.Width * bitmap.PixelSize.Height * 4;

        // 5. Save to RAM Cache
        var cacheOptions = new MemoryCacheEntryOptions()
            .SetSize(bitmapSize)
            .SetSlidingExpiration(TimeSpan.FromMinutes(20)); // Reset timer if accessed

        // The size is width times height times 4 bytes; for example, 256 x 256 gives 262,144. The
        // 20-minute sliding expiration restarts on each read.
        _imageCache.Set(cacheKey, bitmap, cacheOptions);

        // 6. Return the bitmap
        return bitmap;
    }

    public async Task<Stream?> LoadImageStream(string url, CancellationToken token)
    {
        if (string.IsNullOrWhiteSpace(url))
            return null;

        string cacheKey = GetCacheKey(url);

        string localPath = Path.Combine(Path.GetTempPath(), "Belrirel", "Images", cacheKey);

        // A file from an earlier download is reused without any network call.
        if (File.Exists(localPath))
        {
            return File.OpenRead(localPath);
        }
        var response = await _httpClientFactory.CreateAnonymousClient().GetAsync(url, token).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            return null;
        }

        var sourceStream = await response.Content.ReadAsStreamAsync(token).ConfigureAwait(false);

        string? directory = Path.GetDirectoryName(localPath);
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory!);
        }

        // Write the stream to disk
        try
        {
            await using (var fileStream = File.Create(localPath))
            {
                await sourceStream.CopyToAsync(fileStream, token).ConfigureAwait(false);
            }
        }
        catch
        {
            // The partial file is deleted so a later File.Exists check cannot serve it, and the
            // rethrow lets the retry pipeline try again.
            File.Delete(localPath);
            throw;
        }

        return File.OpenRead(localPath);
    }

    private static string GetCacheKey(string url)
    {
        var bytes = SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(url));
        return Convert.ToHexStringLower(bytes);
    }
}
