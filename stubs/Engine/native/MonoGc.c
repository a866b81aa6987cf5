/* Stand-in for the device runtime's heap counters, which src reaches through DllImport("__Internal")
   (MemoryDebugInfo): the size of this process's heap and the part of it in use. Built by Engine.csproj. */
#include <malloc.h>

long mono_gc_get_heap_size(void) { struct mallinfo2 m = mallinfo2(); return (long)(m.arena + m.hblkhd); }

long mono_gc_get_used_size(void) { struct mallinfo2 m = mallinfo2(); return (long)(m.uordblks + m.hblkhd); }
