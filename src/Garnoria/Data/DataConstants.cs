using System.Collections.Generic;

namespace Garnoria.Data
{
    public static class DataConstants
    {
        /// <summary>
        /// Horizontal fields of view (degrees) at the spline's zoom keys; the first is the widest, used as the default.
        /// </summary>
        public static readonly List<float> SplineZoomKeyList = new List<float> { 60f };
    }
}
