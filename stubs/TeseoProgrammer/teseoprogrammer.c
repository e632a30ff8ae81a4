/*
 * Stand-in for the programmer library TeseoProgrammer_tool_dll.dll (the native flasher that
 * 010_AlraLio's Flasher.FlashBridge calls), which cannot be had here. It exports only the entry
 * points FlashBridge calls and does the load over the serial port it is given, speaking the
 * firmware-upgrade protocol of 009_FWUpgrade (host side), as the receiver stand-in
 * stubs/receiver/receiver.py answers it:
 *   sync word F4 01 D5 BC until 73 40 98 83 comes back; 0xA3 -> 0xCC; the 20-byte options block
 *   <eraseNVM, programOnly, dump, baudCode, size, crc, nvmOffset, nvmSize>; 'J' until 0xCC, then
 *   0xCC (initialised), 0xCC after the program erase unless programOnly, 0xCC after the NVM erase
 *   if eraseNVM; the image in 16 KiB blocks, 0xCC after each; then 0xCC (CRC ok) or 0xEE.
 * Progress goes to the caller's callback from what the receiver acknowledged (SET running 0 %
 * at the start, 100 % once initialised; COMPLETE running after each block, then done):
 *   callback(item, phase, percent), item as FlashBridge.STATUS_ITEM (0 SET, 1 ERROR_INVALID_PARAM,
 *   2 TIMEOUT, 3 DUMP, 4 RESET_AFTER, 5 COMPLETE), phase 0 running, 1 done, 2 error, 3 aborted.
 * The protocol has no plain read of the flash: a dump command ends with a DUMP error.
 */
#include <errno.h>
#include <fcntl.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/ioctl.h>
#include <sys/select.h>
#include <sys/time.h>
#include <termios.h>
#include <time.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))

enum { IT_SET, IT_INVALID_PARAM, IT_TIMEOUT, IT_DUMP, IT_RESET_AFTER, IT_COMPLETE };
enum { PH_RUNNING, PH_DONE, PH_ERROR, PH_ABORTED };
enum { CMD_LOAD, CMD_ERASE, CMD_DUMP };
enum { OPT_NOR_ADDR, OPT_NVM_SIZE, OPT_RAM_ADDR, OPT_SQI_ADDR };

#define ACK 0xCC
#define NAK 0xEE
#define BLOCK (16 * 1024)

typedef void (*progress_cb)(int item, int phase, int percent);

static volatile int aborted;
static FILE *logf;

static void trace(const char *fmt, ...)
{
	va_list ap;
	if (!logf)
		return;
	va_start(ap, fmt);
	vfprintf(logf, fmt, ap);
	va_end(ap);
	fputc('\n', logf);
	fflush(logf);
}

static double now(void)
{
	struct timespec ts;
	clock_gettime(CLOCK_MONOTONIC, &ts);
	return ts.tv_sec + ts.tv_nsec / 1e9;
}

/* One byte within timeout seconds: the byte, or -1 */
static int get_byte(int fd, double timeout)
{
	fd_set set;
	struct timeval tv;
	unsigned char c;
	FD_ZERO(&set);
	FD_SET(fd, &set);
	tv.tv_sec = (long)timeout;
	tv.tv_usec = (long)((timeout - (long)timeout) * 1e6);
	if (select(fd + 1, &set, NULL, NULL, &tv) <= 0)
		return -1;
	if (read(fd, &c, 1) != 1)
		return -1;
	return c;
}

static int put(int fd, const void *data, size_t len)
{
	const unsigned char *p = data;
	while (len > 0) {
		ssize_t n = write(fd, p, len);
		if (n < 0) {
			if (errno == EAGAIN || errno == EINTR)
				continue;
			return -1;
		}
		p += n;
		len -= (size_t)n;
	}
	return 0;
}

/* Waits for the byte ACK (drops others but NAK): 1 ACK, 0 NAK, -1 timeout */
static int wait_ack(int fd, double timeout)
{
	double end = now() + timeout;
	while (now() < end) {
		int c = get_byte(fd, end - now());
		if (c == ACK)
			return 1;
		if (c == NAK)
			return 0;
	}
	return -1;
}

static uint32_t crc_table[256];

static void crc_init(void)
{
	for (uint32_t i = 0; i < 256; i++) {
		uint32_t c = i << 24;
		for (int k = 0; k < 8; k++)
			c = (c & 0x80000000u) ? (c << 1) ^ 0x04C11DB7u : (c << 1);
		crc_table[i] = c;
	}
}

static unsigned char reverse(unsigned char b)
{
	unsigned char r = 0;
	for (int k = 0; k < 8; k++)
		if (b & (1 << k))
			r |= (unsigned char)(0x80 >> k);
	return r;
}

