#!/usr/bin/env python3
"""Stand-in for a GNSS receiver on a serial line (the device itself cannot be had here).

It makes a pseudo-terminal pair with socat, links the program's end under a name that
SerialPort.GetPortNames lists under Mono (default /dev/ttyUSB0), and takes the receiver's side
of the line:

  --mode nmea     (default) writes, once a second, GGA, GSA, GSV, RMC, VTG and the $PSTMTG and
                  $PSTMCPU lines of a receiver moving round a circular track (see NMEA mode
                  below) and answers the $PSTM commands; $PSTMFWUPGRADE (or the bootloader sync
                  word, as after a reset in recovery) switches it to the firmware-upgrade
                  protocol, and it goes back to NMEA when the upgrade ends.
  --mode upgrade  only the firmware-upgrade protocol (a receiver held in its bootloader).

NMEA mode: the position moves at --speed m/s round a circle of --radius m about --lat/--lon; ten
GPS satellites are in view, eight used in the fix. Commands (the checksum is optional, a line
ends with CR LF or LF):
  $PSTMGETSWVER[,id]          -> $PSTMVER,<text>: id 0 (or none) GNSSLIB, 1 OS20LIB, 2 GPSAPP,
                                 4 WAASLIB, 6 BINIMG, 7 the chip, 10 SWCFG, 255 all of them;
                                 another id -> $PSTMVERERROR
  $PSTMCOLD[,mask] $PSTMWARM $PSTMHOT
                              -> the receiver restarts: its $PSTMVER lines (as $PSTMGETSWVER,255
                                 answers), the fix is lost (GGA quality 0, RMC status V, GSA mode
                                 1) and comes back after 8 s, 4 s or 1 s, then $PSTMTTFF,<ms>; a
                                 cold start whose mask is not hexadecimal is ignored
  $PSTMSRR                    -> system reset: the current parameters are read back from NVM, the
                                 $PSTMVER lines, and the fix comes back after 4 s
  $PSTMGETPAR,<s><id>         -> $PSTMSETPAR,<s><id>,<value> (s: 1 current, 2 default, 3 NVM;
                                 id 00: every parameter of s); unknown storage or id
                                 -> $PSTMGETPARERROR
  $PSTMSETPAR,1<id>,<value>[,<mode>]
                              -> $PSTMSETPAROK,1<id> (mode 0 replaces, 1 ORs, 2 ANDs the
                                 hexadecimal value); unknown id, storage other than 1, value not
                                 hexadecimal or bad mode -> $PSTMSETPARERROR
  $PSTMSAVEPAR                -> the current parameters go to NVM, $PSTMSAVEPAROK
  $PSTMRESTOREPAR             -> current and NVM parameters back to default, $PSTMRESTOREPAROK
  $PSTMGETCONFIG,<s>          -> the configuration block of storage s (1 current, 2 default, 3 NVM):
                                 the lines "[PART1]", "<id>=<value>" for each id below 300,
                                 "[PART2]", "<id>=<value>" for the others (LF-ended), as
                                 hexadecimal in $PSTMSWCONFIG,<count>,<number>,<data> sentences
                                 of 64 bytes numbered from 1; another storage is ignored
  $PSTMSTAGPSPASSGEN,<GPS time>,<vendor id>,<device id>
                              -> $PSTMSTAGPSPASSRTN,<password> (predictive assistance, V7)
  $PSTMSTAGPS8PASSGEN,<GPS time>,<vendor id>,<model id>
                              -> $PSTMSTAGPS8PASSRTN,<password>,<product id> (V8, real time);
                                 the password is made from the request and the chip's id, the
                                 product id is the chip's id; a time that is not a number or an
                                 empty id -> $PSTMSTAGPSPASSGENERROR ($PSTMSTAGPS8PASSGENERROR)
  $PSTMSTAGPSSATSEED,<block>,<hex>  $PSTMSTAGPSSEEDPKT,<block>,<hex>
                              -> $PSTMSTAGPSSATSEEDOK ($PSTMSTAGPSSEEDPKTOK): one block of the
                                 predicted seed kept; block not a number or data not whole bytes
                                 of hexadecimal -> $PSTMSTAGPSSATSEEDERROR ($PSTMSTAGPSSEEDPKTERROR)
  $PSTMEPHEM,<sat>,<bytes>,<hex>  $PSTMALMANAC,<sat>,<bytes>,<hex>
                              -> $PSTMEPHEMOK ($PSTMALMANACOK): the satellite's data kept; a
                                 byte count that is not the data's -> $PSTMEPHEMERROR
                                 ($PSTMALMANACERROR)
  $PSTMINITTIME,<day>,<month>,<year>,<hour>,<minute>,<second>
                              -> $PSTMINITTIMEOK; not a date and time -> $PSTMINITTIMEERROR
  anything else is ignored (logged on standard error).

Firmware-upgrade protocol, device side, as 009_FWUpgrade/src/MainForm.cs drives it:
  sync word F4 01 D5 BC (little-endian 0xBCD501F4) -> answer 73 40 98 83 once; 0xA3 -> 0xCC;
  20-byte options block <eraseNVM, programOnly, dump, baudCode, size, crc, nvmOffset, nvmSize>;
  download baud switch, then 'J' -> 0xCC, then 0xCC (initialised); 0xCC after the program-area
  erase unless programOnly, 0xCC after the NVM erase if eraseNVM; the image in 16 KiB blocks,
  0xCC after each; then the CRC (Ethernet CRC-32 seeded with the size, over the image received)
  compared with the options' CRC: 0xCC when it matches, 0xEE when not. With the dump flag it then
  waits for 'J' and sends the image back in 16 KiB blocks, each acknowledged with 0xCC.

Usage:
  python3 stubs/receiver/receiver.py [--link /dev/ttyUSB0] [--mode nmea|upgrade]
      [--flash FILE] [--corrupt OFFSET] [--lat 45.07 --lon 7.68 --alt 240] [--version TEXT]
      [--radius 150 --speed 5] [--debug-link /dev/ttyUSB1] [--nmea410]
  --link     path of the program's end (a /dev/ttyUSBn or /dev/ttyACMn name is listed by Mono's
             SerialPort.GetPortNames; any other path, e.g. under /tmp, can still be opened)
  --debug-link  second port, the receiver's debug port: once a second a "[time][TRK] ..." and a
             "[time][NAV] ..." trace line
  --nmea410  a receiver set to NMEA 4.10: GSA ends with the system id (1, GPS), GSV with the
             signal id (1, L1 C/A)
  --flash    file the received image is written to (the receiver's flash)
  --corrupt  flip the byte at OFFSET of each received image, as a line error would: the CRC
             check then fails
  Prints "ready <link>" on standard output when the line is up; logs to standard error; stops on
  SIGINT/SIGTERM, or when the process that started it ends (removing the link). Needs socat and
  Python 3.

Mono 6.8 cannot open a pseudo-terminal by itself (see stubs/receiver/mono-pty); start the
program with:  MONO_IOMAP=all stubs/receiver/mono-pty mono 009_FWUpgrade/bin/Debug/net48/FWUpgrade.exe
"""

