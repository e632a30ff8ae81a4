/*
 * Stand-in for kernel32's LoadLibrary, which RTCMParser.CheckLibrary (and the other CheckLibrary
 * methods) call through DllImport("kernel32") to learn whether a native library can be loaded.
 * Mono on Linux has no kernel32: this opens the named file with dlopen and returns its handle,
 * or NULL when it cannot be loaded, as LoadLibrary does.
 */
#include <dlfcn.h>

__attribute__((visibility("default"))) void *LoadLibrary(const char *lpFileName)
{
	return dlopen(lpFileName, RTLD_NOW | RTLD_LOCAL);
}
