// Stand-in for UnityEngine.Random: a xorshift128 generator whose state can be saved and restored.
using System;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable]
        public struct State
        {
            internal int s0, s1, s2, s3;
        }

        static State s_State = Seeded(Environment.TickCount);

        static State Seeded(int seed)
        {
            State s;
            s.s0 = seed;
            s.s1 = s.s0 * 1812433253 + 1;
            s.s2 = s.s1 * 1812433253 + 1;
            s.s3 = s.s2 * 1812433253 + 1;
            return s;
        }

        public static State state { get => s_State; set => s_State = value; }

        public static void InitState(int seed) => s_State = Seeded(seed);

        /// <summary>
        /// There is no main-thread check on this shared state, while Unity's Random.Range throws
        /// when it is called off the main thread.
        /// </summary>
        static uint Next()
        {
            uint t = (uint)s_State.s0;
            t ^= t << 11;
            t ^= t >> 8;
            uint w = (uint)s_State.s3;
            s_State.s0 = s_State.s1;
            s_State.s1 = s_State.s2;
            s_State.s2 = s_State.s3;
            s_State.s3 = (int)(w ^ (w >> 19) ^ t);
            return (uint)s_State.s3;
        }

        // In [0, 1], both ends included.
        public static float value => (Next() & 0x7FFFFF) / (float)0x7FFFFF;

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max)
        {
            if (min == max) return min;
            uint span = (uint)(max > min ? max - min : min - max);
            int r = (int)(Next() % span);
            return max > min ? min + r : min - r;
        }
    }
}
