using Garnoria.Utilities;

namespace Garnoria.Data.Filtering
{
    /// <summary>
    /// Reduces numeric data over time using linear interpolation.
    /// </summary>
    public class LerpNumericFilter : IDataFilter<float>
    {
        /// <summary>
        /// Gets the filtered output.
        /// </summary>
        public float Data { get; internal set; }
        /// <summary>
        /// Amount to interpolate toward current position from previous position.
        /// </summary>
        public float Amount { get; set; }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="amount">Amount to interpolate toward current position from previous position.</param>
        public LerpNumericFilter(float amount)
        {
            Data = 0f;
            Amount = amount;
        }

        /// <summary>
        /// Applies linear interpolation to the specified source value.
        /// </summary>
        /// <param name="data">The source value.</param>
        /// <returns>The smoothed value.</returns>
        public float Apply(float data)
        {
            // A NaN reading keeps the previous output.
            if (!data.IsNaN())
            {
                // Amount values outside (0, 1] turn smoothing off, and the raw reading is passed
                // through.
                if (Amount > 0f && Amount <= 1f)
                {
                    // The reading is the first argument and the previous output the second, so
                    // Amount weights the previous value. A larger Amount gives heavier smoothing.
                    Data = SingleUtilities.Lerp(data, Data, Amount);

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

    /// <summary>
    /// Reduces distortion data over time using linear interpolation.
    /// </summary>
    public class LerpDistortionFilter : IDataFilter<Distortion>
    {
        /// <summary>
        /// Gets the filtered output.
        /// </summary>
        public Distortion Data { get; internal set; }
        /// <summary>
        /// Amount to interpolate toward current position from previous position.
        /// </summary>
        public float Amount { get; set; }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="amount">Amount to interpolate toward current position from previous position.</param>
        public LerpDistortionFilter(float amount)
        {
            Data = Distortion.Empty;
            Amount = amount;
        }

        /// <summary>
        /// Applies linear interpolation to the specified source value.
        /// </summary>
        /// <param name="data">The source value.</param>
        /// <returns>The smoothed value.</returns>
        public Distortion Apply(Distortion data)
        {
            // A NaN reading keeps the previous output.
            if (!data.IsNaN())
            {
                // Amount values outside (0, 1] pass the raw reading through.
                if (Amount > 0f && Amount <= 1f)
                {
                    // Amount weights the previous output Data, because the new reading is the
                    // first argument.
                    Data = Distortion.Lerp(data, Data, Amount);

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
