/*
 * Lets an object copy its state into another given instance of T.
 */
namespace Garnoria.Data
{
    public interface IDataCopyable<T>
    {
        void CopyTo(T value);
    }
}
