#!/usr/bin/env python3
# Usage: python3 stubs/webserver/webserver.py <port> [<folder>]
#
# Stand-in for the web servers the program downloads from (map tile servers, assistance data
# servers), which cannot be reached here. It listens on 127.0.0.1:<port> only and is meant to be
# set as the program's HTTP proxy (user-defined proxy address http://127.0.0.1:<port>), so that
# requests arrive with absolute URIs; plain origin-form requests are answered the same way.
#  - Tile requests are answered with a PNG drawn here: a path ending in /<z>/<x>/<y>.png gives
#    that 256x256 tile; a static-map query (center=<lat>,<lon>&zoom=<z>[&size=<w>,<h>]) gives the
#    tile holding the centre at that size. Tiles outside 0..2^z-1 get 404.
#  - A POST to /rxn-api/locationApi stands in for the real-time assistance (location) API: the
#    body is the request AlraLio.CYRIVEL.RealTime sends ([ { "rtAssistance": { "format": "byte",
#    "msgs": [ "GPS:1NAC", "GPS:1ALM", ... ] } } ]) and the "Authorization: RXN-SP cId=..,dId=..,
#    mId=..,pw=.." header must carry a device id and a password (else 401; a body that is not such
#    a request gets 400). The answer has the same form, each asked message replaced by one object
#    for each satellite of that system: NAC (ephemeris) as {"msg", "sat", "data"}, ALM (almanac) as
#    {"msg", "svid", "almanac"}, "data"/"almanac" being the hexadecimal bytes of a Keplerian
#    orbit of the system's nominal constellation (GPS 32 satellites in 6 planes; GLONASS,
#    Galileo and BeiDou MEO 24 in 3) whose reference time is the current GPS time rounded down to two hours. Other
#    message kinds (GLO:2NKC) get no object. The Ephemeris_tool_RT stand-in turns each "sat"
#    object into a $PSTMEPHEM line.
#  - The same POST with the predictive (V8) request AlraLio.CYRIVEL.Predictive sends ([ { "ee":
#    {"version": 8, "constellations": [ "gps", "glonass", ], "seedAge": 0} } ], the trailing comma
#    as the program sends it; names gps, glonass, galileo, beidou) gets the seed: for each system
#    named, one 32-byte record (little-endian): the system ("GPS", "GLO", "GAL", "BDS", 4 bytes),
#    version (u16), seedAge (u16), GPS week (u16), reference time of week (u32, as above), first
#    satellite number, satellites, planes (u16 each), semi-major axis m (float64), inclination
#    deg (float32) of its nominal constellation. The V8 converter stand-in (stubs/AGPSConverter)
#    turns each record into one $PSTMSTAGPSSEEDPKT line. Unknown names are left out; a request
#    naming no known system gets 400.
#  - CONNECT (how an https request goes through the proxy) is accepted for the real-time API's
#    host, api.location.io:443: the tunnel is wrapped in TLS with a certificate for that name made
#    with the openssl command at first start, kept in <cache>/cert.pem and key.pem (<cache> is
#    $XDG_CACHE_HOME/alralio-webserver, else ~/.cache/alralio-webserver); its path is printed at
#    start. Mono has to trust it once: cert-sync --user <cache>/cert.pem. CONNECT for another
#    host, or when the certificate could not be made, gets 501.
#  - Any other GET or POST is answered with a file from <folder>: the URI path below the folder,
#    else the file of the same name at its top. Missing files get 404. A POST body is read and
#    not used.
# Each request is logged on stderr. Python 3 standard library only (and the openssl command).

import datetime
import json
import math
import os
import re
import socketserver
import ssl
import struct
import subprocess
import sys
import zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, unquote, urlsplit

TILE_PATH = re.compile(r"/(\d+)/(\d+)/(\d+)\.png$")
RT_HOST = "api.location.io"
RT_PORT = 443
RT_PATH = "/rxn-api/locationApi"
GPS_EPOCH = datetime.datetime(1980, 1, 6, tzinfo=datetime.timezone.utc)
GPS_LEAP_SECONDS = 18
TRAILING_COMMA = re.compile(r",\s*(?=[\]}])")

# Nominal constellations: (first satellite number, planes, semi-major axis m, inclination deg,
# satellites in all). Satellite numbers as the receiver counts them.
CONSTELLATIONS = {
    "GPS": (1, 6, 26559700.0, 55.0, 32),
    "GLO": (65, 3, 25508200.0, 64.8, 24),
    "GAL": (301, 3, 29600000.0, 56.0, 24),
    "BDS": (141, 3, 27906100.0, 55.0, 24),
}
# The predictive request's names of the systems.
SEED_SYSTEMS = {"gps": "GPS", "glonass": "GLO", "galileo": "GAL", "beidou": "BDS"}


