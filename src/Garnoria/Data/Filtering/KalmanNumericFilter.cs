using Garnoria.Utilities;


namespace Garnoria.Data.Filtering
{
    /// <summary>
    /// Reduces numeric data over time using a kalman filter.
    /// </summary>
    public class KalmanNumericFilter : IDataFilter<float>
    {
        private float x0; // our most recent filtered state, from last reading.
        private float p0; // our most recent pred covariance, from last reading.
        private readonly float f; // 1 in our model.
        private readonly float b; // 0 in our model.
        private readonly float h; // 1 in our model.
        private float covariance; // our current covariance estimate

        /// <summary>
        /// Gets the filtered output.
        /// </summary>
        public float Data { get; internal set; }
        /// <summary>
        /// Process noise covariance.
        /// </summary>
        public float Q { get; set; }
        /// <summary>
        /// Measurement noise covariance.
        /// </summary>
        public float R { get; set; }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="q">Process noise covariance.</param>
        /// <param name="r">Measurement noise covariance.</param>
        public KalmanNumericFilter(float q, float r)
        {
            x0 = 0f;
            p0 = 0f;
            f = 1f;
            b = 0f;
            h = 1f;
            covariance = 0f;
            Data = 0f;
            Q = q;
            R = r;
        }

        /// <summary>
        /// Applies the kalman filter to the specified source value.
        /// </summary>
        /// <param name="data">The source value.</param>
        /// <returns>The filtered value.</returns>
        public float Apply(float data)
        {
            // A NaN reading leaves the state untouched, so the previous output is returned and the
            // next valid reading continues from it.
            if (!data.IsNaN())
            {
                // With Q and R both zero the gain below would be 0/0, so that case passes the
                // reading straight through instead.
                if (Q > 0f || R > 0f)
                {
                    // Predict step. With f = 1 and b = 0 the prediction is just the last output,
                    // so this is a constant-value model. The state starts at 0, so the first
                    // outputs ramp up from 0 rather than starting at the first reading.
                    x0 = (f * Data) + b; // our most recent filtered state, from last reading
                    // The predicted covariance grows by Q every step. A larger Q lets the output
                    // follow new readings faster.
                    p0 = ((f * covariance) * f) + Q; // our most recent pred covariance, from last reading
                    // With h = 1 the gain is p0 / (p0 + R) and lies between 0 and 1 for
                    // non-negative Q and R. For example, Q = 0.1, R = 1 and covariance 0 give p0 =
                    // 0.1 and a gain of about 0.0909.
                    float kalmanGain = (h * p0) / (((h * p0) * h) + R); // calculate the Kalman gain
                    // Moves the prediction toward the reading by the gain. Continuing the example,
                    // Data 0 and a reading of 10 give about 0.909.
                    Data = x0 + (kalmanGain * (data - (h * x0))); // update the most recently predicted state
                    // The covariance shrinks after each update. In the example it becomes about
                    // 0.0909, which is carried into the next prediction.
                    covariance = (1f - (kalmanGain * h)) * p0; // update the most recent pred covariance

                    // Overflowing or otherwise invalid arithmetic falls back to the raw reading,
                    // so the state never stays NaN.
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
    /// Reduces spatial data over time using a kalman filter.
    /// </summary>
    public class KalmanPositionFilter : IDataFilter<System.Numerics.Vector3>
    {
        private readonly KalmanNumericFilter kalmanNumericFilterX;
        private readonly KalmanNumericFilter kalmanNumericFilterY;
        private readonly KalmanNumericFilter kalmanNumericFilterZ;

        /// <summary>
        /// Gets the filtered output.
        /// </summary>
        public System.Numerics.Vector3 Data { get; set; }
        /// <summary>
        /// Process noise covariance.
        /// </summary>
        public float Q
        {
            // The three axis filters always receive the same Q through this setter, so reading X
            // stands for all of them.
            get { return kalmanNumericFilterX.Q; }
            set
            {
                kalmanNumericFilterX.Q = value;
                kalmanNumericFilterY.Q = value;
                kalmanNumericFilterZ.Q = value;
            }
        }
        /// <summary>
        /// Measurement noise covariance.
        /// </summary>
        public float R
        {
            get { return kalmanNumericFilterX.R; }
            set
            {
                kalmanNumericFilterX.R = value;
                kalmanNumericFilterY.R = value;
                kalmanNumericFilterZ.R = value;
            }
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="q">Process noise covariance.</param>
        /// <param name="r">Measurement noise covariance.</param>
        public KalmanPositionFilter(float q, float r)
        {
            kalmanNumericFilterX = new KalmanNumericFilter(q, r);
            kalmanNumericFilterY = new KalmanNumericFilter(q, r);
            kalmanNumericFilterZ = new KalmanNumericFilter(q, r);
            Data = System.Numerics.Vector3.Zero;
        }

        /// <summary>
        /// Applies the kalman filter to the specified source value.
        /// </summary>
        /// <param name="data">The source value.</param>
        /// <returns>The filtered value.</returns>
        public System.Numerics.Vector3 Apply(System.Numerics.Vector3 data)
        {
            // A NaN reading keeps the previous output and leaves all three axis filters
            // unadvanced.
            if (!data.IsNaN())
            {
                // When Q and R are both zero this bypass skips the axis filters, so their state
                // does not move while smoothing is off.
                if (Q > 0f || R > 0f)
                {
                    // Each axis is filtered on its own, with its own state and covariance, and the
                    // axes are not coupled.
                    Data = new System.Numerics.Vector3(kalmanNumericFilterX.Apply(data.X), kalmanNumericFilterY.Apply(data.Y), kalmanNumericFilterZ.Apply(data.Z));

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
    /// Reduces rotation data over time using a kalman filter.
    /// </summary>
    public class KalmanRotationFilter : IDataFilter<System.Numerics.Quaternion>
    {
        private readonly KalmanNumericFilter kalmanNumericFilterRightX;
        private readonly KalmanNumericFilter kalmanNumericFilterRightY;
        private readonly KalmanNumericFilter kalmanNumericFilterRightZ;

        private readonly KalmanNumericFilter kalmanNumericFilterForwardX;
        private readonly KalmanNumericFilter kalmanNumericFilterForwardY;
        private readonly KalmanNumericFilter kalmanNumericFilterForwardZ;

        /// <summary>
        /// Gets the filtered output.
        /// </summary>
        public System.Numerics.Quaternion Data { get; set; }
        /// <summary>
        /// Process noise covariance.
        /// </summary>
        public float Q
        {
            // All six axis filters share Q and R through these setters, so the forward X filter
            // stands for the rest.
            get { return kalmanNumericFilterForwardX.Q; }
            set
            {
                kalmanNumericFilterForwardX.Q = value;
                kalmanNumericFilterForwardY.Q = value;
                kalmanNumericFilterForwardZ.Q = value;
                kalmanNumericFilterRightX.Q = value;
                kalmanNumericFilterRightY.Q = value;
                kalmanNumericFilterRightZ.Q = value;
            }
        }
        /// <summary>
        /// Measurement noise covariance.
        /// </summary>
        public float R
        {
            get { return kalmanNumericFilterForwardX.R; }
            set
            {
                kalmanNumericFilterForwardX.R = value;
                kalmanNumericFilterForwardY.R = value;
                kalmanNumericFilterForwardZ.R = value;
                kalmanNumericFilterRightX.R = value;
                kalmanNumericFilterRightY.R = value;
                kalmanNumericFilterRightZ.R = value;
            }
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="q">Process noise covariance.</param>
        /// <param name="r">Measurement noise covariance.</param>
        public KalmanRotationFilter(float q, float r)
        {
            kalmanNumericFilterRightX = new KalmanNumericFilter(q, r);
            kalmanNumericFilterRightY = new KalmanNumericFilter(q, r);
            kalmanNumericFilterRightZ = new KalmanNumericFilter(q, r);
            kalmanNumericFilterForwardX = new KalmanNumericFilter(q, r);
            kalmanNumericFilterForwardY = new KalmanNumericFilter(q, r);
            kalmanNumericFilterForwardZ = new KalmanNumericFilter(q, r);
            Data = System.Numerics.Quaternion.Identity;
        }

        /// <summary>
        /// Applies the kalman filter to the specified source value.
        /// </summary>
        /// <param name="data">The source value.</param>
        /// <returns>The filtered value.</returns>
        public System.Numerics.Quaternion Apply(System.Numerics.Quaternion data)
        {
            if (!data.IsNaN())
            {
                if (Q > 0f || R > 0f)
                {
                    // The rotation is filtered through the directions it maps the X and Z axes to,
                    // not through the quaternion components themselves.
                    System.Numerics.Vector3 right = QuaternionUtilities.Rotate(System.Numerics.Vector3.UnitX, data);
                    System.Numerics.Vector3 forward = QuaternionUtilities.Rotate(System.Numerics.Vector3.UnitZ, data);

                    // All six filters advance together on every valid reading, which keeps the
                    // right and forward histories in step.
                    System.Numerics.Vector3 filteredRight = new System.Numerics.Vector3(kalmanNumericFilterRightX.Apply(right.X), kalmanNumericFilterRightY.Apply(right.Y), kalmanNumericFilterRightZ.Apply(right.Z));
                    System.Numerics.Vector3 filteredForward = new System.Numerics.Vector3(kalmanNumericFilterForwardX.Apply(forward.X), kalmanNumericFilterForwardY.Apply(forward.Y), kalmanNumericFilterForwardZ.Apply(forward.Z));

                    // The rotation is rebuilt in two stages. The first aligns Z with the filtered
                    // forward direction.
                    System.Numerics.Quaternion filteredForwardRotation = QuaternionUtilities.FromToRotation(System.Numerics.Vector3.UnitZ, filteredForward);
                    // The second turns the X axis, as already carried by the forward rotation,
                    // onto the filtered right direction. This fixes the roll about forward without
                    // disturbing the forward alignment.
                    System.Numerics.Quaternion filteredRightRotation = QuaternionUtilities.FromToRotation(QuaternionUtilities.Rotate(System.Numerics.Vector3.UnitX, filteredForwardRotation), filteredRight);

                    // The right correction is multiplied on the left, so it is applied after the
                    // forward rotation. Swapping the operands would apply the stages in the wrong
                    // order.
                    Data = filteredRightRotation * filteredForwardRotation;

                    // Degenerate filtered directions can yield NaN, in which case the raw rotation
                    // is used instead.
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
