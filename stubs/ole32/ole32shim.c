/* Stand-in for ole32.dll's CoRegisterMessageFilter, for running InstallToolbox under Mono (no COM here).
   It keeps the registered message filter (holding a reference, as ole32 does) and hands back the one
   it replaces; that reference goes to the caller. Mapped in by the <dllmap> in InstallToolbox/App.config. */
#include <stddef.h>

typedef struct IUnknownVtbl {
    long (*QueryInterface)(void *self, const void *iid, void **out);
    unsigned long (*AddRef)(void *self);
    unsigned long (*Release)(void *self);
} IUnknownVtbl;

static void *current_filter = NULL;

int CoRegisterMessageFilter(void *newFilter, void **oldFilter)
{
    if (newFilter != NULL)
        (*(IUnknownVtbl **)newFilter)->AddRef(newFilter);
    if (oldFilter != NULL)
        *oldFilter = current_filter;
    else if (current_filter != NULL)
        (*(IUnknownVtbl **)current_filter)->Release(current_filter);
    current_filter = newFilter;
    return 0; /* S_OK */
}
