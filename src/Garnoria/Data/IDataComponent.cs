/*
 * Read-only contract for a component: identity, active flag, its data objects and a state-change
 * event.
 */
using System;
using System.Collections.Generic;

namespace Garnoria.Data
{
    public interface IDataComponent
    {
        Guid Id { get; }
        string Name { get; }
        bool IsActive { get; }
        List<IDataObject> DataObjectList { get; }

        event EventHandler StateChanged;
    }
}
