/*
 * Read-only contract for a model: identity, active flag, its components and a state-change event.
 */
using System;
using System.Collections.Generic;

namespace Garnoria.Data
{
    public interface IDataModel
    {
        Guid Id { get; }
        string Name { get; }
        bool IsActive { get; }
        List<IDataComponent> DataComponentList { get; }

        event EventHandler StateChanged;
    }
}
