/* Заменитель нативной аудиобиблиотеки bass (BassPlayer в MusicTerminal), которой нет вне Windows.
 * Только вызываемые функции. Звук не выводится: поток читает заголовок WAV (иначе считает файл
 * PCM 44100 Гц, 16 бит, стерео), позиция идёт по часам с момента Play, по концу вызывается
 * синхронизация BASS_SYNC_END. Пустой файл не открывается (BASS_ERROR_FILEFORM).
 * Собирается bass.csproj (gcc) в libbass.so; Mono находит его по имени bass.dll. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <time.h>
#include <unistd.h>
#include <pthread.h>

typedef void (*SYNCPROC)(int handle, int channel, int data, void *user);
typedef struct { int used, playing, gen; int64_t length, pos0; double rate, t0; SYNCPROC end; void *user; } Stream;
typedef struct { char *name, *driver; uint32_t flags; } DeviceInfo;

#define MAX 64
static Stream streams[MAX];
static int error, inited;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

enum { OK = 0, ERR_HANDLE = 5, ERR_FILEOPEN = 2, ERR_INIT = 8, ERR_DEVICE = 23, ERR_ALREADY = 14, ERR_NOTAVAIL = 37, ERR_FILEFORM = 41 };

static double now(void) { struct timespec t; clock_gettime(CLOCK_MONOTONIC, &t); return t.tv_sec + t.tv_nsec / 1e9; }
static int fail(int code) { error = code; return 0; }
static Stream *get(intptr_t h) { return h > 0 && h <= MAX && streams[h - 1].used ? &streams[h - 1] : NULL; }
static int64_t position(Stream *s) {
    int64_t p = s->pos0 + (s->playing ? (int64_t)((now() - s->t0) * s->rate) : 0);
    return p < s->length ? p : s->length;
}

int BASS_ErrorGetCode(void) { return error; }

int BASS_Init(int device, uint32_t freq, uint32_t flags, void *win, void *clsid) {
    if (device > 1) return fail(ERR_DEVICE);
    if (inited) return fail(ERR_ALREADY);
    inited = 1; error = OK; return 1;
}

int BASS_Free(void) {
    if (!inited) return fail(ERR_INIT);
    pthread_mutex_lock(&lock); memset(streams, 0, sizeof streams); inited = 0; pthread_mutex_unlock(&lock);
    error = OK; return 1;
}

int BASS_GetDeviceInfo(int device, DeviceInfo *info) {
    if (device != 1) return fail(ERR_DEVICE);
    info->name = strdup("Stand-in output"); info->driver = strdup("null"); info->flags = 1 | 2 | (inited ? 4 : 0);
    error = OK; return 1;
}

/* Подключать нечего: плагин считается загруженным, если файл есть. */
intptr_t BASS_PluginLoad(const uint16_t *file, uint32_t flags) {
    char path[1024]; int i = 0;
    while (file[i] && i < 1023) { path[i] = (char)file[i]; i++; } path[i] = 0;
    if (access(path, R_OK) != 0) return fail(ERR_FILEOPEN);
    error = OK; return 1;
}
int BASS_PluginFree(intptr_t plugin) { if (plugin != 1) return fail(ERR_HANDLE); error = OK; return 1; }

static uint32_t le32(const unsigned char *p) { return p[0] | p[1] << 8 | p[2] << 16 | (uint32_t)p[3] << 24; }

intptr_t BASS_StreamCreateFile(int mem, const void *file, int64_t offset, int64_t length, uint32_t flags) {
    unsigned char h[44] = {0}; int64_t size; size_t got;
    if (!inited) return fail(ERR_INIT);
    if (mem) { size = length; got = size < 44 ? (size_t)size : 44; memcpy(h, (const char *)file + offset, got); }
    else {
        FILE *f = fopen((const char *)file, "rb");
        if (!f) return fail(ERR_FILEOPEN);
        fseek(f, 0, SEEK_END); size = ftell(f) - offset; fseek(f, offset, SEEK_SET);
        got = fread(h, 1, 44, f); fclose(f);
        if (length > 0 && length < size) size = length;
    }
    if (size <= 0) return fail(ERR_FILEFORM);
    double rate = 176400; int64_t data = size;
    if (got == 44 && !memcmp(h, "RIFF", 4) && !memcmp(h + 8, "WAVE", 4) && le32(h + 28)) { rate = le32(h + 28); data = le32(h + 40); }
    pthread_mutex_lock(&lock);
    for (int i = 0; i < MAX; i++) if (!streams[i].used) {
        memset(&streams[i], 0, sizeof(Stream));
        streams[i].used = 1; streams[i].length = data; streams[i].rate = rate;
        pthread_mutex_unlock(&lock); error = OK; return i + 1;
    }
    pthread_mutex_unlock(&lock); return fail(ERR_NOTAVAIL);
}

