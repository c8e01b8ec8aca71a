/*
 * Stand-in for Windows: the DLLs that DrabeDor.PInvoke's UnsafeNative classes bind (gdi32, user32,
 * kernel32, shell32, shfolder, winspool, advapi32) as one shared library, libwin32.so, which
 * DrabeDor.PInvoke.dll.config maps each DLL name to under Mono. Rectangle, MulDiv, string and
 * memory calls do the real work; window, drawing, clipboard, shell, folder, registry and version
 * calls answer success with plain values; DeviceCapabilitiesA stands in for one printer.
 * Handles and pointers come and go as int, as the wrappers carry them.
 */
#define _GNU_SOURCE
#include <limits.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <sys/mman.h>

#ifndef MAP_32BIT
#define MAP_32BIT 0
#endif

typedef struct { int left, top, right, bottom; } RECT;
typedef struct { int x, y; } POINT;
typedef struct { int size, major, minor, build, platform; char csdVersion[128]; } OSVERSIONINFO;

/* A call that answers success, or a handle, and does nothing else. */
#define ANSWER(name, value) int name() { return value; }

/* gdi32 */
ANSWER(Arc, 1) ANSWER(BitBlt, 1) ANSWER(CloseEnhMetaFile, 1) ANSWER(CreateCompatibleBitmap, 1)
ANSWER(CreateCompatibleDC, 1) ANSWER(CreateDIBitmap, 1) ANSWER(CreateEnhMetaFileA, 1) ANSWER(CreateFontA, 1)
ANSWER(CreatePen, 1) ANSWER(CreateSolidBrush, 1) ANSWER(DeleteDC, 1) ANSWER(DeleteEnhMetaFile, 1)
ANSWER(DeleteObject, 1) ANSWER(Ellipse, 1) ANSWER(GetDeviceCaps, 96) ANSWER(GetPixel, 0)
ANSWER(GetStockObject, 1) ANSWER(LineTo, 1) ANSWER(MoveToEx, 1) ANSWER(Polygon, 1) ANSWER(Rectangle, 1)
ANSWER(SelectObject, 1) ANSWER(SetBkMode, 1) ANSWER(SetMapMode, 1) ANSWER(SetPixelV, 1) ANSWER(SetROP2, 1)
ANSWER(SetTextAlign, 0) ANSWER(TextOutA, 1)

int GetDIBits(int hdc, int bitmap, int startScan, int numScans) { return numScans; }

int SetPixel(int hdc, int x, int y, int color) { return color; }

int GetTextExtentPoint32A(int hdc, const char *text, int count, POINT *size)
{
	size->x = count * 8;
	size->y = 16;
	return 1;
}

/* user32 */
ANSWER(DrawTextW, 16) ANSWER(CallWindowProcA, 0) ANSWER(CloseClipboard, 1) ANSWER(DrawFocusRect, 1)
ANSWER(EmptyClipboard, 1) ANSWER(FillRect, 1) ANSWER(GetSysColor, 0xFFFFFF) ANSWER(InvalidateRect, 1)
ANSWER(MoveWindow, 1) ANSWER(OpenClipboard, 1) ANSWER(RegisterWindowMessageA, 0xC000) ANSWER(ReleaseCapture, 1)
ANSWER(ScreenToClient, 1) ANSWER(SendMessageA, 0) ANSWER(SetCapture, 0) ANSWER(SetWindowLongA, 0)
ANSWER(SetWindowPos, 1) ANSWER(UpdateWindow, 1)

int SetClipboardData(int format, int mem) { return mem; }

int GetCursorPos(POINT *point)
{
	point->x = point->y = 0;
	return 1;
}

int GetClientRect(int hwnd, RECT *rect)
{
	*rect = (RECT){ 0, 0, 640, 480 };
	return 1;
}

int GetWindowRect(int hwnd, RECT *rect) { return GetClientRect(hwnd, rect); }

static int IsRectEmpty(const RECT *rect) { return rect->right <= rect->left || rect->bottom <= rect->top; }

int SetRectEmpty(RECT *rect)
{
	*rect = (RECT){ 0, 0, 0, 0 };
	return 1;
}

int InflateRect(RECT *rect, int x, int y)
{
	rect->left -= x;
	rect->top -= y;
	rect->right += x;
	rect->bottom += y;
	return 1;
}

/* The right and bottom edges lie outside the rectangle. */
int PtInRect(const RECT *rect, int x, int y)
{
	return x >= rect->left && x < rect->right && y >= rect->top && y < rect->bottom;
}

