/* Stand-in for user32.dll, which only Windows has: the six functions that foreground.cs imports,
 * doing just enough for foreground.SetForegroundWindowEx to run. It keeps the foreground window
 * itself; every window belongs to the calling thread. Built as libuser32.dll.so, where Mono looks. */
#define _GNU_SOURCE
#include <stdint.h>
#include <unistd.h>
#include <sys/syscall.h>

static void *foreground = 0;

int SetForegroundWindow(void *hWnd) { foreground = hWnd; return 1; }

void *GetForegroundWindow(void) { return foreground; }

int AttachThreadInput(void *idAttach, void *idAttachTo, int fAttach) { return 1; }

void *GetWindowThreadProcessId(void *hwnd, uint32_t *lpdwProcessId)
{
    if (lpdwProcessId) *lpdwProcessId = (uint32_t)getpid();
    return (void *)(intptr_t)syscall(SYS_gettid);
}

int ShowWindowAsync(void *hWnd, int nCmdShow) { return 1; }

int IsIconic(void *hWnd) { return 0; }