/* Ethernet CRC-32 (no final inversion), each byte fed from its low bit */
static uint32_t ether_crc32(uint32_t crc, const unsigned char *data, size_t len)
{
	for (size_t i = 0; i < len; i++)
		crc = (crc << 8) ^ crc_table[((crc >> 24) ^ reverse(data[i])) & 0xFF];
	return crc;
}

static speed_t speed_of(int baud)
{
	switch (baud) {
	case 4800: return B4800;
	case 9600: return B9600;
	case 19200: return B19200;
	case 38400: return B38400;
	case 57600: return B57600;
	case 230400: return B230400;
	case 460800: return B460800;
	case 921600: return B921600;
	default: return B115200;
	}
}

static int baud_code(int baud)
{
	static const int codes[] = { 57600, 115200, 230400, 460800, 921600, 4800, 9600, 14400, 19200, 38400 };
	for (int i = 0; i < 10; i++)
		if (codes[i] == baud)
			return i;
	return 1;
}

static void set_baud(int fd, int baud)
{
	struct termios t;
	if (tcgetattr(fd, &t) != 0)
		return;
	cfmakeraw(&t);
	cfsetispeed(&t, speed_of(baud));
	cfsetospeed(&t, speed_of(baud));
	tcsetattr(fd, TCSANOW, &t);
}

/* Holds the reset lines (RTS and/or DTR) for timing ms; a pseudo-terminal has none */
static void pulse_reset(int fd, int rts, int dtr, int timing)
{
	int bits = (rts ? TIOCM_RTS : 0) | (dtr ? TIOCM_DTR : 0);
	if (!bits)
		return;
	ioctl(fd, TIOCMBIS, &bits);
	usleep((useconds_t)timing * 1000);
	ioctl(fd, TIOCMBIC, &bits);
}

EXPORT const char *tp_version(void)
{
	return "1.0.0 (stand-in)";
}

/* Default addresses and settings size of each target (0 Teseo II, 1 Teseo III, 2 Teseo V) */
EXPORT int tp_option(int target, int option, int *value)
{
	static const int table[3][4] = {
		/* NOR_ADDR    NVM_SIZE  RAM_ADDR    SQI_ADDR */
		{ 0x20000000, 0x100000, 0x00000000, 0x10000000 },
		{ 0x10000000, 0x100000, 0x00000000, 0x10000000 },
		{ 0x10000000, 0x060000, 0x00000000, 0x10000000 },
	};
	if (target < 0 || target > 2 || option < 0 || option > 3 || !value)
		return 0;
	*value = table[target][option];
	return 1;
}

EXPORT void tp_abort(void)
{
	aborted = 1;
}

static int finish(int fd, progress_cb cb, int item, int phase, int percent)
{
	if (fd >= 0)
		close(fd);
	trace("end: item %d phase %d", item, phase);
	if (logf) {
		fclose(logf);
		logf = NULL;
	}
	cb(item, phase, percent);
	return phase == PH_DONE ? 0 : -1;
}

/*
 * Runs one operation to its end (blocking), reporting through cb. cmd: 0 load, 1 erase, 2 dump.
 * announce: send $PSTMFWUPGRADE at softwareBaud first (a receiver running its firmware);
 * resetAfter: reset the receiver at the end and report RESET_AFTER.
 */
