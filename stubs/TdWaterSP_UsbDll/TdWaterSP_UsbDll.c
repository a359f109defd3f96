/*
 * Stand-in for TdWaterSP_UsbDll.dll, the driver of the radio USB dongle through which the app
 * talks to its watering units. The dongle and its driver are a device's and cannot be had, so
 * this plain C library answers NativeMethods' P/Invokes (WaterSpCLRDLL/src/NativeMethods.cs)
 * from a small model: it keeps what the calls set (dongle and unit IDs, clocks, schedules, valves,
 * logs) and answers from it. Build: gcc -shared -fPIC -o libTdWaterSP_UsbDll.so TdWaterSP_UsbDll.c
 *
 * The device file, named by the environment variable TDWATERSP_DEVICE_FILE, says which dongle
 * and units exist and what readings the units have logged. One record per line, '#' starts a
 * comment, numbers in decimal (or 0x hex):
 *
 *   dongle <serial> <group> <addr> <channel>
 *   unit   <serial> <group> <addr> <channel> <rssi> <battery> [<interval>]
 *   rh     <rh> <tempr> <geo> <batt>
 *
 * A unit with addr 0 waits for registration: SetDeviceInfo gives it group, addr and channel.
 * rssi is the signal (dBm, signed) the unit hears on the link that reaches it; battery is its
 * remaining charge in percent; interval the seconds between readings (default 600). Each rh line
 * is a reading logged by the unit above it, oldest first; the newest was taken at the last
 * interval boundary of the unit's clock. A unit's clock starts at 0 (never set) when the file is
 * read and counts on in seconds; its progress counter counts seconds since then.
 *
 * The file is read again, and all state starts afresh, whenever a call finds the variable naming
 * another file than the one last read. Without the variable the dongle is absent: every _USB call
 * fails and TdWaterSp_GetErrorState gives 0xE008. A unit command whose route ends at a unit the
 * file does not hold fails with 0x1003. Success leaves 100.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef struct { uint32_t serial; uint16_t group, addr, channel, device; int32_t hop; uint8_t route[64]; uint8_t regist; } RegistRouteInfo;
typedef struct { uint32_t serial; uint16_t group, addr, channel; } DeviceInfoComData;
typedef struct { uint16_t from[128], to[128]; int8_t rssi[64]; } RSSIInfoComData;
typedef struct { uint32_t time, diff, smr; } Cmd_Time;
typedef struct { uint8_t no; uint16_t sprTime, sprData; uint8_t rh; uint16_t delay; } OneSprinklerInfo;
typedef struct { int32_t packedLen; uint16_t offset; int32_t infoCount; OneSprinklerInfo info[62]; } Cmd_SetSprinklerInfo;
typedef struct { uint16_t setNum, setCount; } Cmd_GetSprinklerInfo_Send;
typedef struct { uint32_t crtClock, diff; uint16_t rhPos; uint32_t lastRh; uint16_t recInterval, sprPos;
                 uint32_t crtProgress, lastSpr; uint8_t battery; } Cmd_GetRecState;
typedef struct { uint16_t basePos, startPos, count; uint32_t endTime; } Cmd_Logging_Send;
typedef struct { uint32_t sprTime; uint16_t sprTimeCount; } OneSprinklerLoggingData;
typedef struct { uint32_t crtClock, crtProgress; uint16_t basePos, startPos, count; OneSprinklerLoggingData log[60]; } Cmd_GetSprinklerLoggingData_Recv;
typedef struct { uint8_t rh, tempr, geo, batt; } OneRHLoggingData;
typedef struct { uint32_t lastTime; uint16_t recInterval, basePos, startPos, count; OneRHLoggingData log[120]; } Cmd_GetRHLoggingData_Recv;

/* Command blocks: the 84-byte route header, then the payload at +84. */
typedef struct { RegistRouteInfo h; uint32_t blank; } DummyRouteCommand;
typedef struct { RegistRouteInfo h; RegistRouteInfo d; } RouteInfoCommand;
typedef struct { RegistRouteInfo h; DeviceInfoComData d; } DeviceInfoCommand;
typedef struct { RegistRouteInfo h; RSSIInfoComData d; } RSSIInfoCommand;
typedef struct { RegistRouteInfo h; Cmd_Time d; } SetTimeCommand, GetTimeCommand;
typedef struct { RegistRouteInfo h; uint32_t closeTime; } OpenBulbCommand;
typedef struct { RegistRouteInfo h; Cmd_SetSprinklerInfo d; } SetSprinklerInfoCommand;
typedef struct { RegistRouteInfo h; Cmd_GetSprinklerInfo_Send d; } GetSprinklerInfoCommand;
typedef struct { RegistRouteInfo h; Cmd_GetRecState d; } GetRecStateCommand;
typedef struct { RegistRouteInfo h; Cmd_Logging_Send d; } SprinklerLoggingSendCommand, RHLoggingSendCommand;
typedef struct { RegistRouteInfo h; Cmd_GetSprinklerLoggingData_Recv d; } SprinklerLoggingRecvCommand;
typedef struct { RegistRouteInfo h; Cmd_GetRHLoggingData_Recv d; } RHLoggingRecvCommand;

