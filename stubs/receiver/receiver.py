#!/usr/bin/env python3
"""Stand-in for a GNSS receiver on a serial line (the device itself cannot be had here).

It makes a pseudo-terminal pair with socat, links the program's end under a name that
SerialPort.GetPortNames lists under Mono (default /dev/ttyUSB0), and takes the receiver's side
of the line:

  --mode nmea     (default) writes NMEA sentences (GGA, RMC) once a second and answers $PSTM
                  commands; $PSTMFWUPGRADE (or the bootloader sync word, as after a reset in
                  recovery) switches it to the firmware-upgrade protocol, and it goes back to
                  NMEA when the upgrade ends.
  --mode upgrade  only the firmware-upgrade protocol (a receiver held in its bootloader).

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
  --link     path of the program's end (a /dev/ttyUSBn or /dev/ttyACMn name is listed by Mono's
             SerialPort.GetPortNames; any other path, e.g. under /tmp, can still be opened)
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

    def offer(self, data):
        """Writes data if the line takes it now, else drops it (nobody is listening)."""
        with self.lock:
            try:
                os.write(self.fd, data)
            except BlockingIOError:
                pass

    def flush_input(self):
        termios.tcflush(self.fd, termios.TCIFLUSH)


class Receiver(object):

    def __init__(self, line, args):
        self.line = line
        self.args = args
        self.pending = b''
        self.talking = threading.Event()
        self.stopped = threading.Event()
        # $PSTM commands: name -> handler(fields). Extend here for more commands.
        self.commands = {
            'PSTMGETSWVER': self.cmd_getswver,
            'PSTMFWUPGRADE': self.cmd_fwupgrade,
        }

    # ---- NMEA mode -------------------------------------------------------------------------

    def sentences(self, now):
        lat, lon = self.args.lat, self.args.lon
        lat_text = '%02d%07.4f,%s' % (int(abs(lat)), (abs(lat) % 1) * 60, 'N' if lat >= 0 else 'S')
        lon_text = '%03d%07.4f,%s' % (int(abs(lon)), (abs(lon) % 1) * 60, 'E' if lon >= 0 else 'W')
        hms = now.strftime('%H%M%S') + '.%03d' % (now.microsecond // 1000)
        return (nmea('GPGGA,%s,%s,%s,1,08,0.9,%.1f,M,47.0,M,,' % (hms, lat_text, lon_text, self.args.alt))
                + nmea('GPRMC,%s,A,%s,%s,0.0,0.0,%s,,,A' % (hms, lat_text, lon_text, now.strftime('%d%m%y'))))

    def talk(self):
        parent = os.getppid()
        while not self.stopped.is_set():
            if os.getppid() != parent:
                # Whoever started it is gone (a test host killed mid-run): stop with it.
                self.stopped.set()
                break
            if self.talking.is_set():
                self.line.offer(self.sentences(datetime.datetime.utcnow()))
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

    def cmd_getswver(self, fields):
        self.line.write(nmea('PSTMVER,%s' % self.args.version))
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
    parser.add_argument('--version', default='STANDIN_1.0.0')
    args = parser.parse_args()

    workdir = tempfile.mkdtemp(prefix='receiver-')
    inner = os.path.join(workdir, 'receiver')
    socat = subprocess.Popen(['socat', 'pty,raw,echo=0,link=%s' % args.link,
                              'pty,raw,echo=0,link=%s' % inner])
    end = time.monotonic() + 10
    while not (os.path.exists(args.link) and os.path.exists(inner)):
        if socat.poll() is not None or time.monotonic() > end:
            log('socat did not start')
            return 1
        time.sleep(0.05)
    receiver = Receiver(Line(inner), args)

    def stop(signum, frame):
        receiver.stopped.set()

    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)
    print('ready %s' % args.link, flush=True)
    try:
        receiver.run()
    finally:
        socat.terminate()
        socat.wait()
        for path in (args.link, inner):
            if os.path.lexists(path):
                os.unlink(path)
        os.rmdir(workdir)
    return 0


if __name__ == '__main__':
    sys.exit(main())
