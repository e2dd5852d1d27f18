/*
 * Message records carrying a changed auth state or signalling an expired session.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using Supabase.Gotrue.Constants;

namespace Belrirel.Ui.Utilities.UserSessions;

public record UserAuthChangedMessage(AuthState State);
public record SessionExpiredMessage();
