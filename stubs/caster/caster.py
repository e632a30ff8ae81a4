#!/usr/bin/env python3
"""Stand-in for a correction (RTCM) caster, the server an assistance station connects to (no
caster can be had here).

usage: caster.py PORT LAT LON HEIGHT [--host 127.0.0.1] [--id 0] [--period 1.0]

It listens on HOST:PORT for TCP and for UDP. A TCP client gets, from the moment it connects
and once every PERIOD seconds, an RTCM 3 message 1005 (stationary reference station: ARP as
ECEF X/Y/Z) built from the station position LAT, LON (degrees) and HEIGHT (metres above the
WGS 84 ellipsoid), framed as RTCM 3 frames are: preamble 0xD3, 6 reserved bits and a 10-bit
length, the message, CRC-24Q. UDP has no connection: a client is known from its first
datagram, and from then on gets the same frames at its address. It prints "listening PORT"
once it is ready and runs until killed.
"""
import argparse
import math
import socket
import sys
import threading
import time


def crc24q(data):
    crc = 0
    for byte in data:
        crc ^= byte << 16
        for _ in range(8):
            crc <<= 1
            if crc & 0x1000000:
                crc ^= 0x1864CFB
    return crc & 0xFFFFFF


class Bits:
    def __init__(self):
        self.value = 0
        self.count = 0

    def put(self, value, width):
        self.value = (self.value << width) | (value & ((1 << width) - 1))
        self.count += width
        return self

    def to_bytes(self):
        pad = (-self.count) % 8
        return (self.value << pad).to_bytes((self.count + pad) // 8, "big")


def frame(message):
    head = bytes([0xD3, (len(message) >> 8) & 0x03, len(message) & 0xFF]) + message
    return head + crc24q(head).to_bytes(3, "big")


def ecef(lat, lon, height):
    a = 6378137.0
    f = 1 / 298.257223563
    e2 = f * (2 - f)
    phi = math.radians(lat)
    lam = math.radians(lon)
    n = a / math.sqrt(1 - e2 * math.sin(phi) ** 2)
    x = (n + height) * math.cos(phi) * math.cos(lam)
    y = (n + height) * math.cos(phi) * math.sin(lam)
    z = (n * (1 - e2) + height) * math.sin(phi)
    return x, y, z


def msg1005(station_id, x, y, z):
    b = Bits()
    b.put(1005, 12).put(station_id, 12).put(0, 6)           # message, station id, ITRF year
    b.put(1, 1).put(1, 1).put(1, 1).put(0, 1)               # GPS, GLONASS, Galileo, not a physical station
    b.put(round(x * 10000), 38).put(0, 1).put(0, 1)         # X (0.1 mm), single oscillator, reserved
    b.put(round(y * 10000), 38).put(0, 2)                   # Y, quarter cycle
    b.put(round(z * 10000), 38)                             # Z
    return frame(b.to_bytes())


def serve_tcp(conn, data, period):
    try:
        while True:
            conn.sendall(data)
            time.sleep(period)
    except OSError:
        pass
    finally:
        conn.close()


def serve_udp(sock, data, period):
    clients = set()
    lock = threading.Lock()

    def listen():
        while True:
            _, address = sock.recvfrom(2048)
            with lock:
                clients.add(address)

    threading.Thread(target=listen, daemon=True).start()
    while True:
        with lock:
            for address in list(clients):
                try:
                    sock.sendto(data, address)
                except OSError:
                    clients.discard(address)
        time.sleep(period)


def main():
    parser = argparse.ArgumentParser(description="RTCM 3 caster stand-in (1005 from a station position)")
    parser.add_argument("port", type=int)
    parser.add_argument("lat", type=float)
    parser.add_argument("lon", type=float)
    parser.add_argument("height", type=float)
    parser.add_argument("--host", default="127.0.0.1")
    parser.add_argument("--id", type=int, default=0, help="reference station id of the 1005 message")
    parser.add_argument("--period", type=float, default=1.0, help="seconds between two frames")
    args = parser.parse_args()

    data = msg1005(args.id, *ecef(args.lat, args.lon, args.height))

    tcp = socket.socket(socket.AF_INET, socket.SOCK_STREAM)
    tcp.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    tcp.bind((args.host, args.port))
    tcp.listen(4)
    udp = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
    udp.bind((args.host, args.port))
    threading.Thread(target=serve_udp, args=(udp, data, args.period), daemon=True).start()

    print("listening", args.port, flush=True)
    while True:
        conn, _ = tcp.accept()
        threading.Thread(target=serve_tcp, args=(conn, data, args.period), daemon=True).start()


if __name__ == "__main__":
    try:
        main()
    except KeyboardInterrupt:
        sys.exit(0)