import argparse
import datetime
import hashlib
import math
import os
import select
import signal
import struct
import subprocess
import sys
import tempfile
import termios
import threading
import time
import tty

SYNC_HOST = struct.pack('<I', 0xBCD501F4)
SYNC_DEVICE = struct.pack('<I', 0x83984073)
START = 0xA3
ACK = 0xCC
NAK = 0xEE
BLOCK = 16 * 1024
OPTIONS = struct.Struct('<BBBBiIii')
BAUD_CODES = {0: 57600, 1: 115200, 2: 230400, 3: 460800, 4: 921600,
              5: 4800, 6: 9600, 7: 14400, 8: 19200, 9: 38400}


def log(text):
    sys.stderr.write('receiver: %s\n' % text)
    sys.stderr.flush()


def _crc_table():
    table = []
    for i in range(256):
        crc = i << 24
        for _ in range(8):
            crc = ((crc << 1) ^ 0x04C11DB7) if crc & 0x80000000 else (crc << 1)
            crc &= 0xFFFFFFFF
        table.append(crc)
    return table


CRC_TABLE = _crc_table()
# The Ethernet CRC feeds each byte from its low bit: the table is indexed by the byte reversed.
REVERSED = [int('{:08b}'.format(i)[::-1], 2) for i in range(256)]