EXPORT int tp_run(const char *file, const char *log, const char *port, int softwareBaud, int baud,
		  int cmd, int nvmOffset, int nvmSize, int eraseNVM, int programOnly, int announce,
		  int rts, int dtr, int resetTiming, int resetAfter, progress_cb cb)
{
	unsigned char *image = NULL;
	long size = 0;
	int fd;

	aborted = 0;
	logf = (log && *log) ? fopen(log, "a") : NULL;
	crc_init();
	trace("start: cmd %d file '%s' port '%s' baud %d", cmd, file ? file : "", port ? port : "", baud);
	cb(IT_SET, PH_RUNNING, 0);
	if (cmd == CMD_DUMP)
		return finish(-1, cb, IT_DUMP, PH_ERROR, 0);
	if (cmd == CMD_LOAD) {
		FILE *f = (file && *file) ? fopen(file, "rb") : NULL;
		if (!f)
			return finish(-1, cb, IT_INVALID_PARAM, PH_ERROR, 0);
		fseek(f, 0, SEEK_END);
		size = ftell(f);
		fseek(f, 0, SEEK_SET);
		image = malloc(size > 0 ? (size_t)size : 1);
		if (fread(image, 1, (size_t)size, f) != (size_t)size)
			size = -1;
		fclose(f);
		if (size <= 0) {
			free(image);
			return finish(-1, cb, IT_INVALID_PARAM, PH_ERROR, 0);
		}
	}
	fd = (port && *port) ? open(port, O_RDWR | O_NOCTTY) : -1;
	if (fd < 0) {
		free(image);
		return finish(-1, cb, IT_SET, PH_ERROR, 0);
	}
	pulse_reset(fd, rts, dtr, resetTiming);
	if (announce) {
		set_baud(fd, softwareBaud);
		put(fd, "$PSTMFWUPGRADE\r\n", 16);
	}
	set_baud(fd, baud);

	/* synchronisation */
	{
		static const unsigned char sync_host[4] = { 0xF4, 0x01, 0xD5, 0xBC };
		static const unsigned char sync_dev[4] = { 0x73, 0x40, 0x98, 0x83 };
		int matched = 0;
		double end = now() + 3.0;
		while (matched < 4) {
			if (aborted) {
				free(image);
				return finish(fd, cb, IT_COMPLETE, PH_ABORTED, 0);
			}
			if (now() > end) {
				free(image);
				return finish(fd, cb, IT_TIMEOUT, PH_ERROR, 0);
			}
			put(fd, sync_host, 4);
			double until = now() + 0.1;
			while (matched < 4 && now() < until) {
				int c = get_byte(fd, until - now());
				if (c < 0)
					break;
				matched = (c == sync_dev[matched]) ? matched + 1 : (c == sync_dev[0] ? 1 : 0);
			}
		}
		trace("synchronised");
	}
	{
		unsigned char start = 0xA3;
		put(fd, &start, 1);
		if (wait_ack(fd, 2.0) != 1) {
			free(image);
			return finish(fd, cb, IT_TIMEOUT, PH_ERROR, 0);
		}
	}
	/* options block, little-endian <BBBBiIii> */
	{
		unsigned char opt[20];
		uint32_t len = (uint32_t)size, crc;
		unsigned char lenb[4] = { len & 0xFF, (len >> 8) & 0xFF, (len >> 16) & 0xFF, len >> 24 };
		crc = ether_crc32(ether_crc32(0, lenb, 4), image, (size_t)size);
		uint32_t fields[4] = { len, crc, (uint32_t)nvmOffset, (uint32_t)nvmSize };
		opt[0] = eraseNVM ? 1 : 0;
		opt[1] = programOnly ? 1 : 0;
		opt[2] = 0;
		opt[3] = (unsigned char)baud_code(baud);
		for (int i = 0; i < 4; i++)
			for (int k = 0; k < 4; k++)
				opt[4 + 4 * i + k] = (fields[i] >> (8 * k)) & 0xFF;
		put(fd, opt, sizeof opt);
		trace("options: size %u crc %08X", len, crc);
	}
	/* download baud rate, then 'J' until acknowledged */
	{
		int r = -1;
		for (int i = 0; i < 20 && r != 1; i++) {
			put(fd, "J", 1);
			r = wait_ack(fd, 0.25);
		}
		if (r != 1 || wait_ack(fd, 5.0) != 1) {
			free(image);
			return finish(fd, cb, IT_TIMEOUT, PH_ERROR, 0);
		}
	}
	/* the set-up is a step of the operation: a loader window takes SET done for the end of a Set command */
	cb(IT_SET, PH_RUNNING, 100);
	if (!programOnly && wait_ack(fd, 30.0) != 1) {
		free(image);
		return finish(fd, cb, IT_TIMEOUT, PH_ERROR, 0);
	}
	if (!programOnly && eraseNVM && wait_ack(fd, 30.0) != 1) {
		free(image);
		return finish(fd, cb, IT_TIMEOUT, PH_ERROR, 0);
	}
	trace("erased");
	/* image */
	for (long sent = 0; sent < size;) {
		long n = (size - sent) < BLOCK ? (size - sent) : BLOCK;
		if (aborted) {
			free(image);
			return finish(fd, cb, IT_COMPLETE, PH_ABORTED, 0);
		}
		put(fd, image + sent, (size_t)n);
		if (wait_ack(fd, 5.0) != 1) {
			free(image);
			return finish(fd, cb, IT_TIMEOUT, PH_ERROR, 0);
		}
		sent += n;
		cb(IT_COMPLETE, PH_RUNNING, (int)(sent * 100 / size));
	}
	free(image);
	switch (wait_ack(fd, 10.0)) {
	case 1:
		break;
	case 0:
		trace("CRC refused");
		return finish(fd, cb, IT_COMPLETE, PH_ERROR, 0);
	default:
		return finish(fd, cb, IT_TIMEOUT, PH_ERROR, 0);
	}
	trace("programmed");
	if (!resetAfter)
		return finish(fd, cb, IT_COMPLETE, PH_DONE, 100);
	cb(IT_COMPLETE, PH_DONE, 100);
	pulse_reset(fd, rts, dtr, resetTiming);
	return finish(fd, cb, IT_RESET_AFTER, PH_DONE, 100);
}
