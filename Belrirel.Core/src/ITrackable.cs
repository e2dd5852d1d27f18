/*
 * Declares settable creation and last-update timestamps for an implementing object.
 */
using System;

namespace Belrirel.Core
{
    public interface ITrackable
    {
        DateTime CreatedOn { get; set; }
        DateTime UpdatedOn { get; set; }
    }
}
