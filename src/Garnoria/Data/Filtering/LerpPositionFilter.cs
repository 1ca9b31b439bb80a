using Garnoria.Utilities;

using System.Numerics;

namespace Garnoria.Data.Filtering
{
    /// <summary>
    /// Reduces position data over time using linear interpolation.
    /// </summary>
    public class LerpPositionFilter : IDataFilter<Vector3>
    {
        /// <summary>
        /// Gets the filtered output.
        /// </summary>
        public Vector3 Data { get; internal set; }
        /// <summary>
        /// Amount to interpolate toward current position from previous position.
        /// </summary>
        public float Amount { get; set; }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="amount">Amount to interpolate toward current position from previous position.</param>
        public LerpPositionFilter(float amount)
        {
            Data = Vector3.Zero;
            Amount = amount;
        }

        /// <summary>
        /// Applies linear interpolation to the specified source value.
        /// </summary>
        /// <param name="data">The source value.</param>
        /// <returns>The smoothed value.</returns>
        public Vector3 Apply(Vector3 data)
        {
            // A NaN reading keeps the previous output.
            if (!data.IsNaN())
            {
                // Amount values outside (0, 1] disable smoothing.
                if (Amount > 0f && Amount <= 1f)
                {
                    // Vector3.Lerp(a, b, t) is a + (b - a) * t, so Amount is the share kept from
                    // the previous output. With Amount 0.25, a reading of (4,0,0) and a previous
                    // output of 0 give (3,0,0). Amount 1 returns the previous output unchanged.
                    Data = Vector3.Lerp(data, Data, Amount);

                    if (Data.IsNaN())
                    {
                        Data = data;
                    }
                }
                else
                {
                    Data = data;
                }
            }

            return Data;
        }
    }
}
