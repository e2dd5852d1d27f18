/*
 * Wraps one custom-solve call in a token linked to the page token, so either the page or Cancel
 * stops it, and IsSolving reports whether a call is in flight.
 */
using Belrirel.Ui.Features.SimResolver;
using Belrirel.Ui.Features.SimResolver.Services;

namespace Belrirel.Ui.Features.SimBrowser {
    /// <summary>Owns one custom-solve call so that it can be cancelled.</summary>
    internal sealed class CustomSolveWait {
        private readonly ICustomSolveService _customSolveService;
        private CancellationTokenSource? _wait;

        public CustomSolveWait(ICustomSolveService customSolveService) {
            _customSolveService = customSolveService;
        }

        public bool IsSolving => _wait != null;

        public async Task<CustomSolve> SolveAsync(
            SimResolverSetup setup,
            CustomSolve? continues,
            CancellationToken pageToken) {
            // The linked source is disposed when the method ends, after the finally block has run.
            using var wait = CancellationTokenSource.CreateLinkedTokenSource(pageToken);
            _wait = wait;
            try {
                return await _customSolveService.SolveAsync(setup, continues, wait.Token);
            }
            finally {
                // A later SolveAsync may have replaced the field, and clearing only this call's
                // own source keeps that newer call cancellable.
                if (ReferenceEquals(_wait, wait)) {
                    _wait = null;
                }
            }
        }

        public void Cancel() {
            // With no solve running this does nothing; otherwise it cancels only the latest call's
            // source.
            _wait?.Cancel();
        }
    }
}