_Static_assert(sizeof(DummyRouteCommand) == 88 && sizeof(RouteInfoCommand) == 168
	&& sizeof(DeviceInfoCommand) == 96 && sizeof(RSSIInfoCommand) == 660 && sizeof(SetTimeCommand) == 96
	&& sizeof(OpenBulbCommand) == 88 && sizeof(SetSprinklerInfoCommand) == 716
	&& sizeof(GetSprinklerInfoCommand) == 88 && sizeof(GetRecStateCommand) == 116
	&& sizeof(SprinklerLoggingSendCommand) == 96 && sizeof(SprinklerLoggingRecvCommand) == 580
	&& sizeof(RHLoggingRecvCommand) == 576, "block sizes as NativeMethods lays them out");

#define MAXUNIT 32
#define MAXLOG 3600
#define PACKETS 30      /* WaterSpCLR.DefSPR/RHALLDOWNLOADPACKET_COUNT */

typedef struct {
	uint32_t serial; uint16_t group, addr, channel, interval; int8_t rssi; uint8_t battery;
	uint32_t clock, diff, smr; time_t clockAt;
	uint16_t offset; OneSprinklerInfo sched[62];
	int valveOpen;
	int nspr; OneSprinklerLoggingData spr[MAXLOG];
	int nrh; OneRHLoggingData rh[MAXLOG];
} Unit;

static char loadedPath[4096];
static int present;
static RegistRouteInfo dongle;
static Unit units[MAXUNIT];
static int nunits;
static time_t startAt;
static uint32_t errorState = 0xE008;
static int maxHop = 64, maxSprinkler = 62;

static void load(void)
{
	const char *path = getenv("TDWATERSP_DEVICE_FILE");
	char line[256], word[16];
	long a[7];
	FILE *f;
	if (path == NULL) { present = 0; loadedPath[0] = 0; return; }
	if (strcmp(path, loadedPath) == 0) return;
	snprintf(loadedPath, sizeof loadedPath, "%s", path);
	present = 0; nunits = 0; startAt = time(NULL);
	memset(&dongle, 0, sizeof dongle);
	if ((f = fopen(path, "r")) == NULL) return;
	while (fgets(line, sizeof line, f)) {
		char *c = strchr(line, '#');
		int cnt;
		if (c) *c = 0;
		if (sscanf(line, "%15s", word) != 1) continue;
		cnt = sscanf(line, "%*s %li %li %li %li %li %li %li", &a[0], &a[1], &a[2], &a[3], &a[4], &a[5], &a[6]);
		if (strcmp(word, "dongle") == 0 && cnt >= 4) {
			present = 1;
			dongle.serial = a[0]; dongle.group = a[1]; dongle.addr = a[2]; dongle.channel = a[3];
		} else if (strcmp(word, "unit") == 0 && cnt >= 6 && nunits < MAXUNIT) {
			Unit *t = &units[nunits++];
			int i;
			memset(t, 0, sizeof *t);
			t->serial = a[0]; t->group = a[1]; t->addr = a[2]; t->channel = a[3];
			t->rssi = (int8_t)a[4]; t->battery = a[5]; t->interval = cnt >= 7 ? a[6] : 600;
			t->clockAt = startAt;
			for (i = 0; i < 62; i++) {
				OneSprinklerInfo e = { i + 1, 0xFFFF, 0xFFFF, 0xFF, 0xFFFF };
				t->sched[i] = e;
			}
		} else if (strcmp(word, "rh") == 0 && cnt >= 4 && nunits > 0 && units[nunits - 1].nrh < MAXLOG) {
			OneRHLoggingData e = { a[0], a[1], a[2], a[3] };
			units[nunits - 1].rh[units[nunits - 1].nrh++] = e;
		}
	}
	fclose(f);
}

