/* Stand-in for LCAudioThrDll.dll, the native SDK of the network loudspeaker (a device this project can't have),
   called by 015's LoudSpeakerControlViewModel through Managers/LCAudioThrDll.cs. It keeps a player per parameter
   block: the file (or memory buffer) given to lc_init is measured from its WAV header, lc_play runs a clock over that
   duration (pause, continue, seek, stop, wait, volume), sound-card/stream sources run until stopped, lc_addip/delip
   keep the unicast receivers (lc_receivers lists them). No sound leaves the machine, and the end-of-play window
   message (WM_MSG_COMPLETED to hWnd) is not posted: a library on Linux can't post to a WinForms window. */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef struct {                 /* same layout as Managers/LCAudioStructs.cs _PlayParam */
    uint32_t hWnd; int32_t Priority, CastMode; uint32_t IP; int32_t MultiGroup, Volume, Treble, Treble_En, Bass, Bass_En;
    int16_t SourceType, OptionByte; int32_t DeviceID, nChannels, nSamplesPerSec; uint8_t MuxName[64];
    void *AudioBuf; int32_t AudioBufferLength;
} PlayParam;
typedef struct { int32_t Duration, SampleRate; } FileInfo;

typedef struct {
    PlayParam param;
    pthread_t thread; int running, paused, stop, status, lastError, duration, position, ips;
    pthread_mutex_t lock;
} Player;

static int wav_info(const uint8_t *b, long n, FileInfo *fi)
{
    if (n < 44 || memcmp(b, "RIFF", 4) || memcmp(b + 8, "WAVE", 4)) return -1;
    uint32_t rate = b[24] | b[25] << 8 | b[26] << 16 | (uint32_t)b[27] << 24;
    uint32_t bytesPerSec = b[28] | b[29] << 8 | b[30] << 16 | (uint32_t)b[31] << 24;
    for (long i = 12; i + 8 <= n;) {
        uint32_t size = b[i + 4] | b[i + 5] << 8 | b[i + 6] << 16 | (uint32_t)b[i + 7] << 24;
        if (!memcmp(b + i, "data", 4) && bytesPerSec) {
            fi->SampleRate = rate; fi->Duration = (int32_t)((uint64_t)size * 1000 / bytesPerSec); return 0;
        }
        i += 8 + size + (size & 1);
    }
    return -1;
}

int lc_get_fileinfo(const char *filename, FileInfo *fi)
{
    FILE *f = fopen(filename, "rb");
    if (!f) return -1;
    uint8_t head[4096]; long n = (long)fread(head, 1, sizeof head, f); fclose(f);
    return wav_info(head, n, fi);
}

PlayParam *lc_play_getmem(void)
{
    Player *p = calloc(1, sizeof(Player));
    pthread_mutex_init(&p->lock, NULL);
    return &p->param;
}

int lc_wait(PlayParam *pp)
{
    Player *p = (Player *)pp;
    if (p->running) pthread_join(p->thread, NULL);
    p->running = 0;
    return 0;
}

int lc_play_freemem(PlayParam *pp) { lc_wait(pp); free(pp); return 0; }

int lc_init(const char *filename, PlayParam *pp)
{
    Player *p = (Player *)pp; FileInfo fi = { -1, 0 };
    if (p->param.SourceType == 0 && lc_get_fileinfo(filename, &fi)) { p->lastError = 1; return -1; }
    if (p->param.SourceType == 2 && wav_info(p->param.AudioBuf, p->param.AudioBufferLength, &fi)) { p->lastError = 2; return -1; }
    p->duration = fi.Duration; p->position = 0; p->status = 0; p->lastError = 0;
    return 0;
}

static void *clock_run(void *arg)
{
    Player *p = arg;
    for (;;) {
        usleep(20000);
        pthread_mutex_lock(&p->lock);
        if (!p->paused) p->position += 20;
        int done = p->stop || (p->duration >= 0 && p->position >= p->duration);
        if (done) p->status = 0;
        pthread_mutex_unlock(&p->lock);
        if (done) return NULL;
    }
}

static int plays;

/* returns the play's id (> 0), which the completion message would carry; 0 when it can't start */
int lc_play(PlayParam *pp)
{
    Player *p = (Player *)pp;
    lc_wait(pp);
    p->stop = 0; p->paused = 0; p->status = 1; p->running = 1;
    if (pthread_create(&p->thread, NULL, clock_run, p)) { p->running = 0; return 0; }
    return __sync_add_and_fetch(&plays, 1);
}

static int set(PlayParam *pp, int *field, int value)
{
    Player *p = (Player *)pp;
    pthread_mutex_lock(&p->lock); *field = value; pthread_mutex_unlock(&p->lock);
    return 0;
}

int lc_stop(PlayParam *pp) { Player *p = (Player *)pp; set(pp, &p->stop, 1); return lc_wait(pp); }
int lc_pause(PlayParam *pp) { Player *p = (Player *)pp; set(pp, &p->status, 2); return set(pp, &p->paused, 1); }
int lc_continue(PlayParam *pp) { Player *p = (Player *)pp; set(pp, &p->status, 1); return set(pp, &p->paused, 0); }
int lc_seek(PlayParam *pp, int time) { Player *p = (Player *)pp; return set(pp, &p->position, time * 1000); }
int lc_set_volume(PlayParam *pp, int volume) { pp->Volume = volume; return 0; }
int lc_get_playtime(PlayParam *pp) { return ((Player *)pp)->position / 1000; }
int lc_get_playstatus(PlayParam *pp) { return ((Player *)pp)->status; }
int lc_get_duration(PlayParam *pp) { return ((Player *)pp)->duration / 1000; }
int lc_getlasterror(PlayParam *pp) { return ((Player *)pp)->lastError; }
int lc_get_version(void) { return 0x0100; }
int lc_rec_devinfo(void *info, int *number) { *number = 0; return 0; }
int lc_rec_muxinfo(void *info, int *number) { *number = 0; return 0; }
int lc_record_start(PlayParam *pp, const char *filename) { return -1; }  /* no sound card here */
int lc_record_stop(PlayParam *pp) { return 0; }
int lc_record_status(PlayParam *pp) { return 0; }
/* the unicast receivers: what the speakers on the network would hear; lc_addip answers their number (> 0) */
static uint32_t receivers[16]; static int nreceivers;
int lc_addip(PlayParam *pp, uint32_t ip) { ((Player *)pp)->ips++; if (nreceivers < 16) receivers[nreceivers++] = ip; return nreceivers; }
int lc_delip(PlayParam *pp, uint32_t ip)
{
    Player *p = (Player *)pp; if (p->ips) p->ips--;
    for (int i = 0; i < nreceivers; i++) if (receivers[i] == ip) { receivers[i] = receivers[--nreceivers]; break; }
    return 0;
}
/* not in the SDK: the receivers now, for the tests */
int lc_receivers(uint32_t *ips, int max) { int n = nreceivers < max ? nreceivers : max; memcpy(ips, receivers, n * sizeof *ips); return n; }
int lc_inputdata(PlayParam *pp, const uint8_t *buf, int len) { return len; }
