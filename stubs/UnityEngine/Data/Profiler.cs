// A stand-in for the Unity engine: Profiler, the memory figures that the scripts read.
using System;

namespace UnityEngine
{
    public static class Profiler
    {
        public static long GetTotalAllocatedMemory() { return GC.GetTotalMemory(false); }
    }
}
