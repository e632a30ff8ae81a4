/*
 * Stand-in for RTCMLight.dll, the native RTCM 3 decoder that GNSSStationCore.RTCMParser calls
 * through DllImport. The real library cannot be had here. This one is written from the
 * callers in RTCMParser.cs: it exports the entry points under the names the DllImport lines give
 * (the decorated names), frames the RTCM 3 messages it is fed (preamble 0xD3, 10-bit length,
 * CRC-24Q), counts them by message number, keeps the sequence of message numbers, reads the
 * C/N0 of each satellite signal from MSM4-MSM7 messages, and hands back the bytes that are not
 * part of a valid frame.
 */
#include <stdint.h>
#include <string.h>
#include <stdlib.h>

#define EXPORT __attribute__((visibility("default")))

#define MAX_POOL      16
#define MAX_MSG_TYPES 64
#define MAX_SEQ       256
#define MAX_SATS      142        /* RTCMParser hands over 8000 bytes: 142 records of 7 doubles */
#define MAX_FRAME     (3 + 1023 + 3)
#define MAX_WASTE     65536

/* RTCMParser.CMD */
enum { MSG_RECORDED = 1, MSG_NAME = 2, MSG_CNT = 3, SEQ_DEPTH = 4, SEQ_IDX = 5 };
/* RTCMParser.CMD_UNDECODED */
enum { UNDECODED_READ = 0, UNDECODED_RESET = 1 };

typedef struct {
	int code;                /* constellation code: 0x01 GPS, 0x02 SBAS, 0x04 GLONASS, 0x08 Galileo, 0x10 QZSS, 0x20 BeiDou, 0x40 NavIC */
	int number;              /* satellite number in the MSM satellite mask, from 1 */
	int time;                /* epoch time, seconds */
	int timefrac;            /* epoch time, milliseconds in the second */
	int cno[3];              /* C/N0 on bands 1 to 3, dB-Hz, 0 when not seen */
} sat_t;

typedef struct {
	int used;
	int msg_name[MAX_MSG_TYPES];
	int msg_cnt[MAX_MSG_TYPES];
	int msg_types;
	int seq[MAX_SEQ];
	int seq_len;
	sat_t sats[MAX_SATS];
	int nsats;
	uint8_t pending[MAX_FRAME];
	int npending;
	uint8_t waste[MAX_WASTE];
	int nwaste;
} pool_t;

static pool_t pools[MAX_POOL];

static pool_t *get_pool(int handle)
{
	if (handle < 0 || handle >= MAX_POOL || !pools[handle].used)
		return NULL;
	return &pools[handle];
}

/* CRC-24Q (RTCM 3): polynomial 0x1864CFB, initial value 0 */
static uint32_t crc24q(const uint8_t *buf, int len)
{
	uint32_t crc = 0;
	for (int i = 0; i < len; i++) {
		crc ^= (uint32_t)buf[i] << 16;
		for (int b = 0; b < 8; b++) {
			crc <<= 1;
			if (crc & 0x1000000)
				crc ^= 0x1864CFB;
		}
	}
	return crc & 0xFFFFFF;
}

static uint64_t getbits(const uint8_t *buf, int pos, int len)
{
	uint64_t v = 0;
	for (int i = pos; i < pos + len; i++)
		v = (v << 1) | ((buf[i / 8] >> (7 - i % 8)) & 1);
	return v;
}

static void add_waste(pool_t *p, const uint8_t *buf, int len)
{
	if (len > MAX_WASTE - p->nwaste)
		len = MAX_WASTE - p->nwaste;
	memcpy(p->waste + p->nwaste, buf, len);
	p->nwaste += len;
}

static void count_message(pool_t *p, int type)
{
	int i;
	for (i = 0; i < p->msg_types; i++)
		if (p->msg_name[i] == type)
			break;
	if (i == p->msg_types) {
		if (p->msg_types == MAX_MSG_TYPES)
			return;
		p->msg_name[i] = type;
		p->msg_cnt[i] = 0;
		p->msg_types++;
	}
	p->msg_cnt[i]++;

	/* The sequence holds the message numbers less 1000 (less 1700 from 1299 up), which is the
	 * reverse of what RTCMParser.DetectSequence adds back. */
	if (p->seq_len == MAX_SEQ) {
		memmove(p->seq, p->seq + 1, (MAX_SEQ - 1) * sizeof(int));
		p->seq_len--;
	}
	p->seq[p->seq_len++] = (type < 1299) ? type - 1000 : type - 1700;
}

