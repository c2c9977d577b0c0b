/* Stand-in for NetLib.dll, the network SDK of the Z36N camera that Z36NPlayer opens with z36n://. The camera is
   simulated here: NET_CU_LOGIN reports NET_DEV_CB_LOGIN_OK (101) to the connection's status callback from a
   thread, with the hWnd, message and user value of the connection parameters; the capabilities query answers one
   encoder channel; NET_CU_START_PREVIEW starts a thread that hands the data callback 25 video frames a second
   (an I-frame every 25, H.264, 640x480, 4 KB) with the preview's user value. Offsets are those of the C# structs. */
#include <pthread.h>
#include <stdint.h>
#include <string.h>
#include <unistd.h>

typedef void (*STATUS_CB)(short code, void *hwnd, unsigned msg, void *user);
typedef void (*DATA_CB)(void *frame, void *user);
typedef void (*CAPS_CB)(void *caps, void *user);

typedef struct { int used; STATUS_CB status; void *hwnd, *user; unsigned msg; pthread_t login; } Conn;
typedef struct { volatile int running; DATA_CB cb; void *user; pthread_t thread; } Preview;
static Conn conns[4];
static Preview previews[4];

int NET_CU_INIT(void) { return 1; }
void NET_CU_RELEASE(void) { }

static void *login(void *arg)
{
    Conn *c = arg;
    usleep(100000);
    c->status(101, c->hwnd, c->msg, c->user);
    return 0;
}

int NET_CU_LOGIN(const unsigned char *param, void **conn)
{
    if (!param[0] || !param[66]) return 0;                      /* IpAddr, UserName */
    for (int i = 1; i < 4; i++) {
        Conn *c = &conns[i];
        if (c->used) continue;
        c->used = 1;
        memcpy(&c->user, param + 176, sizeof(void *));
        memcpy(&c->hwnd, param + 192, sizeof(void *));
        memcpy(&c->msg, param + 200, sizeof(unsigned));
        memcpy(&c->status, param + 208, sizeof(void *));
        *conn = c;
        if (c->status) pthread_create(&c->login, 0, login, c);
        return 1;
    }
    return 0;
}

int NET_CU_GET_DEV_SERVICE_PORT(Conn *c, const void *param) { return c && c->used; }
int NET_CU_SET_PARAM(Conn *c, const void *param) { return c && c->used; }

int NET_CU_GET_DEV_CAPABILITIES(Conn *c, const unsigned char *param)
{
    unsigned char caps[112] = {0};
    void *user; CAPS_CB cb;
    if (!c || !c->used) return 0;
    memcpy(&user, param, sizeof user);
    memcpy(&cb, param + 8, sizeof cb);
    memcpy(caps, "Z36N", 4);
    caps[33] = 1;                                                 /* EncChnCount */
    if (cb) cb(caps, user);
    return 1;
}

static void *preview(void *arg)
{
    Preview *p = arg;
    static unsigned char data[4096];
    unsigned char frame[40] = {0};
    void *dat = data;
    for (short no = 0; p->running; no++) {
        memset(frame, 0, 24);
        memcpy(frame, &no, 2);                                    /* No; EncodeType 0 = H264 */
        int ts = no * 40; memcpy(frame + 4, &ts, 4);
        frame[8] = no % 25 ? 2 : 1;                               /* Type: P or I */
        short w = 640, h = 480; memcpy(frame + 12, &w, 2); memcpy(frame + 14, &h, 2);
        int size = sizeof data; memcpy(frame + 20, &size, 4);
        memcpy(frame + 24, &dat, sizeof dat);
        data[0] = (unsigned char)no;
        p->cb(frame, p->user);
        usleep(40000);
    }
    return 0;
}

int NET_CU_START_PREVIEW(Conn *c, const unsigned char *param, void **id)
{
    if (!c || !c->used) return 0;
    for (int i = 1; i < 4; i++) {
        Preview *p = &previews[i];
        if (p->running) continue;
        memcpy(&p->user, param + 16, sizeof(void *));
        memcpy(&p->cb, param + 24, sizeof(void *));
        if (!p->cb) return 0;
        p->running = 1;
        pthread_create(&p->thread, 0, preview, p);
        *id = p;
        return 1;
    }
    return 0;
}

int NET_CU_STOP_PREVIEW(Conn *c, Preview *p)
{
    if (!p || !p->running) return 0;
    p->running = 0;
    pthread_join(p->thread, 0);
    return 1;
}
