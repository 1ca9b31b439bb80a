/*
 * Contract for a serializable data object with identity, active flag and a size.
 */
using System;

namespace Garnoria.Data
{
    public interface IDataObject : IDataSerializable
    {
        Guid Id { get; }
        string Name { get; }
        bool IsActive { get; }
        int Size { get; }
    }
}