static uint32_t progress(void) { return (uint32_t)(time(NULL) - startAt); }
static uint32_t clockOf(Unit *t) { return t->clock + (uint32_t)(time(NULL) - t->clockAt); }
static uint32_t lastRhTime(Unit *t) { uint32_t c = clockOf(t); return c - c % t->interval; }

static Unit *byAddr(uint16_t addr)
{
	int i;
	for (i = 0; i < nunits; i++) if (units[i].addr == addr && addr != 0) return &units[i];
	return NULL;
}

/* The dongle must be present (dongle commands pass h == NULL); a unit command's route must end at
   a unit of the header's group and channel. */
static Unit *target(const RegistRouteInfo *h, int *ok)
{
	Unit *t = NULL;
	load();
	*ok = 0;
	if (!present) { errorState = 0xE008; return NULL; }
	if (h == NULL) { errorState = 100; *ok = 1; return NULL; }
	if (h->hop >= 1 && h->hop <= 64) t = byAddr(h->route[h->hop - 1]);
	if (t == NULL || t->group != h->group || t->channel != h->channel) { errorState = 0x1003; return NULL; }
	errorState = 100; *ok = 1;
	return t;
}

void *new(uint32_t size) { return malloc(size); }
void delete(void *ptr) { free(ptr); }

uint32_t TdWaterSp_GetErrorState(void) { load(); return errorState; }
int TdWaterSp_GetMaxSprinklerCount(void) { return maxSprinkler; }
void TdWaterSp_SetMaxSprinklerCount(int count) { maxSprinkler = count; }
int TdWaterSp_GetMaxHopCount(void) { return maxHop; }
void TdWaterSp_SetMaxHopCount(int count) { maxHop = count; }

uint8_t TdWaterSp_GetDongleDeviceInfo_USB(DummyRouteCommand *send, RouteInfoCommand *recv)
{
	int ok;
	target(NULL, &ok);
	if (ok) { recv->d.serial = dongle.serial; recv->d.group = dongle.group; recv->d.addr = dongle.addr; recv->d.channel = dongle.channel; }
	return ok;
}

uint8_t TdWaterSp_SetDongleDeviceInfo_USB(RouteInfoCommand *send, DummyRouteCommand *recv)
{
	int ok;
	target(NULL, &ok);
	if (ok) { dongle.serial = send->d.serial; dongle.group = send->d.group; dongle.addr = send->d.addr; dongle.channel = send->d.channel; }
	return ok;
}

uint8_t TdWaterSp_GetDeviceInfo_USB(DummyRouteCommand *send, DeviceInfoCommand *recv)
{
	int ok;
	Unit *t = target(&send->h, &ok);
	if (ok) { recv->d.serial = t->serial; recv->d.group = t->group; recv->d.addr = t->addr; recv->d.channel = t->channel; }
	return ok;
}

/* Registers the unit that waits for registration (addr 0), or renews the one already holding the
   payload's IDs; the route only carries the command towards it. */
uint8_t TdWaterSp_SetDeviceInfo_USB(RouteInfoCommand *send, DummyRouteCommand *recv)
{
	int ok, i;
	Unit *t = NULL;
	target(NULL, &ok);
	if (!ok) return 0;
	for (i = 0; i < nunits && t == NULL; i++)
		if (units[i].addr == 0 || (units[i].addr == send->d.addr && units[i].group == send->d.group && units[i].channel == send->d.channel)) t = &units[i];
	if (t == NULL) { errorState = 0x1003; return 0; }
	t->group = send->d.group; t->addr = send->d.addr; t->channel = send->d.channel;
	return 1;
}

