namespace Garnoria.Data.Filtering
{
    /// <summary>
    /// For use in smoothing input over time.
    /// </summary>
    public interface IDataFilter<T>
    {
        /// <summary>
        /// Applies the filter to specified value.
        /// </summary>
        /// <param name="value">The source value.</param>
        T Apply(T value);
    }
}
