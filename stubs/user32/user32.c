/*
 * Stand-in for Windows' user32.dll under Mono: libuser32.so, with the one member the
 * library calls, SendMessage. Mono takes this file, found beside the calling DLL or on
 * LD_LIBRARY_PATH, before its own user32 mapping, which drops every message.
 * It hands the call to User32Stub.User32.SendMessage (User32Stub.dll, beside this file),
 * in the calling thread's AppDomain, which runs the target window's WndProc on that
 * window's thread and returns the message's Result.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <libgen.h>
#include <limits.h>
#include <stdio.h>
#include <string.h>
#include <mono/jit/jit.h>
#include <mono/metadata/assembly.h>
#include <mono/metadata/object.h>

int SendMessage(void *hwnd, int msg, void *wParam, void *lParam)
{
    Dl_info info;
    char self[PATH_MAX], path[PATH_MAX + 32];
    MonoObject *exc = NULL;

    if (!dladdr((void *)SendMessage, &info))
        return 0;
    snprintf(self, sizeof self, "%s", info.dli_fname);
    snprintf(path, sizeof path, "%s/User32Stub.dll", dirname(self));

    MonoAssembly *assembly = mono_domain_assembly_open(mono_domain_get(), path);
    if (!assembly)
        return 0;
    MonoClass *klass = mono_class_from_name(mono_assembly_get_image(assembly), "User32Stub", "User32");
    MonoMethod *method = klass ? mono_class_get_method_from_name(klass, "SendMessage", 4) : NULL;
    if (!method)
        return 0;

    void *args[] = { &hwnd, &msg, &wParam, &lParam };
    MonoObject *result = mono_runtime_invoke(method, NULL, args, &exc);
    if (exc || !result)
        return 0;
    return *(int *)mono_object_unbox(result);
}