/* Link i runs from route[i] to route[i+1] and reads the rssi of the node it reaches. rssi[] holds
   the outward links in order, then the return links in reverse (ConnectList.SetComTestResult). */
uint8_t TdWaterSp_GetRSSIInfo_USB(DummyRouteCommand *send, RSSIInfoCommand *recv)
{
	int ok, i, links = send->h.hop - 1;
	Unit *t = target(&send->h, &ok);
	if (!ok) return 0;
	for (i = 0; i < links && 2 * links <= 64; i++) {
		Unit *hop = byAddr(send->h.route[i + 1]);
		int8_t level = hop ? hop->rssi : t->rssi;
		recv->d.from[i] = send->h.route[i]; recv->d.to[i] = send->h.route[i + 1]; recv->d.rssi[i] = level;
		recv->d.from[2 * links - 1 - i] = send->h.route[i + 1]; recv->d.to[2 * links - 1 - i] = send->h.route[i];
		recv->d.rssi[2 * links - 1 - i] = level;
	}
	return 1;
}

uint8_t TdWaterSp_SetTime_USB(SetTimeCommand *send, GetTimeCommand *recv)
{
	int ok;
	Unit *t = target(&send->h, &ok);
	if (!ok) return 0;
	t->clock = send->d.time; t->diff = send->d.diff; t->smr = send->d.smr; t->clockAt = time(NULL);
	recv->d = send->d;
	return 1;
}

uint8_t TdWaterSp_GetTime_USB(DummyRouteCommand *send, GetTimeCommand *recv)
{
	int ok;
	Unit *t = target(&send->h, &ok);
	if (ok) { recv->d.time = clockOf(t); recv->d.diff = t->diff; recv->d.smr = t->smr; }
	return ok;
}

/* Opening logs a watering event of closeTime seconds; closing early cuts it to the seconds the
   valve was open. */
uint8_t TdWaterSp_OpenBulb_USB(OpenBulbCommand *send, DummyRouteCommand *recv)
{
	int ok;
	Unit *t = target(&send->h, &ok);
	if (!ok) return 0;
	if (t->nspr < MAXLOG) {
		OneSprinklerLoggingData e = { progress(), (uint16_t)send->closeTime };
		t->spr[t->nspr++] = e;
		t->valveOpen = 1;
	}
	return 1;
}

uint8_t TdWaterSp_CloseBulb_USB(DummyRouteCommand *send, DummyRouteCommand *recv)
{
	int ok;
	Unit *t = target(&send->h, &ok);
	if (!ok) return 0;
	if (t->valveOpen) {
		OneSprinklerLoggingData *e = &t->spr[t->nspr - 1];
		if (progress() - e->sprTime < e->sprTimeCount) e->sprTimeCount = progress() - e->sprTime;
		t->valveOpen = 0;
	}
	return 1;
}

uint8_t TdWaterSp_SetSprinklerInfo_USB(SetSprinklerInfoCommand *send, DummyRouteCommand *recv)
{
	int ok, i;
	Unit *t = target(&send->h, &ok);
	if (!ok) return 0;
	t->offset = send->d.offset;
	for (i = 0; i < send->d.infoCount && i < 62; i++) t->sched[i] = send->d.info[i];
	return 1;
}

/* Answers setCount entries from entry number setNum (1-based), no more than the reply block's
   InfoCount. */
uint8_t TdWaterSp_GetSprinklerInfo_USB(GetSprinklerInfoCommand *send, SetSprinklerInfoCommand *recv)
{
	int ok, i, first = send->d.setNum - 1, count = send->d.setCount;
	Unit *t = target(&send->h, &ok);
	if (!ok) return 0;
	if (first < 0) first = 0;
	if (count > 62 - first) count = 62 - first;
	if (count > recv->d.infoCount) count = recv->d.infoCount;
	recv->d.offset = t->offset; recv->d.infoCount = count;
	for (i = 0; i < count; i++) recv->d.info[i] = t->sched[first + i];
	return 1;
}

