using Belrirel.Results;
using Belrirel.Api.Contracts;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Utilities;
using Microsoft.Extensions.Logging;
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;


namespace Belrirel.Ui.Features.Shared.Services
{
    /// <summary>
    /// Service for retrieving SAS (Shared Access Signature) from backend API endpoints
    /// Includes expiration detection
    /// </summary>
    public class CloudSasService
    {
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly ILogger<CloudSasService> _logger;

        public CloudSasService(
            IHttpClientFactory httpClientFactory,
            ILogger<CloudSasService> logger)
        {
            _httpClientFactory = httpClientFactory;
            _logger = logger;
        }

        /// <summary>
        /// Fetches a fresh SAS URL from the specified endpoint
        /// </summary>
        public async Task<Result<string, ApiError>> GetSasUrl(string endpoint, CancellationToken token = default)
        {
            using var reqMsg = ApiHttpRequestBuilder.Build(endpoint, HttpMethod.Get);

            var result = await _httpClientFactory.CreateAuthenticatedClient().RequestJsonAsync<string>(reqMsg,
                    BelrirelApiJsonContext.Default.String, token).ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Gets a SAS URL that's guaranteed to be unexpired
        /// If the provided SAS is expired or expiring soon, fetches a new one
        /// Uses expiration detection with a time buffer
        /// </summary>
        public async Task<Result<string, ApiError>> EnsureUnexpiredSasUrl(
            string sasUrl,
            string sasRefreshUrl,
            bool forceUpdate,
            CancellationToken token = default)
        {
            // A null, relative or unparseable URL, or one without an 'se' value, counts as expired
            // here.
            var isExpired = IsSasExpired(sasUrl);

            // With no refresh endpoint, an expired link is reported as an error rather than
            // returned.
            if (isExpired && sasRefreshUrl is null)
                return new ApiError(ApiErrorKind.BadRequest, "SAS URL has expired and no refresh URL was provided");

            // Get fresh SAS
            if ((forceUpdate || isExpired) && sasRefreshUrl is not null)
                return await GetSasUrl(sasRefreshUrl, token).ConfigureAwait(false);

            // Reached when the link is still valid and no refresh was forced, or when a refresh
            // was forced but no refresh URL exists; the original link is returned in both cases.
            return sasUrl;
        }

        /// <summary>
        /// Checks if a SAS URL is expired (or will expire within buffer time)
        /// Parses the SAS expiration time from the URL query parameters
        /// </summary>
        private bool IsSasExpired(string sasUrl, TimeSpan? bufferTime = default)
        {
            // Links are renewed two minutes early, so a link checked just before expiry is not
            // used after it lapses.
            bufferTime ??= TimeSpan.FromMinutes(2);

            try
            {
                var uri = new Uri(sasUrl);
                var queryParams = HttpUtility.ParseQueryString(uri.Query);

                // Check for 'se' parameter (signature expiry)
                var signatureExpiry = queryParams["se"];
                if (string.IsNullOrEmpty(signatureExpiry))
                    return true; // Can't determine expiration without 'se' parameter

                // Parse the expiration datetime (format is ISO 8601: 2026-02-10T15:30:45Z)
                if (!DateTime.TryParse(signatureExpiry, null, DateTimeStyles.RoundtripKind, out var expirationTime))
                    return true; // Can't parse time - treat as expired

                // With 'se' at 15:30:45Z and the default buffer, the link counts as expired from
                // 15:28:45 UTC on. RoundtripKind keeps a 'Z' time in UTC, so it compares directly
                // with UtcNow.
                return DateTime.UtcNow >= expirationTime.Subtract(bufferTime.Value);
            }
            catch
            {
                // Any failure counts as expired, so the caller fetches a new link whenever a
                // refresh URL is available.
                return true; // Can't determine expiration - treat as expired
            }
        }
    }
}
