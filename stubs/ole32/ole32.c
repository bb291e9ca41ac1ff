/*
 * Stand-in for ole32's CoRegisterMessageFilter: there is no COM here. It keeps the filter that
 * each thread registers (AddRef on the one it keeps) and hands the previous one to the caller,
 * who then owns that reference. Built with gcc as libole32.so, the name Mono tries for
 * DllImport("ole32.dll").
 */
#include <stddef.h>

typedef struct IUnknownVtbl
{
    long (*QueryInterface)(void *self, const void *iid, void **object);
    unsigned long (*AddRef)(void *self);
    unsigned long (*Release)(void *self);
} IUnknownVtbl;

typedef struct IUnknown
{
    const IUnknownVtbl *vtbl;
} IUnknown;

static __thread IUnknown *registered_filter = NULL;

long CoRegisterMessageFilter(IUnknown *new_filter, IUnknown **old_filter)
{
    if (new_filter != NULL)
        new_filter->vtbl->AddRef(new_filter);

    if (old_filter != NULL)
        *old_filter = registered_filter;
    else if (registered_filter != NULL)
        registered_filter->vtbl->Release(registered_filter);

    registered_filter = new_filter;
    return 0; /* S_OK */
}