uint8_t TdWaterSp_GetRecState_USB(DummyRouteCommand *send, GetRecStateCommand *recv)
{
	int ok;
	Unit *t = target(&send->h, &ok);
	if (!ok) return 0;
	recv->d.crtClock = clockOf(t); recv->d.diff = t->diff;
	recv->d.rhPos = t->nrh; recv->d.lastRh = lastRhTime(t); recv->d.recInterval = t->interval;
	recv->d.sprPos = t->nspr; recv->d.crtProgress = progress();
	recv->d.lastSpr = t->nspr ? clockOf(t) - (progress() - t->spr[t->nspr - 1].sprTime) : 0;
	recv->d.battery = t->battery;
	return 1;
}

/* Both logs are sent newest first, from position basePos (the count GetRecState reports) down,
   while the entry is no older than endTime; then the end markers of WaterSpCLR's Def* fields. */
static void fillSprinkler(Unit *t, Cmd_Logging_Send *req, Cmd_GetSprinklerLoggingData_Recv *d, int first)
{
	int j, ended = 0, top = req->basePos < t->nspr ? req->basePos : t->nspr;
	d->crtClock = clockOf(t); d->crtProgress = progress(); d->basePos = req->basePos; d->startPos = first; d->count = 0;
	for (j = 0; j < 60; j++) {
		int i = top - 1 - (first + j);
		OneSprinklerLoggingData e = { 0xFFFFFFFF, 0xFFFF };
		if (!ended && i >= 0 && d->crtClock - (d->crtProgress - t->spr[i].sprTime) >= req->endTime) { e = t->spr[i]; d->count++; }
		else ended = 1;
		d->log[j] = e;
	}
}

static void fillRh(Unit *t, Cmd_Logging_Send *req, Cmd_GetRHLoggingData_Recv *d, int first)
{
	int j, ended = 0, top = req->basePos < t->nrh ? req->basePos : t->nrh;
	d->lastTime = lastRhTime(t); d->recInterval = t->interval; d->basePos = req->basePos; d->startPos = first; d->count = 0;
	for (j = 0; j < 120; j++) {
		int i = top - 1 - (first + j);
		OneRHLoggingData e = { 255, 255, 255, 255 };
		if (!ended && i >= 0 && d->lastTime - (uint32_t)(t->nrh - 1 - i) * t->interval >= req->endTime) { e = t->rh[i]; d->count++; }
		else ended = 1;
		d->log[j] = e;
	}
}

uint8_t TdWaterSp_GetSprinklerLoggingData_USB(SprinklerLoggingSendCommand *send, SprinklerLoggingRecvCommand *recv)
{
	int ok;
	Unit *t = target(&send->h, &ok);
	if (ok) fillSprinkler(t, &send->d, &recv->d, send->d.startPos);
	return ok;
}

uint8_t TdWaterSp_GetSprinklerLoggingAllData_USB(SprinklerLoggingSendCommand *send, SprinklerLoggingRecvCommand **recv)
{
	int ok, i;
	Unit *t = target(&send->h, &ok);
	for (i = 0; ok && i < PACKETS; i++) fillSprinkler(t, &send->d, &recv[i]->d, i * 60);
	return ok;
}

uint8_t TdWaterSp_GetRHLoggingData_USB(RHLoggingSendCommand *send, RHLoggingRecvCommand *recv)
{
	int ok;
	Unit *t = target(&send->h, &ok);
	if (ok) fillRh(t, &send->d, &recv->d, send->d.startPos);
	return ok;
}

uint8_t TdWaterSp_GetRHLoggingAllData_USB(RHLoggingSendCommand *send, RHLoggingRecvCommand **recv)
{
	int ok, i;
	Unit *t = target(&send->h, &ok);
	for (i = 0; ok && i < PACKETS; i++) fillRh(t, &send->d, &recv[i]->d, i * 120);
	return ok;
}
