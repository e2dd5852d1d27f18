using System.Security.Cryptography;

using Belrirel.Ui.Features.UserLogin.Models;
using Belrirel.Ui.Shared.Clients;
using Belrirel.Ui.Shared.Logging;
using Belrirel.Ui.Shared.Utilities;

namespace Belrirel.Ui.Features.UserLogin.Services;



/// <summary>
/// Username and password carried for an Solvovan sign-in request.
/// </summary>
internal sealed record SolvovanLoginRequest(
    string Username,
    string Password);
