/* Stand-in for hivintek-netsdk.dll, the network SDK of the Hivintek infrared camera that InfraredCameraPlayer
   opens with ifc://. The camera is simulated here: a 640x480 temperature field (0.1 degC units, warmer to the
   lower right) that point and statistics queries read, a colour-bar setting, record and snap switches, and a
   stream of frames (type I-frame, 16-byte header: width, height, colour bar, sequence, padded to 4 KB) that
   Tools' decoder turns into a picture. */
#include <string.h>
#include <unistd.h>

#define W 640
#define H 480
typedef struct { int magic, type, length, width, height, fps, ch, seconds, ticks; void *dat; } FRAME;
typedef struct { short min_x, min_y, max_x, max_y; unsigned min_gray, max_gray, avg_gray; int min_temp, max_temp, avg_temp; } TEMP_STAT;

static int colorbar = 3, recording, snaps, seq;
static int frame[1024];

static int temp(int x, int y) { return 200 + (x + y) / 4; }

int HVT_Init(void) { return 0; }
int HVT_Login(const char *ip, int port, const char *user, const char *pwd) { return ip && *ip && user && *user && pwd ? 1 : 0; }
int HVT_Logout(int h) { return 0; }
int HVT_SetDateTime(int h, const int *dt) { return dt[0] >= 1970 ? 0 : -1; }

int HVT_DetectorGetConf(int h, int *conf) { memset(conf, 0, 27 * sizeof(int)); conf[3] = colorbar; return 0; }
int HVT_DetectorSetConf(int h, int key, int value) { if (key == 3) colorbar = value; return 0; }

int HVT_GetRecStatus(int h, int source) { return recording; }
int HVT_Record(int h, int type, int action) { recording = action == 0; return 0; }
int HVT_Snap(int h, int type) { snaps++; return 0; }

int HVT_GetCameraResolution(int h, int *w, int *hh, int timeout) { *w = W; *hh = H; return 1; }

int HVT_StreamConnect(int h, int source, int audio) { return h > 0 ? 1 : 0; }
int HVT_StreamDisconnect(int s) { return 0; }

int HVT_GetStreamFrame(int s, int block, FRAME *f)
{
    if (s <= 0) return -1;
    usleep(40000);
    frame[0] = W; frame[1] = H; frame[2] = colorbar; frame[3] = seq++;
    f->magic = 0x33CCAA33; f->type = 0; f->length = sizeof frame; f->width = W; f->height = H;
    f->fps = 25; f->ch = 0; f->seconds = seq / 25; f->ticks = seq % 25 * 40; f->dat = frame;
    return 0;
}

int HVT_FreeStreamFrame(int s, FRAME *f) { return 0; }

int HVT_GetPointTempFromCamera(int h, const int *p, float *t, int *gray, int timeout)
{
    if (h <= 0 || p[0] < 0 || p[1] < 0 || p[0] >= W || p[1] >= H) return 0;
    *t = temp(p[0], p[1]) / 10.0f;
    *gray = temp(p[0], p[1]) - 200;
    return 1;
}

int HVT_GetTempStatFromCamera(int h, TEMP_STAT *s, int timeout)
{
    if (h <= 0) return 0;
    long long sum = 0;
    s->min_temp = 1 << 30; s->max_temp = -(1 << 30);
    for (int y = 0; y < H; y++)
        for (int x = 0; x < W; x++) {
            int t = temp(x, y);
            sum += t;
            if (t < s->min_temp) { s->min_temp = t; s->min_x = x; s->min_y = y; }
            if (t > s->max_temp) { s->max_temp = t; s->max_x = x; s->max_y = y; }
        }
    s->avg_temp = (int)(sum / (W * H));
    s->min_gray = s->min_temp - 200; s->max_gray = s->max_temp - 200; s->avg_gray = s->avg_temp - 200;
    return 1;
}
