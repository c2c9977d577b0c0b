/* Stand-in for Tools.dll, the Hivintek decoder library (HVT_Create*Decoder, HVT_Decode*Stream, HVT_CopyRGBData).
   A decoder reads the frame header the hivintek-netsdk stand-in sends (width, height, colour bar) and renders the
   camera's temperature field into 24-bit BGR with the colour bar's palette; CopyRGBData hands out the last picture. */
#include <pthread.h>
#include <stdlib.h>
#include <string.h>

typedef struct { int used, w, h, frames; unsigned char *rgb; } Dec;
static Dec decs[8];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

int HVT_ToolsInit(void) { return 1; }

static int create(int w, int h)
{
    for (int i = 1; i < 8; i++)
        if (!decs[i].used) { decs[i] = (Dec){ 1, w, h, 0, calloc(w * h, 3) }; return i; }
    return -1;
}

int HVT_CreateH264Decoder(int w, int h, int frames, int bpp) { return create(w, h); }
int HVT_CreateH265Decoder(int w, int h, int frames, int bpp) { return create(w, h); }
int HVT_CreateJpegDecoder(int w, int h, int frames, int bpp) { return create(w, h); }

static Dec *get(int d) { return d > 0 && d < 8 && decs[d].used ? &decs[d] : 0; }

int HVT_DestroyDecoder(int d)
{
    Dec *dec = get(d);
    if (!dec) return -1;
    pthread_mutex_lock(&lock);
    free(dec->rgb);
    memset(dec, 0, sizeof *dec);
    pthread_mutex_unlock(&lock);
    return 0;
}

static int decode(int d, const int *data, int length)
{
    Dec *dec = get(d);
    if (!dec || length < 16 || data[0] != dec->w || data[1] != dec->h) return -1;
    int bar = data[2];
    pthread_mutex_lock(&lock);
    for (int y = 0; y < dec->h; y++)
        for (int x = 0; x < dec->w; x++) {
            int g = (x + y) * 255 / (dec->w + dec->h);   /* the field's temperature as gray */
            unsigned char *px = dec->rgb + (y * dec->w + x) * 3;
            px[0] = bar % 2 ? 255 - g : g;               /* B */
            px[1] = (g * (bar + 1)) & 255;               /* G */
            px[2] = bar ? g : 128;                       /* R */
        }
    dec->frames++;
    pthread_mutex_unlock(&lock);
    return 0;
}

int HVT_DecodeH264Stream(int d, const int *data, int length, int ptsH, int ptsL) { return decode(d, data, length); }
int HVT_DecodeH265Stream(int d, const int *data, int length, int ptsH, int ptsL) { return decode(d, data, length); }
int HVT_DecodeJpegStream(int d, const int *data, int length, int ptsH, int ptsL) { return decode(d, data, length); }

/* copies the last picture; returns its size in bytes, 0 while nothing is decoded */
int HVT_CopyRGBData(int d, unsigned char *out, int w, int h, int stride, int *ptsH, int *ptsL)
{
    Dec *dec = get(d);
    int n = 0;
    pthread_mutex_lock(&lock);
    if (dec && dec->frames && w == dec->w && h == dec->h) {
        for (int y = 0; y < h; y++) memcpy(out + y * stride, dec->rgb + y * w * 3, w * 3);
        n = w * h * 3;
    }
    pthread_mutex_unlock(&lock);
    return n;
}
