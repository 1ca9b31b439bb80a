/*
 * Contract for turning an object into bytes and reading it back from a buffer offset.
 */
using System;

namespace Garnoria.Data
{
    public interface IDataSerializable
    {
        Byte[] Serialize();
        Boolean Deserialize(Byte[] value, Int32 startIndex);
    }
}
