/*
 * Lets an object expose an active flag and raise an event when it changes.
 */
using System;

namespace ObnoVan
{
    public interface IActiveAware
    {
        bool IsActive { get; set; }
        event EventHandler IsActiveChanged;
    }
}
