/*
 * Stand-in for the native assistance-data converters agps_converter_dll.dll (predictive seed V7)
 * and agps_converterv8_dll.dll (predictive seed V8) that AlraLio.CYRIVEL.AGPSConverter.Convert
 * calls; the real libraries cannot be had here. Built twice by the Makefile (V8 defined or not).
 *
 * argv as AGPSConverter builds it: <library> UNUSED UNUSED -c <seed file> <NMEA seed file> [flags]
 * The seed file is read and written back as NMEA commands, one a 32-byte block of the seed in
 * hexadecimal: $PSTMSTAGPSSATSEED,<block>,<hex>*<cs> (V7) or $PSTMSTAGPSSEEDPKT,<block>,<hex>*<cs>
 * (V8). Return codes as AGPSConverter.GetErrorString reads them: -1 arguments, -3 seed not opened,
 * -4 NMEA seed not written.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define BLOCK 32

/* The file names are Windows ones ("<folder>\BinarySeed_....bin"): under MONO_IOMAP the program's own
 * file calls read '\' as the folder separator, and so does this. */
static void windows_name(char *name)
{
	const char *iomap = getenv("MONO_IOMAP");
	if (iomap != NULL && *iomap != '\0')
		for (; *name != '\0'; name++)
			if (*name == '\\')
				*name = '/';
}

static int convert(int argc, char **argv, const char *command)
{
	FILE *in, *out;
	unsigned char buf[BLOCK];
	char line[32 + 2 * BLOCK + 16];
	size_t n, i;
	int block = 0;

	if (argc < 6 || strcmp(argv[3], "-c") != 0)
		return -1;
	windows_name(argv[4]);
	windows_name(argv[5]);
	in = fopen(argv[4], "rb");
	if (in == NULL)
		return -3;
	out = fopen(argv[5], "w");
	if (out == NULL) {
		fclose(in);
		return -4;
	}
	while ((n = fread(buf, 1, BLOCK, in)) > 0) {
		unsigned char cs = 0;
		int len = snprintf(line, sizeof line, "%s,%d,", command, ++block);
		for (i = 0; i < n; i++)
			len += sprintf(line + len, "%02X", buf[i]);
		for (i = 0; line[i] != '\0'; i++)
			cs ^= (unsigned char)line[i];
		fprintf(out, "$%s*%02X\r\n", line, cs);
	}
	fclose(in);
	fclose(out);
	return block > 0 ? 0 : -3;
}

#ifdef V8
__attribute__((visibility("default"))) int agps_converterv8_main(int argc, char **argv)
{
	return convert(argc, argv, "PSTMSTAGPSSEEDPKT");
}
#else
__attribute__((visibility("default"))) int agps_converter_main(int argc, char **argv)
{
	return convert(argc, argv, "PSTMSTAGPSSATSEED");
}
#endif
