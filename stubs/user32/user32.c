/* Stand-in for Windows' user32 window calls (SetWindowSize's DllImport): built as "user32.dll" so .NET finds it on Linux;
   it records the last ShowWindow command instead of changing a window. */
#include <stdio.h>

static int last_command = -1;
static int window_handle;

void *GetForegroundWindow(void)
{
    return &window_handle;
}

int ShowWindow(void *hwnd, int cmd)
{
    (void)hwnd;
    last_command = cmd;
    printf("[user32] ShowWindow(%d)\n", cmd);
    fflush(stdout);
    return 1;
}

int LastShowWindowCommand(void)
{
    return last_command;
}
