"""Stand-in for a raster map tile server (an OpenStreetMap-style {z}/{x}/{y}.png server), the one the
program's maps.tileUrl setting names. Each tile is drawn on request from its own bounds: sea, the land
and lakes of geography.py, the towns as dots, a grid of degree lines, and the tile's z/x/y written in
its corner, so neighbouring tiles differ. PNG written with zlib.

    python3 stubs/tile_server.py [--port 8701]      then maps.tileUrl = http://127.0.0.1:8701/{z}/{x}/{y}.png
"""
import argparse
import math
import re
import struct
import zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

import geography

SIZE = 256
SEA, LAND, LAKE, GRID, EDGE, TOWN, TEXT = (
    (170, 205, 230), (236, 232, 214), (150, 190, 225), (160, 160, 160), (120, 120, 120), (170, 40, 40), (40, 40, 40))

# Digits and the slash, 3 by 5 pixels, row by row.
GLYPHS = {
    "0": "111101101101111", "1": "010110010010111", "2": "111001111100111", "3": "111001111001111",
    "4": "101101111001001", "5": "111100111001111", "6": "111100111101111", "7": "111001001001001",
    "8": "111101111101111", "9": "111101111001111", "/": "001001010100100",
}


def lat_of(world_y):
    """Latitude of a Web Mercator y between 0 (north edge) and 1 (south edge)."""
    return math.degrees(math.atan(math.sinh(math.pi * (1 - 2 * world_y))))


def grid_step(degrees):
    """A round spacing for degree lines, so a tile spanning this many degrees shows one to four."""
    for step in (30, 10, 5, 2, 1, 0.5, 0.2, 0.1, 0.05, 0.02, 0.01, 0.005, 0.002, 0.001):
        if step <= degrees / 1.5:
            return step
    return 0.0005


def render(z, x, y):
    n = 2 ** z
    west, east = x / n * 360 - 180, (x + 1) / n * 360 - 180
    lats = [lat_of((y + (row + 0.5) / SIZE) / n) for row in range(SIZE)]
    lon_of = lambda col: west + (col + 0.5) / SIZE * (east - west)
    col_of = lambda lon: int((lon - west) / (east - west) * SIZE)
    pixels = [bytearray(bytes(SEA) * SIZE) for _ in range(SIZE)]

    def fill(row, spans, colour):
        for a, b in zip(spans[::2], spans[1::2]):
            for col in range(max(col_of(a), 0), min(col_of(b), SIZE)):
                pixels[row][col * 3:col * 3 + 3] = bytes(colour)

    for row, lat in enumerate(lats):
        fill(row, geography.crossings(geography.LAND, lat), LAND)
        for _, _, ring in geography.LAKES:
            fill(row, geography.crossings(ring, lat), LAKE)

    def dot(col, row, colour, r=0):
        for yy in range(row - r, row + r + 1):
            for xx in range(col - r, col + r + 1):
                if 0 <= xx < SIZE and 0 <= yy < SIZE:
                    pixels[yy][xx * 3:xx * 3 + 3] = bytes(colour)

    step = grid_step(east - west)
    for col in range(SIZE):
        if math.floor(lon_of(col) / step) != math.floor(lon_of(col + 1) / step):
            for row in range(SIZE):
                dot(col, row, GRID)
    for row in range(SIZE - 1):
        if math.floor(lats[row] / step) != math.floor(lats[row + 1] / step):
            for col in range(SIZE):
                dot(col, row, GRID)
    for i in range(SIZE):
        dot(i, 0, EDGE), dot(0, i, EDGE)

    north, south = lat_of(y / n), lat_of((y + 1) / n)
    for name, _, _, _, _, lat, lon in geography.TOWNS:
        if west <= lon < east and south <= lat < north:
            row = min(range(SIZE), key=lambda r: abs(lats[r] - lat))
            dot(col_of(lon), row, TOWN, 2 if z < 8 else 4)

    scale = 2
    for i, ch in enumerate(f"{z}/{x}/{y}"):
        for bit, on in enumerate(GLYPHS[ch]):
            if on == "1":
                for dy in range(scale):
                    for dx in range(scale):
                        dot(6 + i * 4 * scale + bit % 3 * scale + dx, 6 + bit // 3 * scale + dy, TEXT)
    return png(pixels)


def png(rows):
    def chunk(kind, data):
        return struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data))
    raw = b"".join(b"\x00" + bytes(r) for r in rows)
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", SIZE, SIZE, 8, 2, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(raw, 6)) + chunk(b"IEND", b""))


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        m = re.fullmatch(r"/(\d+)/(\d+)/(\d+)\.png", self.path.split("?")[0])
        if not m:
            return self.send_error(404)
        z, x, y = map(int, m.groups())
        if z > 22 or x >= 2 ** z or y >= 2 ** z:
            return self.send_error(404)
        body = render(z, x, y)
        self.send_response(200)
        self.send_header("Content-Type", "image/png")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--port", type=int, default=8701)
    port = parser.parse_args().port
    print(f"map tiles on http://127.0.0.1:{port}/{{z}}/{{x}}/{{y}}.png")
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