static sat_t *find_sat(pool_t *p, int code, int number)
{
	for (int i = 0; i < p->nsats; i++)
		if (p->sats[i].code == code && p->sats[i].number == number)
			return &p->sats[i];
	if (p->nsats == MAX_SATS)
		return NULL;
	sat_t *s = &p->sats[p->nsats++];
	memset(s, 0, sizeof(*s));
	s->code = code;
	s->number = number;
	return s;
}

/* Band 1 to 3 of an MSM signal id (1-32): L1/E1/B1, then L2/E5b/B2, then L5/E5a/B3 */
static int signal_band(int sig)
{
	if (sig <= 7 || sig >= 30)
		return 1;
	if (sig <= 21)
		return 2;
	return 3;
}

/* MSM4 to MSM7: read the satellite and signal masks and the C/N0 of each cell */
static void decode_msm(pool_t *p, const uint8_t *msg, int len, int type)
{
	static const int codes[] = { 0x01, 0x04, 0x08, 0x02, 0x10, 0x20, 0x40 }; /* 107x .. 113x */
	int system = (type - 1071) / 10;
	int msm = type % 10;
	int nbits = len * 8;
	int pos = 12 + 12;                            /* message number, station id */
	uint32_t epoch = (uint32_t)getbits(msg, pos, 30);
	pos += 30 + 1 + 3 + 7 + 2 + 2 + 1 + 3;        /* epoch, multiple message, IODS, reserved, clock, smoothing */
	if (system < 0 || system > 6 || msm < 4 || msm > 7 || pos + 64 + 32 > nbits)
		return;
	if (codes[system] == 0x04)
		epoch &= 0x7FFFFFF;                       /* GLONASS: day of week (3 bits) then time of day */

	int sats[64], sigs[32], nsat = 0, nsig = 0;
	for (int i = 0; i < 64; i++)
		if (getbits(msg, pos + i, 1))
			sats[nsat++] = i + 1;
	pos += 64;
	for (int i = 0; i < 32; i++)
		if (getbits(msg, pos + i, 1))
			sigs[nsig++] = i + 1;
	pos += 32;
	if (pos + nsat * nsig > nbits)
		return;
	int cell[64 * 32], ncell = 0;
	for (int i = 0; i < nsat * nsig; i++) {
		cell[i] = (int)getbits(msg, pos + i, 1);
		ncell += cell[i];
	}
	pos += nsat * nsig;

	/* satellite data, then the signal data fields up to the C/N0 */
	pos += nsat * ((msm == 5 || msm == 7) ? 36 : 18);
	int cnobits = (msm <= 5) ? 6 : 10;
	pos += ncell * ((msm <= 5) ? (15 + 22 + 4 + 1) : (20 + 24 + 10 + 1));
	if (pos + ncell * cnobits > nbits)
		return;

	int k = 0;
	for (int s = 0; s < nsat; s++) {
		sat_t *sat = find_sat(p, codes[system], sats[s]);
		for (int g = 0; g < nsig; g++) {
			if (!cell[s * nsig + g])
				continue;
			int cno = (int)getbits(msg, pos + k * cnobits, cnobits);
			k++;
			if (cnobits == 10)
				cno /= 16;                        /* 0.0625 dB-Hz */
			if (sat) {
				sat->time = (int)(epoch / 1000);
				sat->timefrac = (int)(epoch % 1000);
				sat->cno[signal_band(sigs[g]) - 1] = cno;
			}
		}
	}
}

static void decode_frame(pool_t *p, const uint8_t *msg, int len)
{
	if (len < 2)
		return;
	int type = (int)getbits(msg, 0, 12);
	count_message(p, type);
	if (type >= 1071 && type <= 1137)
		decode_msm(p, msg, len, type);
}

/* Frames what is pending; returns when no complete frame is left. Bytes that cannot start a
 * frame go to the waste. */
