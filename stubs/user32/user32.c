/*
 * Stand-in for the two functions of Windows' user32.dll that the Atualizacao library calls, for
 * running it under Mono off Windows (Atualizacao.dll.config maps user32.dll to libUser32.so).
 * There are no Windows edit controls nor a Windows cursor here:
 *   SendMessage does nothing and returns 0;
 *   GetCursorInfo returns FALSE, so a screen capture goes on without a cursor.
 */
#include <stdint.h>

intptr_t SendMessage(void *janela, uint32_t mensagem, intptr_t wParam, void *lParam)
{
    return 0;
}

int32_t GetCursorInfo(void *cursor)
{
    return 0;
}
