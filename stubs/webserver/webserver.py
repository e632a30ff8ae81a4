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
#  - Any other GET or POST is answered with a file from <folder>: the URI path below the folder,
#    else the file of the same name at its top. Missing files get 404. A POST body is read and
#    not used.
# Each request is logged on stderr. Python 3 standard library only.

import math
import os
import re
import struct
import sys
import zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, unquote, urlsplit

TILE_PATH = re.compile(r"/(\d+)/(\d+)/(\d+)\.png$")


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


class Handler(BaseHTTPRequestHandler):
    folder = None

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

    def serve(self):
        length = int(self.headers.get("Content-Length") or 0)
        if length:
            self.rfile.read(length)
        uri = urlsplit(self.path)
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
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    sys.stderr.write("webserver: listening on 127.0.0.1:%d\n" % server.server_address[1])
    sys.stderr.flush()
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
