/* Stand-in for GsfPlay.dll, the Z36N player library. A play instance takes the "GsfF" frames Z36NPlayer builds
   from NetLib's frames, checks the header (tag, I/P/A type, size) and, once it has had an I-frame, counts each
   video frame as shown and calls the registered draw callback with the instance's window and picture size
   (read from the frame's video head). Nothing is drawn. */
#include <stdint.h>
#include <string.h>

typedef void (*DRAW_CB)(void *hdc, int width, int height, void *user);
typedef struct { int used, playing, gotI, frames; void *hwnd, *user; DRAW_CB draw; } Play;
static Play plays[8];

int GsfPlayInitPlayLib(void) { return 0; }
int GsfPlayDeinitPlayLib(void) { return 0; }

unsigned GsfPlayCreatePlayInstance(int type)
{
    for (unsigned i = 1; i < 8; i++)
        if (!plays[i].used) { memset(&plays[i], 0, sizeof plays[i]); plays[i].used = 1; return i; }
    return 0;
}

static Play *get(unsigned id) { return id > 0 && id < 8 && plays[id].used ? &plays[id] : 0; }

int GsfPlayDestroyPlayInstance(unsigned id) { Play *p = get(id); if (!p) return -1; p->used = 0; return 0; }
int GsfPlaySetPlayWnd(unsigned id, void *hwnd) { Play *p = get(id); if (!p) return -1; p->hwnd = hwnd; return 0; }
int GsfPlayStartPlay(unsigned id) { Play *p = get(id); if (!p) return -1; p->playing = 1; return 0; }
int GsfPlayStopPlay(unsigned id) { Play *p = get(id); if (!p) return -1; p->playing = 0; return 0; }
int GsfPlayRegisterDrawFun(unsigned id, DRAW_CB draw, void *user) { Play *p = get(id); if (!p) return -1; p->draw = draw; p->user = user; return 0; }

int GsfPlayInputNetFrame(unsigned id, const unsigned char *buf, int size)
{
    Play *p = get(id);
    uint32_t frameSize;
    if (!p || !p->playing || size < 40 || memcmp(buf, "GsfF", 4)) return -1;
    memcpy(&frameSize, buf + 12, 4);
    if (40 + (int)frameSize > size) return -1;
    if (buf[4] == 'A') return 0;
    if (buf[4] == 'I') p->gotI = 1;
    if (!p->gotI) return 0;
    p->frames++;
    if (p->draw) {
        int16_t w, h;                                            /* GsfVideoHead in Head@32: width, height */
        memcpy(&w, buf + 32, 2); memcpy(&h, buf + 34, 2);
        p->draw(p->hwnd, w, h, p->user);
    }
    return 0;
}
