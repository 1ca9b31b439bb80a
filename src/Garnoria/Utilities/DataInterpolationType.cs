/*
 * Coordinate-and-value samples: BiaxialData pairs an X,Y position with a value and implements
 * IPoint so DelaunatorSharp can use it as a point, while UniaxialData pairs one X with a value.
 */
using System.Numerics;
using DelaunatorSharp;

namespace Garnoria.Utilities
{
    public class BiaxialData<T> : IPoint
    {
        public double X { get; set; }

        public double Y { get; set; }

        public T Value { get; set; }
        
        public BiaxialData(double x, double y, T value)
        {
            X = x;
            Y = y;
            Value = value;  
        }
    }
    public class UniaxialData<T> 
    {
        public double X { get; set; }

        public T Value { get; set; }

        public UniaxialData(double x, T value)
        {
            X = x;
            Value = value;
        }
    }
}