int BASS_StreamFree(intptr_t h) {
    pthread_mutex_lock(&lock);
    Stream *s = get(h); if (s) { s->used = 0; s->gen++; }
    pthread_mutex_unlock(&lock);
    return s ? (error = OK, 1) : fail(ERR_HANDLE);
}

int64_t BASS_ChannelGetLength(intptr_t h, int mode) { Stream *s = get(h); if (!s) return fail(ERR_HANDLE) - 1; error = OK; return s->length; }
int64_t BASS_ChannelGetPosition(intptr_t h, int mode) { Stream *s = get(h); if (!s) return fail(ERR_HANDLE) - 1; error = OK; return position(s); }
double BASS_ChannelBytes2Seconds(intptr_t h, int64_t bytes) { Stream *s = get(h); if (!s) return fail(ERR_HANDLE) - 1; error = OK; return bytes / s->rate; }

void BASS_ChannelSetSync(int h, int type, int64_t param, SYNCPROC proc, void *user) {
    Stream *s = get(h);
    if (!s) { fail(ERR_HANDLE); return; }
    if ((type & 0xffff) == 2) { s->end = proc; s->user = user; }
    error = OK;
}

int BASS_ChannelSetAttribute(intptr_t h, uint32_t attrib, float value) {
    if (!get(h)) return fail(ERR_HANDLE);
    if (attrib != 2 || value < 0) return fail(20);
    error = OK; return 1;
}

typedef struct { intptr_t h; int gen; double wait; } Waiter;
static void *ender(void *arg) {
    Waiter w = *(Waiter *)arg; free(arg);
    usleep((useconds_t)(w.wait * 1e6));
    pthread_mutex_lock(&lock);
    Stream *s = get(w.h); SYNCPROC end = NULL; void *user = NULL;
    if (s && s->gen == w.gen && s->playing) { s->pos0 = s->length; s->playing = 0; end = s->end; user = s->user; }
    pthread_mutex_unlock(&lock);
    if (end) end(1, (int)w.h, 0, user);
    return NULL;
}

int BASS_ChannelPlay(intptr_t h, int restart) {
    pthread_t t; Waiter *w;
    pthread_mutex_lock(&lock);
    Stream *s = get(h);
    if (!s) { pthread_mutex_unlock(&lock); return fail(ERR_HANDLE); }
    int64_t p = restart ? 0 : position(s);
    s->pos0 = p < s->length ? p : 0; s->playing = 1; s->t0 = now(); s->gen++;
    w = malloc(sizeof *w); w->h = h; w->gen = s->gen; w->wait = (s->length - s->pos0) / s->rate;
    pthread_mutex_unlock(&lock);
    if (pthread_create(&t, NULL, ender, w) == 0) pthread_detach(t); else free(w);
    error = OK; return 1;
}

int BASS_ChannelStop(intptr_t h) {
    pthread_mutex_lock(&lock);
    Stream *s = get(h); if (s) { s->pos0 = position(s); s->playing = 0; s->gen++; }
    pthread_mutex_unlock(&lock);
    return s ? (error = OK, 1) : fail(ERR_HANDLE);
}

uint32_t BASS_ChannelIsActive(intptr_t h) {
    Stream *s = get(h);
    if (!s) { fail(ERR_HANDLE); return 0; }
    error = OK; return s->playing && position(s) < s->length ? 1 : 0;
}

/* BASS_DATA_FFT256..FFT16384 (0x80000000 + n): звука нет, спектр тишины - нули. */
int BASS_ChannelGetData(intptr_t h, float *buffer, int length) {
    if (!get(h)) return fail(ERR_HANDLE) - 1;
    if ((length & 0xfffffff8) != (int)0x80000000) return fail(ERR_NOTAVAIL) - 1;
    int n = 128 << (length & 7);
    memset(buffer, 0, n * sizeof(float));
    error = OK; return n * (int)sizeof(float);
}