def ether_crc32(crc, data):
    """Ethernet CRC-32 (polynomial 0x04C11DB7, no final inversion), continued from crc."""
    for b in data:
        crc = ((crc << 8) & 0xFFFFFFFF) ^ CRC_TABLE[((crc >> 24) ^ REVERSED[b]) & 0xFF]
    return crc


def nmea(body):
    checksum = 0
    for c in body.encode('ascii'):
        checksum ^= c
    return ('$%s*%02X\r\n' % (body, checksum)).encode('ascii')


# Configuration data block of the receiver: parameter id -> default value (hexadecimal text).
DEFAULT_PARAMETERS = {
    101: '0', 102: 'a', 104: '0', 105: '1', 121: '0', 122: '0', 124: '0', 125: '0', 126: '1',
    127: '0', 128: '0', 129: '1', 131: '5', 135: '0', 190: '0', 197: '0', 198: '0', 200: '1a',
    201: '80000c', 202: '0', 211: '12c', 220: '0', 221: '3e8', 222: '0', 227: '0', 228: '0',
    305: '5',
}

# Software versions by $PSTMGETSWVER id (the GNSSLIB one comes from --version).
VERSIONS = {1: 'OS20LIB_4.4.0_ARM', 2: 'GPSAPP_2.1.0_ARM', 4: 'WAASLIB_2.18.0_ARM',
            6: 'BINIMG_4.6.14.1_ARM', 7: 'STA8090_822bc043', 10: 'SWCFG_8306532d'}

# Time to fix after each start command, in seconds.
RESTART_DELAYS = {'PSTMCOLD': 8.0, 'PSTMWARM': 4.0, 'PSTMHOT': 1.0, 'PSTMSRR': 4.0}

# Satellites in view: PRN -> (elevation, azimuth, C/N0) at the start; they turn slowly in azimuth.
SATELLITES = [(2, 62, 45, 47), (5, 38, 120, 44), (7, 71, 300, 48), (9, 25, 200, 40),
              (13, 48, 80, 45), (15, 15, 250, 36), (18, 33, 20, 42), (21, 55, 160, 46),
              (26, 10, 330, 33), (30, 20, 100, 38)]
USED = 8


def is_hex(text):
    try:
        int(text, 16)
        return True
    except ValueError:
        return False


