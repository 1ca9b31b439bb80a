using Garnoria.Utilities;

using System;

namespace Garnoria.Data.Filtering
{
    /// <summary>
    /// Rescales numeric data into the range 0 to 1 between a minimum and a maximum.
    /// </summary>
    public class ClampNumericFilter : IDataFilter<float>
    {
        /// <summary>
        /// Gets the filtered output.
        /// </summary>
        public float Data { get; internal set; }
        /// <summary>
        /// Minimum value.
        /// </summary>
        public float Minimum { get; set; }
        /// <summary>
        /// Maximum value.
        /// </summary>
        public float Maximum { get; set; }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="minimum">Minimum value.</param>
        /// <param name="maximum">Maximum value.</param>
        public ClampNumericFilter(float minimum, float maximum)
        {
            Data = 0f;
            Minimum = minimum;
            Maximum = maximum;
        }

        /// <summary>
        /// Rescales and clamps the specified source value.
        /// </summary>
        /// <param name="data">The source value.</param>
        /// <returns>The rescaled value.</returns>
        public float Apply(float data)
        {
            // A NaN reading keeps the last output.
            if (!data.IsNaN())
            {
                // Equal bounds would divide by zero, so that case always yields 0. If Minimum is
                // greater than Maximum the mapping is reversed: with Minimum 20 and Maximum 10, a
                // reading of 10 gives 1.
                if (Maximum != Minimum)
                {
                    // For example, Minimum 10 and Maximum 20 map 15 to 0.5, 25 to 1 and 5 to 0.
                    Data = Math.Min(Math.Max((data - Minimum) / (Maximum - Minimum), 0f), 1f);

                    // NaN can come from infinite bounds. Math.Max and Math.Min pass NaN through,
                    // so it is caught here and replaced by 0.
                    if (Data.IsNaN())
                    {
                        Data = 0f;
                    }
                }
                else
                {
                    Data = 0f;
                }
            }

            return Data;
        }
    }
}
