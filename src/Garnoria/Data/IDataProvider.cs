/*
 * Contracts for a data provider with identity, a sync interval and a state-change event; the
 * generic form also exposes one typed data object.
 */
using System;

namespace Garnoria.Data
{
    public interface IDataProvider
    {
        Guid Id { get; }
        string Name { get; }
        float SyncInterval { get; }
        bool IsActive { get; }

        event EventHandler StateChanged;
    }
    public interface IDataProvider<T> : IDataProvider where T : IDataObject
    {
        T DataObject { get; }
    }
}
