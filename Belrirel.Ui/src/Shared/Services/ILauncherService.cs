/*
 * Abstracts asynchronous URI launching behind an interface that returns a bool result.
 */
using System;

namespace Belrirel.Ui.Features.Shared.Services;

public interface ILauncherService
{
    System.Threading.Tasks.Task<bool> LaunchUriAsync(Uri uri);
}
