/* 桩：Windows 的 user32.dll 在 Mono 下的替身（stand-in），不是真正的 user32。
   只有 Form1 调用的两个函数：ReleaseCapture 返回真；SendMessage 把四个参数打印到 stderr，返回 0，不移动窗口。
   编译：gcc -shared -fPIC -o libuser32.so user32.c（Mono 把 "user32.dll" 解析为 libuser32.so） */
#include <stdio.h>

int ReleaseCapture(void)
{
    return 1;
}

int SendMessage(void *hwnd, int wMsg, int wParam, int lParam)
{
    fprintf(stderr, "SendMessage(%p, 0x%x, 0x%x, %d)\n", hwnd, wMsg, wParam, lParam);
    return 0;
}
