// Stand-in for the Unity engine (UnityEngine.Profiling.Profiler): plain headless version for this project.
// Memory figures come from the .NET runtime.
using System;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static uint usedHeapSize => (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue);

        public static long GetMonoHeapSize() => GC.GetGCMemoryInfo().HeapSizeBytes;

        public static long GetMonoUsedSize() => GC.GetTotalMemory(false);

        public static long GetTotalAllocatedMemory() => GC.GetTotalMemory(false);

        public static long GetTotalReservedMemory() => GC.GetGCMemoryInfo().TotalCommittedBytes;

        public static long GetTotalUnusedReservedMemory() =>
            Math.Max(0L, GC.GetGCMemoryInfo().TotalCommittedBytes - GC.GetTotalMemory(false));
    }
}
