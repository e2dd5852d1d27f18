using Belrirel.Results;
using Belrirel.Ui.Shared.PlayStore.Errors;

namespace Belrirel.Ui.Utilities;

/// <summary>
/// The text a store error shows the user: the message the error was made with.
/// </summary>
public static class StoreErrorMessages
{
    public static string GetUserMessage<TKind>(this Error<TKind> error) where TKind : struct, Enum
        => error.Message;

    public static string GetUserMessage(this AndroidRestorePurchaseError error)
        => error.Message;
}
