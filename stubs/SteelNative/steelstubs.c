/* Stand-in for the native libraries the steel add-in calls through DllImport (the CAD database's,
   the steel kernel loader's, and the system loader's): mapped to this library by RvtDwgAddon.dll.config. */
#include <dlfcn.h>
#include <stddef.h>

/* The CAD database's managed layer: starts with nothing to set up. */
int Initialize(void) { return 0; }

/* Sets the default graphics context; hands back the one before (none). */
static void *defaultContext;
void *acdbSetDefaultAcGiContext(void *context)
{
    void *previous = defaultContext;
    defaultContext = context;
    return previous;
}

/* The steel kernel loader: the kernel stand-in is managed and already loaded. */
int LoadAdvanceSteel(int setupHostApp) { return 0; }

int SetupEnvironmentForRevit(void) { return 0; }

/* The system loader: a library by name (null when not found). */
void *LoadLibrary(const char *fileName) { return dlopen(fileName, RTLD_LAZY); }
