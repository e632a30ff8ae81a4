/*
 * Stand-in for the native Ephemeris_tool_RT_dll.dll that AlraLio.CYRIVEL.RealTime calls
 * (JSON_2_NMEA) to turn the real-time assistance answer (JSON) into the receiver's commands; the
 * real library cannot be had here.
 *
 * JSON_2_NMEA(<NMEA file>, <JSON file>, <constellation letter>, <useGSM>): each object of the JSON
 * file that holds a "sat" number and a "data" string gives $PSTMEPHEM,<sat>,<bytes>,<data>*<cs>. Returns the
 * number of commands written, -1 when the JSON file cannot be read, -2 when the NMEA file cannot
 * be written.
 */
#include <stdio.h>
#include <string.h>
#include <stdlib.h>

/* The file names are Windows ones ("<folder>\rt_data.json"): under MONO_IOMAP the program's own file
 * calls read '\' as the folder separator, and so does this (into a copy of the name). */
static const char *windows_name(const char *name, char *copy, size_t size)
{
	const char *iomap = getenv("MONO_IOMAP");
	char *p;
	if (iomap == NULL || *iomap == '\0')
		return name;
	snprintf(copy, size, "%s", name);
	for (p = copy; *p != '\0'; p++)
		if (*p == '\\')
			*p = '/';
	return copy;
}

static void put(FILE *out, const char *body)
{
	unsigned char cs = 0;
	const char *p;
	for (p = body; *p; p++)
		cs ^= (unsigned char)*p;
	fprintf(out, "$%s*%02X\r\n", body, cs);
}

__attribute__((visibility("default"))) int JSON_2_NMEA(const char *filename, const char *json, char mode, int useGSM)
{
	FILE *in, *out;
	static char text[1 << 20];
	char body[1024];
	size_t n;
	int count = 0;
	char *p;
	char json_name[4096], nmea_name[4096];

	(void)useGSM;
	json = windows_name(json, json_name, sizeof json_name);
	filename = windows_name(filename, nmea_name, sizeof nmea_name);
	in = fopen(json, "rb");
	if (in == NULL)
		return -1;
	n = fread(text, 1, sizeof text - 1, in);
	text[n] = '\0';
	fclose(in);
	out = fopen(filename, "w");
	if (out == NULL)
		return -2;
	/* every {"sat": <n>, "data": "<hex>"} object of the answer */
	for (p = strstr(text, "\"sat\""); p != NULL; p = strstr(p + 1, "\"sat\"")) {
		int sat = atoi(strchr(p, ':') + 1);
		char *d = strstr(p, "\"data\"");
		char *q, *e;
		if (d == NULL)
			break;
		q = strchr(strchr(d, ':'), '"');
		if (q == NULL || (e = strchr(q + 1, '"')) == NULL || e - q - 1 > 900)
			break;
		snprintf(body, sizeof body, "PSTMEPHEM,%d,%d,%.*s", sat, (int)(e - q - 1) / 2, (int)(e - q - 1), q + 1);
		put(out, body);
		count++;
	}
	(void)mode;
	fclose(out);
	return count;
}
