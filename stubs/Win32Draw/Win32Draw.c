/* Stand-in for the user32/gdi32 calls Mono lacks that InfraredCameraPlayer draws its frames with (GetDC,
   ReleaseDC, GetClientRect, StretchDIBits). A window handle under Mono is an X11 window id: the "DC" is that id,
   the client rectangle is the X window's size, and StretchDIBits scales the 24-bit DIB into it with XPutImage.
   libX11 is opened at run time; without a display the calls still answer (size 0, nothing drawn).
   InfraredCameraPlayer.exe.config maps User32.dll, user32 and gdi32.dll to this library. */
#include <dlfcn.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>

typedef struct { int left, top, right, bottom; } RECT;
typedef struct { uint32_t size; int32_t width, height; uint16_t planes, bitCount; } BITMAPINFOHEADER;

static void *dpy, *image;
static uint32_t *pixels;
static int imgW, imgH;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int (*xGetGeometry)(void *, unsigned long, unsigned long *, int *, int *, unsigned *, unsigned *, unsigned *, unsigned *);
static void *(*xCreateImage)(void *, void *, unsigned, int, int, char *, unsigned, unsigned, int, int);
static int (*xPutImage)(void *, unsigned long, void *, void *, int, int, int, int, unsigned, unsigned);
static int (*xFlush)(void *);
static void *(*xDefaultVisual)(void *, int);
static void *(*xDefaultGC)(void *, int);
static int (*xDefaultScreen)(void *);

static int open_display(void)
{
    static int tried;
    if (!tried) {
        tried = 1;
        void *x = dlopen("libX11.so.6", RTLD_NOW);
        void *(*xOpenDisplay)(const char *) = x ? dlsym(x, "XOpenDisplay") : 0;
        if (!xOpenDisplay) return 0;
        xGetGeometry = dlsym(x, "XGetGeometry"); xCreateImage = dlsym(x, "XCreateImage");
        xPutImage = dlsym(x, "XPutImage"); xFlush = dlsym(x, "XFlush");
        xDefaultVisual = dlsym(x, "XDefaultVisual"); xDefaultGC = dlsym(x, "XDefaultGC"); xDefaultScreen = dlsym(x, "XDefaultScreen");
        dpy = xOpenDisplay(0);
    }
    return dpy != 0;
}

void *GetDC(void *hwnd) { return hwnd; }
int ReleaseDC(void *hwnd, void *hdc) { return 1; }

int GetClientRect(void *hwnd, RECT *r)
{
    unsigned long root; int x, y; unsigned w = 0, h = 0, border, depth;
    pthread_mutex_lock(&lock);
    int ok = open_display() && xGetGeometry(dpy, (unsigned long)hwnd, &root, &x, &y, &w, &h, &border, &depth);
    pthread_mutex_unlock(&lock);
    r->left = r->top = 0; r->right = w; r->bottom = h;
    return ok;
}

int StretchDIBits(void *hdc, int xd, int yd, int wd, int hd, int xs, int ys, int ws, int hs,
                  const unsigned char *bits, const BITMAPINFOHEADER *info, unsigned usage, unsigned rop)
{
    if (wd <= 0 || hd <= 0 || ws <= 0 || hs <= 0 || info->bitCount != 24) return 0;
    int srcW = info->width, srcH = info->height < 0 ? -info->height : info->height, stride = (srcW * 3 + 3) & ~3;
    pthread_mutex_lock(&lock);
    if (!open_display()) { pthread_mutex_unlock(&lock); return 0; }
    if (wd != imgW || hd != imgH) {
        imgW = wd; imgH = hd;
        pixels = malloc((size_t)wd * hd * 4);   /* the previous image stays allocated: sizes change rarely */
        image = xCreateImage(dpy, xDefaultVisual(dpy, xDefaultScreen(dpy)), 24, 2 /* ZPixmap */, 0, (char *)pixels, wd, hd, 32, 0);
    }
    for (int y = 0; y < hd; y++) {
        int sy = ys + y * hs / hd;
        if (info->height > 0) sy = srcH - 1 - sy;
        for (int x = 0; x < wd; x++) {
            const unsigned char *p = bits + sy * stride + (xs + x * ws / wd) * 3;
            pixels[y * wd + x] = p[2] << 16 | p[1] << 8 | p[0];
        }
    }
    xPutImage(dpy, (unsigned long)hdc, xDefaultGC(dpy, xDefaultScreen(dpy)), image, 0, 0, xd, yd, wd, hd);
    xFlush(dpy);
    pthread_mutex_unlock(&lock);
    return hd;
}
