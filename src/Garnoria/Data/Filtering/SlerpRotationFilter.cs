using Garnoria.Utilities;

using System.Numerics;

namespace Garnoria.Data.Filtering
{
    /// <summary>
    /// Reduces rotation data over time using spherical linear interpolation.
    /// </summary>
    public class SlerpRotationFilter : IDataFilter<Quaternion>
    {
        /// <summary>
        /// Gets the filtered output.
        /// </summary>
        public Quaternion Data { get; internal set; }
        /// <summary>
        /// Amount to interpolate toward current position from previous position.
        /// </summary>
        public float Amount { get; set; }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="amount">Amount to interpolate toward current position from previous position.</param>
        public SlerpRotationFilter(float amount)
        {
            Data = Quaternion.Identity;
            Amount = amount;
        }

        /// <summary>
        /// Applies spherical linear interpolation to the specified source value.
        /// </summary>
        /// <param name="data">The source value.</param>
        /// <returns>The smoothed value.</returns>
        public Quaternion Apply(Quaternion data)
        {
            // A NaN reading keeps the previous output.
            if (!data.IsNaN())
            {
                // Amount values outside (0, 1] disable smoothing.
                if (Amount > 0f && Amount <= 1f)
                {
                    // Slerp from the reading toward the previous output, so Amount is the share
                    // kept from the previous rotation. Amount 1 returns the previous rotation
                    // unchanged. Output starts from Identity, so the first readings are pulled
                    // toward it.
                    Data = Quaternion.Slerp(data, Data, Amount);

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
