// A stand-in for the Unity engine: Random, with Unity's ranges (int max exclusive, float max inclusive).
using System;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Draws come from System.Random rather than Unity's own generator, so the sequences differ
        /// from Unity's.
        /// </summary>
        static System.Random generator = new System.Random();
        static readonly object gate = new object();


        public static float value
        {
            get { lock (gate) return generator.Next(0, 16777217) / 16777216f; }
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        public static int Range(int min, int max)
        {
            if (min == max) return min;
            lock (gate)
            {
                if (min < max) return (int)(min + (long)(generator.NextDouble() * ((long)max - min)));
                return (int)(min - (long)(generator.NextDouble() * ((long)min - max)));
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0f, Mathf.PI * 2f);
                float radius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }


    }
}