static void frame(pool_t *p)
{
	int start = 0;
	while (start < p->npending) {
		uint8_t *b = p->pending + start;
		int avail = p->npending - start;
		if (b[0] != 0xD3) {
			add_waste(p, b, 1);
			start++;
			continue;
		}
		if (avail < 3)
			break;
		int len = ((b[1] & 0x03) << 8) | b[2];
		if (b[1] & 0xFC) {                        /* reserved bits must be zero */
			add_waste(p, b, 1);
			start++;
			continue;
		}
		if (avail < 3 + len + 3)
			break;
		uint32_t crc = ((uint32_t)b[3 + len] << 16) | ((uint32_t)b[4 + len] << 8) | b[5 + len];
		if (crc24q(b, 3 + len) != crc) {
			add_waste(p, b, 1);
			start++;
			continue;
		}
		decode_frame(p, b + 3, len);
		start += 3 + len + 3;
	}
	memmove(p->pending, p->pending + start, p->npending - start);
	p->npending -= start;
}

EXPORT int rtcm_register(int Trigger);
int rtcm_register(int Trigger)
{
	for (int i = 0; i < MAX_POOL; i++) {
		if (!pools[i].used) {
			memset(&pools[i], 0, sizeof(pool_t));
			pools[i].used = 1;
			return i;
		}
	}
	return -1;
}

EXPORT int rtcm_unregister(int PoolHandler);
int rtcm_unregister(int PoolHandler)
{
	pool_t *p = get_pool(PoolHandler);
	if (!p)
		return 0;
	p->used = 0;
	return 1;
}

EXPORT int rtcm_MonitorDecoding(int PoolHandler, int DataType, int DataIndex);
int rtcm_MonitorDecoding(int PoolHandler, int DataType, int DataIndex)
{
	pool_t *p = get_pool(PoolHandler);
	if (!p)
		return 0;
	switch (DataType) {
	case MSG_RECORDED:
		return p->msg_types;
	case MSG_NAME:
		return (DataIndex >= 0 && DataIndex < p->msg_types) ? p->msg_name[DataIndex] : 0;
	case MSG_CNT:
		return (DataIndex >= 0 && DataIndex < p->msg_types) ? p->msg_cnt[DataIndex] : 0;
	case SEQ_DEPTH:
		return p->seq_len;
	case SEQ_IDX:
		return (DataIndex >= 0 && DataIndex < p->seq_len) ? p->seq[DataIndex] : 0;
	}
	return 0;
}

EXPORT int rtcm_StreamFeed(int PoolHandler, uint8_t *buffer, int length, int mode);
int rtcm_StreamFeed(int PoolHandler, uint8_t *buffer, int length, int mode)
{
	pool_t *p = get_pool(PoolHandler);
	if (!p || !buffer || length <= 0)
		return 0;
	int done = 0;
	while (done < length) {
		int n = length - done;
		if (n > MAX_FRAME - p->npending)
			n = MAX_FRAME - p->npending;
		memcpy(p->pending + p->npending, buffer + done, n);
		p->npending += n;
		done += n;
		frame(p);
	}
	return done;
}

EXPORT int rtcm_UndecodedCnt(int PoolHandler, int UndecodedOperation);
int rtcm_UndecodedCnt(int PoolHandler, int UndecodedOperation)
{
	pool_t *p = get_pool(PoolHandler);
	if (!p)
		return 0;
	if (UndecodedOperation == UNDECODED_RESET)
		p->nwaste = 0;
	return p->nwaste;
}

EXPORT int rtcm_Undecoded(int PoolHandler, uint8_t *bf, int Size);
int rtcm_Undecoded(int PoolHandler, uint8_t *bf, int Size)
{
	pool_t *p = get_pool(PoolHandler);
	if (!p || !bf || Size < 0)
		return 0;
	memcpy(bf, p->waste, Size < p->nwaste ? Size : p->nwaste);
	return 1;
}

EXPORT int rtcm_SatInfo(int PoolHandler, double *SatInfoCollection);
int rtcm_SatInfo(int PoolHandler, double *SatInfoCollection)
{
	pool_t *p = get_pool(PoolHandler);
	if (!p || !SatInfoCollection)
		return 0;
	for (int i = 0; i < p->nsats; i++) {
		double *r = SatInfoCollection + 7 * i;
		r[0] = p->sats[i].code;
		r[1] = p->sats[i].number;
		r[2] = p->sats[i].time;
		r[3] = p->sats[i].timefrac;
		r[4] = p->sats[i].cno[0];
		r[5] = p->sats[i].cno[1];
		r[6] = p->sats[i].cno[2];
	}
	return p->nsats;
}