def gps_time(now):
    """GPS week and time of week (s) of a UTC time (18 leap seconds)."""
    delta = now - datetime.datetime(1980, 1, 6) + datetime.timedelta(seconds=18)
    seconds = delta.total_seconds()
    return int(seconds // 604800), seconds % 604800


class Abort(Exception):
    """The host stopped answering: the receiver leaves the upgrade protocol."""


class Line(object):
    """The receiver's end of the serial line."""

    def __init__(self, path):
        self.fd = os.open(path, os.O_RDWR | os.O_NOCTTY)
        tty.setraw(self.fd)
        os.set_blocking(self.fd, False)
        self.lock = threading.Lock()

    def read(self, timeout):
        """Whatever bytes arrive within timeout seconds (b'' if none)."""
        ready, _, _ = select.select([self.fd], [], [], timeout)
        if not ready:
            return b''
        try:
            return os.read(self.fd, 65536)
        except (BlockingIOError, InterruptedError):
            return b''

    def write(self, data, timeout=5.0):
        """Writes all of data, waiting for room up to timeout seconds."""
        with self.lock:
            end = time.monotonic() + timeout
            while data:
                try:
                    n = os.write(self.fd, data)
                    data = data[n:]
                except BlockingIOError:
                    left = end - time.monotonic()
                    if left <= 0:
                        raise Abort('line blocked')
                    select.select([], [self.fd], [], left)

    def offer(self, data, still=None):
        """Writes data if the line takes it now, else drops it (nobody is listening); with an
        event, only while it is still set (checked under the line's lock)."""
        with self.lock:
            if still is not None and not still.is_set():
                return
            try:
                os.write(self.fd, data)
            except BlockingIOError:
                pass

    def flush_input(self):
        termios.tcflush(self.fd, termios.TCIFLUSH)


class Receiver(object):

    def __init__(self, line, args, debug=None):
        self.line = line
        self.debug = debug
        self.args = args
        self.pending = b''
        self.talking = threading.Event()
        self.stopped = threading.Event()
        self.started = time.monotonic()
        # The first fix comes 2 s after power-up; a start command puts it off again.
        self.fix_at = self.started + 2.0
        self.restart_at = None
        self.parameters = {1: dict(DEFAULT_PARAMETERS), 2: dict(DEFAULT_PARAMETERS),
                           3: dict(DEFAULT_PARAMETERS)}
        # $PSTM commands: name -> handler(fields). Extend here for more commands.
        self.commands = {
            'PSTMGETSWVER': self.cmd_getswver,
            'PSTMFWUPGRADE': self.cmd_fwupgrade,
            'PSTMCOLD': self.cmd_restart,
            'PSTMWARM': self.cmd_restart,
            'PSTMHOT': self.cmd_restart,
            'PSTMSRR': self.cmd_restart,
            'PSTMGETPAR': self.cmd_getpar,
            'PSTMSETPAR': self.cmd_setpar,
            'PSTMSAVEPAR': self.cmd_savepar,
            'PSTMRESTOREPAR': self.cmd_restorepar,
            'PSTMGETCONFIG': self.cmd_getconfig,
            'PSTMSTAGPSPASSGEN': self.cmd_passgen,
            'PSTMSTAGPS8PASSGEN': self.cmd_passgen,
            'PSTMSTAGPSSATSEED': self.cmd_seed,
            'PSTMSTAGPSSEEDPKT': self.cmd_seed,
            'PSTMEPHEM': self.cmd_satdata,
            'PSTMALMANAC': self.cmd_satdata,
            'PSTMINITTIME': self.cmd_inittime,
        }
        # Assistance data received: seed blocks by number, ephemeris and almanac by satellite.
        self.seed = {}
        self.ephemeris = {}
        self.almanac = {}

    # ---- NMEA mode -------------------------------------------------------------------------

    def position(self, elapsed):
        """Latitude, longitude (degrees), speed (knots) and course (degrees) on the track."""
        angle = self.args.speed * elapsed / self.args.radius
        north = self.args.radius * math.sin(angle)
        east = self.args.radius * (1 - math.cos(angle))
        lat = self.args.lat + north / 111320.0
        lon = self.args.lon + east / (111320.0 * math.cos(math.radians(self.args.lat)))
        course = math.degrees(angle) % 360.0
        return lat, lon, self.args.speed * 3600.0 / 1852.0, course

    def sentences(self, now):
        elapsed = time.monotonic() - self.started
        fixed = time.monotonic() >= self.fix_at
        hms = now.strftime('%H%M%S') + '.%03d' % (now.microsecond // 1000)
        # NMEA 4.10 ends GSA with the system id and GSV with the signal id
        system = ',1' if self.args.nmea410 else ''
        out = b''
        if fixed:
            lat, lon, knots, course = self.position(elapsed)
            lat_text = '%02d%07.4f,%s' % (int(abs(lat)), (abs(lat) % 1) * 60, 'N' if lat >= 0 else 'S')
            lon_text = '%03d%08.5f,%s' % (int(abs(lon)), (abs(lon) % 1) * 60, 'E' if lon >= 0 else 'W')
            out += nmea('GPGGA,%s,%s,%s,1,%02d,0.9,%.1f,M,47.0,M,,' % (hms, lat_text, lon_text, USED, self.args.alt))
            used = ','.join('%02d' % sat[0] for sat in SATELLITES[:USED])
            out += nmea('GPGSA,A,3,%s,,,,,1.6,0.9,1.3' % used + system)
        else:
            knots, course = 0.0, 0.0
            out += nmea('GPGGA,%s,,,,,0,00,99.0,,M,,M,,' % hms)
            out += nmea('GPGSA,A,1,,,,,,,,,,,,,99.0,99.0,99.0' + system)
        # Satellites in view, four a sentence; C/N0 only once they are tracked.
        count = len(SATELLITES)
        total = (count + 3) // 4
        for index in range(total):
            body = 'GPGSV,%d,%d,%02d' % (total, index + 1, count)
            for prn, elevation, azimuth, cn0 in SATELLITES[index * 4:index * 4 + 4]:
                turning = int(azimuth + elapsed / 240.0) % 360
                snr = ('%02d' % cn0) if elapsed > 1.0 else ''
                body += ',%02d,%02d,%03d,%s' % (prn, elevation, turning, snr)
            out += nmea(body + system)
        if fixed:
            out += nmea('GPRMC,%s,A,%s,%s,%.1f,%.1f,%s,,,A' % (hms, lat_text, lon_text, knots, course, now.strftime('%d%m%y')))
            out += nmea('GPVTG,%.1f,T,,M,%.1f,N,%.1f,K,A' % (course, knots, knots * 1.852))
        else:
            out += nmea('GPRMC,%s,V,,,,,,,%s,,,N' % (hms, now.strftime('%d%m%y')))
            out += nmea('GPVTG,,T,,M,,N,,K,N')
        week, tow = gps_time(now)
        out += nmea('PSTMTG,%d,%.1f,%02d,%d,%d,%d,%d' % (week, tow, USED if fixed else 0,
                                                        int(elapsed * 1000), 1, 0, 1 if fixed else 0))
        out += nmea('PSTMCPU,%.2f,-1,98' % (20.0 + 5.0 * math.sin(elapsed / 10.0)))
        if fixed and self.restart_at is not None:
            out += nmea('PSTMTTFF,%d' % int((self.fix_at - self.restart_at) * 1000))
            self.restart_at = None
        return out

    def debug_lines(self):
        """The trace of the debug port: tracking and navigation state."""
        elapsed = time.monotonic() - self.started
        fixed = time.monotonic() >= self.fix_at
        stamp = '[%010.3f]' % elapsed
        text = '%s[TRK] in view %d, tracked %d, best C/N0 %d\r\n' % (
            stamp, len(SATELLITES), len(SATELLITES), max(sat[3] for sat in SATELLITES))
        if fixed:
            lat, lon, knots, course = self.position(elapsed)
            text += '%s[NAV] fix 3D, used %d, lat %.6f lon %.6f\r\n' % (stamp, USED, lat, lon)
        else:
            text += '%s[NAV] no fix\r\n' % stamp
        return text.encode('ascii')

    def talk(self):
        parent = os.getppid()
        while not self.stopped.is_set():
            if os.getppid() != parent:
                # Whoever started it is gone (a test host killed mid-run): stop with it.
                self.stopped.set()
                break
            if self.talking.is_set():
                # Built outside the lock, written only if no upgrade began meanwhile.
                self.line.offer(self.sentences(datetime.datetime.utcnow()), self.talking)
                if self.debug is not None:
                    self.debug.offer(self.debug_lines())
            self.stopped.wait(1.0)

    def nmea_mode(self):
        """Answers commands until an upgrade starts; returns True when the host already sent
        the sync word (no $PSTMFWUPGRADE first), False when the command announced it."""
        self.talking.set()
        while not self.stopped.is_set():
            data = self.line.read(0.5)
            if not data:
                continue
            self.pending += data
            if SYNC_HOST in self.pending:
                # A receiver just out of reset is in its bootloader: the sync word starts it.
                self.talking.clear()
                self.pending = self.pending[self.pending.index(SYNC_HOST):]
                log('sync word in NMEA mode: bootloader')
                return True
            while b'\n' in self.pending:
                raw, self.pending = self.pending.split(b'\n', 1)
                # BinaryWriter.Write(string) puts a length byte before the text: start at '$'.
                start = raw.find(b'$')
                if start < 0:
                    continue
                text = raw[start:].decode('ascii', 'replace').strip()
                body = text[1:].split('*', 1)[0]
                fields = body.split(',')
                handler = self.commands.get(fields[0])
                if handler is None:
                    log('ignored: %s' % text)
                    continue
                log('command: %s' % text)
                if handler(fields):
                    return False
        return False

    def answer(self, body):
        self.line.write(nmea(body))

    def cmd_getswver(self, fields):
        versions = dict(VERSIONS)
        versions[0] = self.args.version
        wanted = fields[1] if len(fields) > 1 and fields[1] != '' else '0'
        if not wanted.isdigit():
            self.answer('PSTMVERERROR')
        elif int(wanted) == 255:
            for key in sorted(versions):
                self.answer('PSTMVER,%s' % versions[key])
        elif int(wanted) in versions:
            self.answer('PSTMVER,%s' % versions[int(wanted)])
        else:
            self.answer('PSTMVERERROR')
        return False

    def cmd_restart(self, fields):
        name = fields[0]
        if name == 'PSTMCOLD' and len(fields) > 1 and fields[1] != '' and not is_hex(fields[1]):
            log('%s: mask %r is not hexadecimal: ignored' % (name, fields[1]))
            return False
        if name == 'PSTMSRR':
            self.parameters[1] = dict(self.parameters[3])
        now = time.monotonic()
        self.restart_at = now
        self.fix_at = now + RESTART_DELAYS[name]
        log('%s: fix in %.0f s' % (name, RESTART_DELAYS[name]))
        # a restarting receiver prints its versions, which start the program's time-to-fix count
        return self.cmd_getswver([name, '255'])

    def parameter_key(self, text):
        """(storage, id) of a <s><id> field, None when malformed."""
        if len(text) < 2 or not text.isdigit() or int(text[0]) not in self.parameters:
            return None
        return int(text[0]), int(text[1:])

    def cmd_getpar(self, fields):
        key = self.parameter_key(fields[1]) if len(fields) > 1 else None
        if key is None:
            self.answer('PSTMGETPARERROR')
            return False
        storage, ident = key
        table = self.parameters[storage]
        if ident == 0:
            for ident in sorted(table):
                self.answer('PSTMSETPAR,%d%d,%s' % (storage, ident, table[ident]))
        elif ident in table:
            self.answer('PSTMSETPAR,%d%d,%s' % (storage, ident, table[ident]))
        else:
            self.answer('PSTMGETPARERROR')
        return False

    def cmd_setpar(self, fields):
        key = self.parameter_key(fields[1]) if len(fields) > 2 else None
        mode = fields[3] if len(fields) > 3 and fields[3] != '' else '0'
        if (key is None or key[0] != 1 or key[1] not in self.parameters[1]
                or not is_hex(fields[2]) or mode not in ('0', '1', '2')):
            self.answer('PSTMSETPARERROR')
            return False
        storage, ident = key
        value = int(fields[2], 16)
        old = int(self.parameters[1][ident], 16)
        if mode == '1':
            value |= old
        elif mode == '2':
            value &= old
        self.parameters[1][ident] = '%x' % value
        self.answer('PSTMSETPAROK,%d%d' % (storage, ident))
        return False

    def cmd_savepar(self, fields):
        self.parameters[3] = dict(self.parameters[1])
        self.answer('PSTMSAVEPAROK')
        return False

    def cmd_restorepar(self, fields):
        self.parameters[1] = dict(self.parameters[2])
        self.parameters[3] = dict(self.parameters[2])
        self.answer('PSTMRESTOREPAROK')
        return False

    def cmd_getconfig(self, fields):
        storage = int(fields[1]) if len(fields) > 1 and fields[1].isdigit() else 0
        if storage not in self.parameters:
            log('PSTMGETCONFIG: storage %r ignored' % fields[1:])
            return False
        table = self.parameters[storage]
        text = '[PART1]\n' + ''.join('%d=%s\n' % (i, table[i]) for i in sorted(table) if i < 300)
        text += '[PART2]\n' + ''.join('%d=%s\n' % (i, table[i]) for i in sorted(table) if i >= 300)
        data = text.encode('ascii')
        parts = [data[i:i + 64] for i in range(0, len(data), 64)]
        for number, part in enumerate(parts, 1):
            self.answer('PSTMSWCONFIG,%d,%d,%s' % (len(parts), number, part.hex().upper()))
        return False

    def cmd_passgen(self, fields):
        if len(fields) != 4 or not fields[1].isdigit() or fields[2] == '' or fields[3] == '':
            self.answer(fields[0] + 'ERROR')
            return False
        chip = VERSIONS[7].split('_')[-1]
        digest = hashlib.sha256(','.join(fields[1:] + [chip]).encode('ascii')).hexdigest()
        password = digest[:16]
        if fields[0] == 'PSTMSTAGPSPASSGEN':
            self.answer('PSTMSTAGPSPASSRTN,%s' % password)
        else:
            self.answer('PSTMSTAGPS8PASSRTN,%s,%s' % (password, chip))
        return False

    @staticmethod
    def hex_bytes(text):
        """The bytes of a hexadecimal text, None when it is not whole bytes of hexadecimal."""
        try:
            return bytes.fromhex(text) if len(text) % 2 == 0 and text else None
        except ValueError:
            return None

    def cmd_seed(self, fields):
        data = self.hex_bytes(fields[2]) if len(fields) == 3 and fields[1].isdigit() else None
        if data is None:
            self.answer(fields[0] + 'ERROR')
            return False
        self.seed[int(fields[1])] = data
        self.answer(fields[0] + 'OK')
        return False

    def cmd_satdata(self, fields):
        data = None
        if len(fields) == 4 and fields[1].isdigit() and fields[2].isdigit():
            data = self.hex_bytes(fields[3])
        if data is None or len(data) != int(fields[2]):
            self.answer(fields[0] + 'ERROR')
            return False
        (self.ephemeris if fields[0] == 'PSTMEPHEM' else self.almanac)[int(fields[1])] = data
        self.answer(fields[0] + 'OK')
        return False

    def cmd_inittime(self, fields):
        try:
            day, month, year, hour, minute, second = (int(f) for f in fields[1:])
            datetime.datetime(year, month, day, hour, minute, second)
        except ValueError:
            self.answer('PSTMINITTIMEERROR')
            return False
        self.answer('PSTMINITTIMEOK')
        return False

    def cmd_fwupgrade(self, fields):
        self.talking.clear()
        # Let a sentence being written finish before the answer.
        with self.line.lock:
            pass
        self.line.write(b'$PSTMFWUPGRADEOK\r\n')
        self.pending = b''
        return True

    # ---- firmware-upgrade protocol -----------------------------------------------------------

    def take(self, count, timeout):
        """Exactly count bytes, each gap shorter than timeout seconds."""
        while len(self.pending) < count:
            data = self.line.read(timeout)
            if not data:
                raise Abort('timed out waiting for %d bytes' % (count - len(self.pending)))
            self.pending += data
        data, self.pending = self.pending[:count], self.pending[count:]
        return data

    def wait_for(self, byte, timeout):
        """Drops bytes until byte comes."""
        end = time.monotonic() + timeout
        while True:
            index = self.pending.find(bytes([byte]))
            if index >= 0:
                self.pending = self.pending[index + 1:]
                return
            self.pending = b''
            left = end - time.monotonic()
            if left <= 0 or self.stopped.is_set():
                raise Abort('timed out waiting for 0x%02X' % byte)
            self.pending += self.line.read(min(left, 0.5))

    def wait_for_sync(self, timeout):
        end = time.monotonic() + timeout
        while SYNC_HOST not in self.pending:
            left = end - time.monotonic()
            if left <= 0 or self.stopped.is_set():
                raise Abort('no sync word')
            # Keep the tail: the word may be split over two reads.
            self.pending = self.pending[-3:] + self.line.read(min(left, 0.5))
        self.pending = self.pending[self.pending.index(SYNC_HOST) + len(SYNC_HOST):]

    def upgrade(self, sync_timeout):
        self.wait_for_sync(sync_timeout)
        self.line.write(SYNC_DEVICE)
        log('synchronised')
        # The host keeps sending sync words until it sees the answer, then 0xA3.
        self.wait_for(START, 5.0)
        self.line.write(bytes([ACK]))
        erase_nvm, program_only, dump, baud_code, size, crc, nvm_offset, nvm_size = \
            OPTIONS.unpack(self.take(OPTIONS.size, 5.0))
        log('options: eraseNVM=%d programOnly=%d dump=%d baud=%s size=%d crc=%08X nvm=%d@%d'
            % (erase_nvm, program_only, dump, BAUD_CODES.get(baud_code, baud_code), size, crc,
               nvm_size, nvm_offset))
        # Download baud rate: the line speed of a pseudo-terminal is only a setting; the host
        # sends 'J' at the new rate until it gets 0xCC.
        self.pending = b''
        self.wait_for(ord('J'), 5.0)
        self.line.write(bytes([ACK]))
        time.sleep(0.2)
        self.line.flush_input()
        self.pending = b''
        self.line.write(bytes([ACK]))
        if not program_only:
            time.sleep(0.2)
            self.line.write(bytes([ACK]))
            log('program area erased')
            if erase_nvm:
                time.sleep(0.2)
                self.line.write(bytes([ACK]))
                log('NVM erased (%d bytes)' % nvm_size)
        image = bytearray()
        while len(image) < size:
            image += self.take(min(BLOCK, size - len(image)), 5.0)
            self.line.write(bytes([ACK]))
        log('received %d bytes' % len(image))
        if self.args.corrupt is not None and self.args.corrupt < len(image):
            image[self.args.corrupt] ^= 0xFF
        computed = ether_crc32(ether_crc32(0, struct.pack('<I', size)), image)
        if self.args.flash:
            with open(self.args.flash, 'wb') as flash:
                flash.write(image)
        if computed != crc:
            self.line.write(bytes([NAK]))
            log('CRC mismatch: computed %08X, expected %08X' % (computed, crc))
            return
        self.line.write(bytes([ACK]))
        log('CRC ok %08X: programmed' % computed)
        if dump:
            self.wait_for(ord('J'), 60.0)
            for start in range(0, len(image), BLOCK):
                self.line.write(bytes(image[start:start + BLOCK]))
                self.wait_for(ACK, 5.0)
            log('dumped %d bytes' % len(image))

    def run(self):
        threading.Thread(target=self.talk, daemon=True).start()
        while not self.stopped.is_set():
            if self.args.mode == 'upgrade':
                try:
                    self.upgrade(1.0)
                except Abort:
                    self.pending = b''
                continue
            self.nmea_mode()
            if self.stopped.is_set():
                break
            try:
                self.upgrade(10.0)
            except Abort as e:
                log('upgrade stopped: %s' % e)
            self.pending = b''


def main():
    parser = argparse.ArgumentParser(description='GNSS receiver stand-in on a pseudo-terminal')
    parser.add_argument('--link', default='/dev/ttyUSB0')
    parser.add_argument('--mode', choices=['nmea', 'upgrade'], default='nmea')
    parser.add_argument('--flash')
    parser.add_argument('--corrupt', type=int)
    parser.add_argument('--lat', type=float, default=45.0703)
    parser.add_argument('--lon', type=float, default=7.6869)
    parser.add_argument('--alt', type=float, default=240.0)
    parser.add_argument('--version', default='GNSSLIB_8.4.18.25_ARM')
    parser.add_argument('--radius', type=float, default=150.0)
    parser.add_argument('--speed', type=float, default=5.0)
    parser.add_argument('--debug-link')
    parser.add_argument('--nmea410', action='store_true')
    args = parser.parse_args()

    workdir = tempfile.mkdtemp(prefix='receiver-')
    inner = os.path.join(workdir, 'receiver')
    links = [(args.link, inner)]
    if args.debug_link:
        links.append((args.debug_link, os.path.join(workdir, 'debug')))
    socats = [subprocess.Popen(['socat', 'pty,raw,echo=0,link=%s' % outer,
                                'pty,raw,echo=0,link=%s' % own]) for outer, own in links]
    end = time.monotonic() + 10
    while not all(os.path.exists(outer) and os.path.exists(own) for outer, own in links):
        if any(socat.poll() is not None for socat in socats) or time.monotonic() > end:
            log('socat did not start')
            return 1
        time.sleep(0.05)
    receiver = Receiver(Line(inner), args, Line(links[1][1]) if args.debug_link else None)

    def stop(signum, frame):
        receiver.stopped.set()

    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)
    print('ready %s' % args.link, flush=True)
    try:
        receiver.run()
    finally:
        for socat in socats:
            socat.terminate()
            socat.wait()
        for path in [path for pair in links for path in pair]:
            if os.path.lexists(path):
                os.unlink(path)
        os.rmdir(workdir)
    return 0


if __name__ == '__main__':
    sys.exit(main())
