/* Stand-in for IPACDevNetSDK.dll, the network SDK of the IPAC (SYLANEX) camera that GalreNix opens with ehc://.
   The camera is simulated here: a login gives a user id, RealPlay starts a thread that sends 25 frames a second
   to the stream callback with the caller's user pointer, and PTZ zoom commands change the zoom the frames carry.
   A frame is a 16-byte header (width, height, zoom, sequence) padded to 2048 bytes. */
#include <pthread.h>
#include <string.h>
#include <unistd.h>

typedef int (*STREAM_CALLBACK)(int realHandle, unsigned type, void *buf, unsigned size, void *user);

typedef struct { pthread_t thread; volatile int running; STREAM_CALLBACK cb; void *user; int userId; } Play;

static Play plays[8];
static volatile int zoom[8], zoomDir[8];
static int nextUser = 1;

int IPAC_DEV_Init(void) { return 1; }
int IPAC_DEV_Cleanup(void) { return 1; }

int IPAC_DEV_Login(const char *ip, int port, const char *user, const char *pwd, int relay)
{
    if (!ip || !*ip || !user || !*user || !pwd) return 0;
    int id = nextUser++ % 7 + 1;
    zoom[id] = 1; zoomDir[id] = 0;
    return id;
}

int IPAC_DEV_Logout(int userId) { return userId > 0; }

static void *stream(void *arg)
{
    Play *p = arg;
    int frame[512] = {0};
    for (int seq = 0; p->running; seq++) {
        int z = zoom[p->userId] += zoomDir[p->userId];
        if (z < 1) zoom[p->userId] = z = 1;
        frame[0] = 320; frame[1] = 240; frame[2] = z; frame[3] = seq;
        p->cb((int)(p - plays), 1, frame, sizeof frame, p->user);
        usleep(40000);
    }
    return 0;
}

int IPAC_DEV_RealPlay(int userId, void *clientInfo, STREAM_CALLBACK cb, void *user, int blocked)
{
    for (int h = 1; h < 8; h++) {
        Play *p = &plays[h];
        if (p->running) continue;
        p->cb = cb; p->user = user; p->userId = userId; p->running = 1;
        pthread_create(&p->thread, 0, stream, p);
        return h;
    }
    return 0;
}

int IPAC_DEV_StopRealPlay(int h)
{
    if (h <= 0 || h >= 8 || !plays[h].running) return 0;
    plays[h].running = 0;
    pthread_join(plays[h].thread, 0);
    return 1;
}

/* command 11 zoom in, 12 zoom out; stop = 1 ends the move */
int IPAC_DEV_PTZControlWithSpeed_Other(int userId, int command, int stop, int speed)
{
    if (userId <= 0 || userId >= 8) return 0;
    zoomDir[userId] = stop ? 0 : command == 11 ? 1 : command == 12 ? -1 : 0;
    return 1;
}