def png(width, height, pixel):
    """Encodes a width x height 8-bit RGB PNG; pixel(x, y) gives an (r, g, b) tuple."""
    rows = bytearray()
    for y in range(height):
        rows.append(0)  # filter type: none
        for x in range(width):
            rows.extend(pixel(x, y))

    def chunk(kind, data):
        body = kind + data
        return struct.pack(">I", len(data)) + body + struct.pack(">I", zlib.crc32(body) & 0xFFFFFFFF)

    header = struct.pack(">IIBBBBB", width, height, 8, 2, 0, 0, 0)
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", header)
            + chunk(b"IDAT", zlib.compress(bytes(rows))) + chunk(b"IEND", b""))


def tile_image(z, x, y, width=256, height=256):
    """A plain tile: a fill that alternates from tile to tile, framed by a one-pixel grey line."""
    fill = (242, 239, 233) if (x + y) % 2 == 0 else (224, 232, 216)
    frame = (160, 160, 160)

    def pixel(px, py):
        if px == 0 or py == 0 or px == width - 1 or py == height - 1:
            return frame
        return fill

    return png(width, height, pixel)


def tile_of(lat, lon, z):
    n = 2 ** z
    x = int(math.floor((lon + 180.0) / 360.0 * n))
    r = math.radians(lat)
    y = int(math.floor((1.0 - math.log(math.tan(r) + 1.0 / math.cos(r)) / math.pi) / 2.0 * n))
    return x, y


def cache_folder():
    base = os.environ.get("XDG_CACHE_HOME") or os.path.join(os.path.expanduser("~"), ".cache")
    return os.path.join(base, "alralio-webserver")


def tls_context():
    """The server TLS context for RT_HOST; the certificate and key are made at first start."""
    folder = cache_folder()
    cert = os.path.join(folder, "cert.pem")
    key = os.path.join(folder, "key.pem")
    if not (os.path.isfile(cert) and os.path.isfile(key)):
        os.makedirs(folder, exist_ok=True)
        subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-sha256",
                        "-days", "3650", "-keyout", key, "-out", cert, "-subj", "/CN=" + RT_HOST,
                        "-addext", "subjectAltName=DNS:" + RT_HOST],
                       check=True, stdout=subprocess.DEVNULL, stderr=subprocess.DEVNULL)
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(cert, key)
    return context, cert


