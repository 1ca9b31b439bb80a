/*
 * Contract for one filter stage: Apply takes a sample and returns its filtered value, which Data
 * then holds.
 */
using System.Numerics;
using Garnoria.Utilities;

namespace Garnoria.Data.Filtering
{
    public interface IDataFilter<T>
    {
        T Apply(T data);

        T Data { get; }
    }
}
