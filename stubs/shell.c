/* A plain stand-in for the Windows shell, which these machines lack: Mono loads it for user32.dll
 * (as libuser32.so) and shell32.dll (as libshell32.so). It keeps the desktop toolbar bookkeeping
 * that the ticker asks of the shell: RegisterWindowMessageA and SHAppBarMessage. It sends no
 * notifications and no other bars share the screen, so every proposed rectangle is granted.
 * Build: cc -shared -fPIC -o libuser32.so shell.c && cp libuser32.so libshell32.so
 */
#include <stdint.h>
#include <string.h>

typedef struct {
	unsigned int cbSize;
	void *hWnd;
	unsigned int uCallbackMessage;
	unsigned int uEdge;
	int left, top, right, bottom;
	intptr_t lParam;
} APPBARDATA;

enum { ABM_NEW = 0, ABM_REMOVE = 1 };
#define MAX_NAMES 64
#define MAX_BARS 16

static char names[MAX_NAMES][128];
static int name_count;
static void *bars[MAX_BARS];

/* The same id in 0xC000..0xFFFF for the same string. */
unsigned int RegisterWindowMessageA(const char *name)
{
	int i;
	for (i = 0; i < name_count; i++)
		if (strcmp(names[i], name) == 0)
			return 0xC000 + i;
	if (name_count == MAX_NAMES || strlen(name) >= sizeof names[0])
		return 0;
	strcpy(names[name_count], name);
	return 0xC000 + name_count++;
}

static int find_bar(void *hWnd)
{
	int i;
	for (i = 0; i < MAX_BARS; i++)
		if (bars[i] == hWnd)
			return i;
	return -1;
}

uintptr_t SHAppBarMessage(unsigned int message, APPBARDATA *data)
{
	int i;
	switch (message) {
	case ABM_NEW:
		if (data->hWnd == NULL || find_bar(data->hWnd) >= 0 || (i = find_bar(NULL)) < 0)
			return 0;
		bars[i] = data->hWnd;
		return 1;
	case ABM_REMOVE:
		if ((i = find_bar(data->hWnd)) >= 0)
			bars[i] = NULL;
		return 1;
	default:	/* query and set position grant the proposed rectangle; the rest succeed */
		return 1;
	}
}
