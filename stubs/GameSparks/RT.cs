// Stand-in for the GameSparks SDK: RTData and RTVector of the real-time API (GameSparks.RT).
using System.Collections.Generic;

namespace GameSparks.RT
{
    // A vector of 2, 3 or 4 components; the ones not given are null.
    public struct RTVector
    {
        public readonly float? x, y, z, w;

        public RTVector(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public RTVector(float x, float y, float z) : this(x, y)
        {
            this.z = z;
        }

        public RTVector(float x, float y, float z, float w) : this(x, y, z)
        {
            this.w = w;
        }
    }

    // Values by index.
    public class RTData
    {
        readonly Dictionary<uint, RTVector> vectors = new Dictionary<uint, RTVector>();

        public RTData SetRTVector(uint index, RTVector value)
        {
            vectors[index] = value;
            return this;
        }

        public RTVector? GetRTVector(uint index)
        {
            RTVector value;
            return vectors.TryGetValue(index, out value) ? value : (RTVector?)null;
        }
    }
}
