/*
 * Declares a record message carrying a Supabase Gotrue authentication state.
 */
using System.Security.Cryptography;
using CommunityToolkit.Mvvm.Messaging;
using ILogger = Serilog.ILogger;

namespace Belrirel.Ui.Desktop.Auth;

/// <summary>
/// Record equality compares messages by their State value.
/// </summary>
public record UserAuthChangedMessage(Supabase.Gotrue.Constants.AuthState State);