def gps_time(now):
    """(week, seconds of week) of a UTC datetime."""
    seconds = (now - GPS_EPOCH).total_seconds() + GPS_LEAP_SECONDS
    return int(seconds // 604800), int(seconds % 604800)


def orbit(system, index, week, toe):
    """The bytes of satellite index's nominal orbit: week (u16), reference time of week (u32),
    satellite number (u16), then sqrt(A), e, i0, Omega0, omega, M0 (float64, radians)."""
    first, planes, axis, inclination, count = CONSTELLATIONS[system]
    slots = -(-count // planes)
    plane, slot = index % planes, index // planes
    # Earth rotation and mean motion move Omega0 and M0 on with the reference time.
    mu, omega_e = 3.986005e14, 7.2921151467e-5
    n = math.sqrt(mu / axis ** 3)
    omega0 = (2 * math.pi * plane / planes - omega_e * toe) % (2 * math.pi)
    m0 = (2 * math.pi * slot / slots + math.pi * plane / (planes * slots) + n * toe) % (2 * math.pi)
    return struct.pack("<HIH6d", week % 65536, toe, first + index, math.sqrt(axis), 0.001 * (1 + index % 9),
                       math.radians(inclination), omega0, 0.0, m0)


def seed_answer(request, week, toe):
    """(code, seed bytes) for a predictive (V8) request: a record for each system it names."""
    seed = b""
    for item in request:
        ee = item["ee"]
        for name in ee["constellations"]:
            system = SEED_SYSTEMS.get(str(name).lower())
            if system is None:
                continue
            first, planes, axis, inclination, count = CONSTELLATIONS[system]
            seed += struct.pack("<4sHHHIHHHdf", system.encode("ascii"), int(ee["version"]), int(ee["seedAge"]),
                                week % 65536, toe, first, count, planes, axis, inclination)
    if not seed:
        return 400, b"no known constellation in the predictive request"
    return 200, seed


def realtime_answer(body, authorization):
    """(code, answer bytes) for a real-time assistance request."""
    fields = dict(f.strip().split("=", 1) for f in authorization[len("RXN-SP"):].split(",") if "=" in f) \
        if authorization.startswith("RXN-SP") else {}
    if not fields.get("dId") or not fields.get("pw"):
        return 401, b"missing device id or password"
    week, tow = gps_time(datetime.datetime.now(datetime.timezone.utc))
    toe = tow - tow % 7200
    try:
        request = json.loads(TRAILING_COMMA.sub("", body.decode("utf-8")))
        if request and all(isinstance(item, dict) and "ee" in item for item in request):
            return seed_answer(request, week, toe)
        msgs = [m for item in request for m in item["rtAssistance"]["msgs"]]
    except (ValueError, TypeError, KeyError):
        return 400, b"not a real-time assistance request"
    answer = []
    for msg in msgs:
        system, _, kind = str(msg).partition(":")
        if system not in CONSTELLATIONS:
            continue
        count = CONSTELLATIONS[system][4]
        for index in range(count):
            data = orbit(system, index, week, toe).hex().upper()
            sat = CONSTELLATIONS[system][0] + index
            if kind.endswith("NAC"):
                answer.append({"msg": msg, "sat": sat, "data": data})
            elif kind.endswith("ALM"):
                answer.append({"msg": msg, "svid": sat, "almanac": data})
    text = json.dumps([{"rtAssistance": {"format": "byte", "msgs": answer}}], indent=1)
    return 200, text.encode("utf-8")


class Handler(BaseHTTPRequestHandler):
    folder = None
    tls = None

    def answer(self, code, body=b"", kind="application/octet-stream"):
        self.send_response(code)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        if self.command != "HEAD":
            self.wfile.write(body)

    def tile(self, path, query):
        """Returns (z, x, y, width, height) for a tile request, else None."""
        if "center" in query and "zoom" in query:
            lat, lon = (float(v) for v in query["center"][0].split(","))
            z = int(query["zoom"][0])
            width, height = (int(v) for v in query.get("size", ["256,256"])[0].split(","))
            x, y = tile_of(lat, lon, z)
            return z, x, y, width, height
        m = TILE_PATH.search(path)
        if m:
            z, x, y = (int(v) for v in m.groups())
            return z, x, y, 256, 256
        return None

    def file(self, path):
        if self.folder is None:
            return None
        parts = [p for p in unquote(path).split("/") if p not in ("", ".", "..")]
        for candidate in (os.path.join(self.folder, *parts) if parts else None,
                          os.path.join(self.folder, parts[-1]) if parts else None):
            if candidate and os.path.isfile(candidate):
                with open(candidate, "rb") as f:
                    return f.read()
        return None

    def do_CONNECT(self):
        host, _, port = self.path.partition(":")
        if host.lower() != RT_HOST or port != str(RT_PORT) or self.tls is None:
            return self.answer(501, b"no tunnel to " + self.path.encode("ascii", "replace"), "text/plain")
        self.send_response(200, "Connection established")
        self.end_headers()
        self.wfile.flush()
        # The rest of the connection is TLS; the requests inside it are served as any other.
        self.connection = self.tls.wrap_socket(self.connection, server_side=True)
        self.rfile = self.connection.makefile("rb", self.rbufsize)
        self.wfile = socketserver._SocketWriter(self.connection)
        self.close_connection = False

    def serve(self):
        length = int(self.headers.get("Content-Length") or 0)
        body = self.rfile.read(length) if length else b""
        uri = urlsplit(self.path)
        if self.command == "POST" and uri.path == RT_PATH:
            code, data = realtime_answer(body, self.headers.get("Authorization") or "")
            return self.answer(code, data, "application/json" if code == 200 else "text/plain")
        query = parse_qs(uri.query)
        try:
            t = self.tile(uri.path, query)
        except ValueError:
            return self.answer(400, b"bad tile request", "text/plain")
        if t is not None:
            z, x, y, width, height = t
            if not (0 <= x < 2 ** z and 0 <= y < 2 ** z):
                return self.answer(404, b"no such tile", "text/plain")
            return self.answer(200, tile_image(z, x, y, width, height), "image/png")
        data = self.file(uri.path)
        if data is None:
            return self.answer(404, b"not found", "text/plain")
        return self.answer(200, data)

    do_GET = serve
    do_POST = serve
    do_HEAD = serve


def main():
    if len(sys.argv) not in (2, 3):
        sys.exit("usage: webserver.py <port> [<folder>]")
    if len(sys.argv) == 3:
        Handler.folder = os.path.abspath(sys.argv[2])
    try:
        Handler.tls, cert = tls_context()
        sys.stderr.write("webserver: TLS certificate for %s: %s\n" % (RT_HOST, cert))
    except (OSError, subprocess.CalledProcessError, ssl.SSLError) as e:
        sys.stderr.write("webserver: no TLS certificate for %s (%s); CONNECT gets 501\n" % (RT_HOST, e))
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    sys.stderr.write("webserver: listening on 127.0.0.1:%d\n" % server.server_address[1])
    sys.stderr.flush()
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
