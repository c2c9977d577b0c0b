/* Stand-in for the IPAC player library (WWAPlaySDK.dll, IPAC_PLAYER_*), which decodes the camera stream of
   IPACDevNetSDK for a window. Here a port decodes each frame header (width, height, zoom) into an RGB picture,
   a checkerboard whose squares grow with the zoom, and CaptureOnePicture writes the last picture as JPEG through
   libgdiplus (Mono's System.Drawing engine). Nothing is drawn into the window. */
#include <dlfcn.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <pthread.h>

typedef struct { void *hwnd; int used, playing, w, h; unsigned char *rgb; } Port;
static Port ports[16];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

int IPAC_PLAYER_Init(void) { return 1; }
int IPAC_PLAYER_Cleanup(void) { return 1; }

int IPAC_PLAYER_GetPort(int port, void *hwnd)
{
    for (int i = 0; i < 16; i++)
        if (!ports[i].used) { ports[i].used = 1; ports[i].hwnd = hwnd; return i; }
    return -1;
}

static Port *get(int port) { return port >= 0 && port < 16 && ports[port].used ? &ports[port] : 0; }

int IPAC_PLAYER_Play(int port) { Port *p = get(port); if (p) p->playing = 1; return p != 0; }
int IPAC_PLAYER_Stop(int port) { Port *p = get(port); if (p) p->playing = 0; return p != 0; }

int IPAC_PLAYER_FreePort(int port)
{
    Port *p = get(port);
    if (!p) return 0;
    pthread_mutex_lock(&lock);
    free(p->rgb);
    memset(p, 0, sizeof *p);
    pthread_mutex_unlock(&lock);
    return 1;
}

int IPAC_PLAYER_InputData(int port, const void *buf, unsigned size)
{
    Port *p = get(port);
    const int *hdr = buf;
    if (!p || !p->playing || size < 16 || hdr[0] <= 0 || hdr[1] <= 0 || hdr[0] > 4096 || hdr[1] > 4096) return 0;
    pthread_mutex_lock(&lock);
    if (p->w != hdr[0] || p->h != hdr[1]) { p->w = hdr[0]; p->h = hdr[1]; p->rgb = realloc(p->rgb, p->w * p->h * 3); }
    int cell = 4 * hdr[2];
    for (int y = 0; y < p->h; y++)
        for (int x = 0; x < p->w; x++) {
            unsigned char *px = p->rgb + (y * p->w + x) * 3, v = ((x - p->w / 2 + 4096) / cell + (y - p->h / 2 + 4096) / cell) & 1 ? 230 : 30;
            px[0] = v; px[1] = v; px[2] = 255 - v;
        }
    pthread_mutex_unlock(&lock);
    return 1;
}

/* writes the port's last picture as a JPEG file; 1 = written */
int IPAC_PLAYER_CaptureOnePicture(int port, const char *file)
{
    static void *gdip;
    static int (*startup)(uintptr_t *, const void *, void *);
    static int (*fromScan0)(int, int, int, int, unsigned char *, void **);
    static int (*save)(void *, const uint16_t *, const void *, const void *);
    static int (*dispose)(void *);
    struct { uint32_t version; void *cb; int noThread, noCodecs; } input = { 1, 0, 0, 0 };
    static const struct { uint32_t a; uint16_t b, c; uint8_t d[8]; } jpeg = { 0x557CF401, 0x1A04, 0x11D3, { 0x9A, 0x73, 0x00, 0x00, 0xF8, 0x1E, 0xF3, 0x2E } };
    Port *p = get(port);
    int ok = 0;
    if (!p || !p->rgb || !file) return 0;
    if (!gdip) {
        uintptr_t token;
        if (!(gdip = dlopen("libgdiplus.so.0", RTLD_NOW)) && !(gdip = dlopen("libgdiplus.so", RTLD_NOW))) return 0;
        startup = dlsym(gdip, "GdiplusStartup"); fromScan0 = dlsym(gdip, "GdipCreateBitmapFromScan0");
        save = dlsym(gdip, "GdipSaveImageToFile"); dispose = dlsym(gdip, "GdipDisposeImage");
        startup(&token, &input, 0);
    }
    size_t n = strlen(file);
    uint16_t *wname = calloc(n + 1, 2);
    for (size_t i = 0; i < n; i++) wname[i] = (unsigned char)file[i];
    pthread_mutex_lock(&lock);
    void *bmp = 0;
    if (fromScan0(p->w, p->h, p->w * 3, 0x21808 /* 24bppRGB */, p->rgb, &bmp) == 0) {
        ok = save(bmp, wname, &jpeg, 0) == 0;
        dispose(bmp);
    }
    pthread_mutex_unlock(&lock);
    free(wname);
    return ok;
}