int IntersectRect(RECT *dest, const RECT *a, const RECT *b)
{
	RECT r = { a->left > b->left ? a->left : b->left, a->top > b->top ? a->top : b->top,
		a->right < b->right ? a->right : b->right, a->bottom < b->bottom ? a->bottom : b->bottom };
	if (IsRectEmpty(&r))
		return !SetRectEmpty(dest);
	*dest = r;
	return 1;
}

int UnionRect(RECT *dest, const RECT *a, const RECT *b)
{
	if (IsRectEmpty(a) && IsRectEmpty(b))
		return !SetRectEmpty(dest);
	if (IsRectEmpty(a) || IsRectEmpty(b)) {
		*dest = IsRectEmpty(a) ? *b : *a;
		return 1;
	}
	*dest = (RECT){ a->left < b->left ? a->left : b->left, a->top < b->top ? a->top : b->top,
		a->right > b->right ? a->right : b->right, a->bottom > b->bottom ? a->bottom : b->bottom };
	return 1;
}

/* kernel32 */
int GetModuleFileNameA(int module, char *fileName, int size)
{
	ssize_t length = readlink("/proc/self/exe", fileName, size - 1);
	if (length < 0)
		return 0;
	fileName[length] = '\0';
	return (int)length;
}

int GetVersionExA(OSVERSIONINFO *info)
{
	info->major = 10;
	info->minor = 0;
	info->build = 19045;
	info->platform = 2;
	return 1;
}

/* 64-bit product, rounded half away from zero; -1 for a zero denominator or an overflow. */
int MulDiv(int number, int numerator, int denominator)
{
	long long product = (long long)number * numerator, magnitude;
	if (denominator == 0)
		return -1;
	magnitude = (llabs(product) + llabs(denominator) / 2) / llabs(denominator);
	if (magnitude > INT_MAX)
		return -1;
	return (int)((product < 0) != (denominator < 0) ? -magnitude : magnitude);
}

/* The block's size stands in the 16 bytes before it. The block lies below 2 GiB, so the int that
   the wrappers carry holds its address; it is both the handle and the locked pointer. */
int GlobalAlloc(int flags, int bytes)
{
	size_t size = 16 + (size_t)bytes;
	char *block = mmap((void *)0x10000000, size, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_32BIT, -1, 0);
	if (block == MAP_FAILED)
		return 0;
	if ((uintptr_t)block + size > INT_MAX) {
		munmap(block, size);
		return 0;
	}
	*(size_t *)block = size;
	return (int)(intptr_t)(block + 16);
}

int GlobalLock(int mem) { return mem; }

int GlobalUnlock(int mem) { return 0; }

int GlobalFree(int mem)
{
	char *block = (char *)(intptr_t)mem - 16;
	return munmap(block, *(size_t *)block) == 0 ? 0 : mem;
}

int lstrcatA(char *a, const char *b) { return (int)(intptr_t)strcat(a, b); }

int lstrcpyA(char *a, const char *b) { return (int)(intptr_t)strcpy(a, b); }

void RtlMoveMemory(void *dest, const void *source, int length) { memmove(dest, source, (size_t)length); }

/* shell32, shfolder: the folder is the home folder. */
static int CopyHome(char *path)
{
	const char *home = getenv("HOME");
	strcpy(path, home ? home : "/");
	return 1;
}

ANSWER(SHBrowseForFolder, 1) ANSWER(ShellExecuteA, 33)

int SHGetPathFromIDList(int idList, char *path) { return CopyHome(path); }

int SHGetFolderPathA(int owner, int folder, int token, int reserved, char *path) { return !CopyHome(path); }

/* advapi32 */
int RegCreateKeyA(int key, const char *subKey, int *result)
{
	*result = 1;
	return 0;
}

ANSWER(RegSetValueA, 0)

/* winspool: one printer, its paper names in slots of 64 characters, its bin names in slots of 24,
   and its paper sizes as points in tenths of a millimetre. */
static const char *paperNames[] = { "Letter", "Legal", "A4" };
static const POINT paperSizes[] = { { 2159, 2794 }, { 2159, 3556 }, { 2100, 2970 } };
static const char *binNames[] = { "Automatically Select", "Envelope Feeder (Manual)", "Manual Feed" };

static int WriteNames(char *output, const char **names, int count, int slot)
{
	for (int i = 0; output && i < count; i++)
		strncpy(output + i * slot, names[i], slot);
	return count;
}

int DeviceCapabilitiesA(const char *device, const char *port, int capability, void *output, const void *devMode)
{
	switch (capability) {
	case 3: /* DC_PAPERSIZE */
		if (output)
			memcpy(output, paperSizes, sizeof paperSizes);
		return 3;
	case 12: /* DC_BINNAMES */
		return WriteNames(output, binNames, 3, 24);
	case 16: /* DC_PAPERNAMES */
		return WriteNames(output, paperNames, 3, 64);
	}
	return 0;
}
