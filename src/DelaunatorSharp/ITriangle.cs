/*
 * Triangle contract: its vertex points as a sequence plus an index.
 */
using System;
using System.Collections.Generic;

namespace DelaunatorSharp
{
    public interface ITriangle
    {
        IEnumerable<IPoint> Points { get; }
        int Index { get; }
    }
}
