"""Builds the small offline map the map stand-in (map_server.py) offers: a PMTiles v3 archive of Mapbox
Vector Tiles cut from geography.py, in the layers and keys of the basemap the program draws (earth,
water, boundaries, roads, places; kind, kind_detail, name, name:en, min_zoom, sort_key, admin_level).

    python3 stubs/make_pmtiles.py OUT.pmtiles [--max-zoom 12]
"""
import argparse
import gzip
import math

import geography
import pmtiles

EXTENT = 4096
BUFFER = 64


def world(lon, lat):
    """Web Mercator position between 0 and 1, y growing southwards."""
    s = math.sin(math.radians(max(min(lat, 85.0511), -85.0511)))
    return (lon + 180) / 360, 0.5 - math.log((1 + s) / (1 - s)) / (4 * math.pi)


def to_tile(points, z, x, y):
    n = 1 << z
    return [((wx * n - x) * EXTENT, (wy * n - y) * EXTENT) for wx, wy in (world(*p) for p in points)]


def clip_polygon(ring, lo, hi):
    """Sutherland-Hodgman: the ring cut to the square lo..hi on both axes."""
    for axis, bound, keep in ((0, lo, 1), (0, hi, -1), (1, lo, 1), (1, hi, -1)):
        inside = lambda p: (p[axis] - bound) * keep >= 0
        out = []
        for a, b in zip(ring, ring[1:] + ring[:1]):
            if inside(b):
                if not inside(a):
                    out.append(cut(a, b, axis, bound))
                out.append(b)
            elif inside(a):
                out.append(cut(a, b, axis, bound))
        ring = out
        if not ring:
            break
    return ring


def cut(a, b, axis, bound):
    t = (bound - a[axis]) / (b[axis] - a[axis])
    return (a[0] + t * (b[0] - a[0]), a[1] + t * (b[1] - a[1]))


def clip_line(line, lo, hi):
    """Liang-Barsky on each segment: the pieces of the line inside the square lo..hi."""
    parts, current = [], []
    for a, b in zip(line, line[1:]):
        t0, t1 = 0.0, 1.0
        d = (b[0] - a[0], b[1] - a[1])
        for p, q in ((-d[0], a[0] - lo), (d[0], hi - a[0]), (-d[1], a[1] - lo), (d[1], hi - a[1])):
            if p == 0:
                if q < 0:
                    t0, t1 = 1, 0
            elif p < 0:
                t0 = max(t0, q / p)
            else:
                t1 = min(t1, q / p)
        if t0 > t1:
            if current:
                parts.append(current)
            current = []
            continue
        start = (a[0] + t0 * d[0], a[1] + t0 * d[1])
        end = (a[0] + t1 * d[0], a[1] + t1 * d[1])
        if not current:
            current = [start]
        current.append(end)
        if t1 < 1:
            parts.append(current)
            current = []
    if current:
        parts.append(current)
    return parts


# Protocol buffers.
def key(field, wire):
    return pmtiles.varint(field << 3 | wire)


def field_bytes(field, data):
    return key(field, 2) + pmtiles.varint(len(data)) + data


def zigzag(n):
    return (n << 1) ^ (n >> 31)


def geometry(kind, parts):
    """The MVT command stream of points (kind 1), lines (2) or rings (3), in whole tile units."""
    out, cx, cy = [], 0, 0
    for part in parts:
        pts = [(round(px), round(py)) for px, py in part]
        for i, (px, py) in enumerate(pts):
            if i < 2:
                out.append(1 | 1 << 3 if i == 0 else 2 | (len(pts) - 1) << 3)
            out += [zigzag(px - cx), zigzag(py - cy)]
            cx, cy = px, py
        if kind == 3:
            out.append(7 | 1 << 3)
    return out


class Layer:
    def __init__(self, name):
        self.name, self.keys, self.values, self.features = name, [], [], []

    def add(self, geometry_type, parts, **props):
        tags = []
        for k, v in props.items():
            if k not in self.keys:
                self.keys.append(k)
            if v not in self.values:
                self.values.append(v)
            tags += [self.keys.index(k), self.values.index(v)]
        packed = lambda xs: b"".join(pmtiles.varint(v) for v in xs)
        self.features.append(field_bytes(2, packed(tags)) + key(3, 0) + pmtiles.varint(geometry_type)
                             + field_bytes(4, packed(geometry(geometry_type, parts))))

    def encode(self):
        def value(v):
            if isinstance(v, str):
                return field_bytes(1, v.encode())
            return key(4, 0) + pmtiles.varint(v) if v >= 0 else key(6, 0) + pmtiles.varint(zigzag(v))
        return (key(15, 0) + pmtiles.varint(2) + field_bytes(1, self.name.encode())
                + b"".join(field_bytes(2, f) for f in self.features)
                + b"".join(field_bytes(3, k.encode()) for k in self.keys)
                + b"".join(field_bytes(4, value(v)) for v in self.values)
                + key(5, 0) + pmtiles.varint(EXTENT))


def signed_area(ring):
    return sum(a[0] * b[1] - b[0] * a[1] for a, b in zip(ring, ring[1:] + ring[:1]))


def build_tile(z, x, y):
    """One tile's vector tile bytes, or None when nothing of the map lies in it."""
    lo, hi = -BUFFER, EXTENT + BUFFER
    layers = {name: Layer(name) for name in ("earth", "water", "boundaries", "roads", "places")}

    def area(layer, outline, **props):
        ring = clip_polygon(to_tile(outline, z, x, y), lo, hi)
        if len(ring) >= 3:
            if signed_area(ring) < 0:
                ring.reverse()   # exterior rings run clockwise on the y-down tile
            layers[layer].add(3, [ring], **props)

    def line(layer, points, **props):
        parts = [p for p in clip_line(to_tile(points, z, x, y), lo, hi) if len(p) >= 2]
        if parts:
            layers[layer].add(2, parts, **props)

    def point(layer, lon, lat, **props):
        (px, py), = to_tile([(lon, lat)], z, x, y)
        if 0 <= px < EXTENT and 0 <= py < EXTENT:
            layers[layer].add(1, [[(px, py)]], **props)

    area("earth", geography.LAND, kind="earth")
    for name, kind, outline in geography.LAKES:
        area("water", outline, kind=kind, name=name)
    line("boundaries", geography.BORDER, kind="country", admin_level=2)
    for kind, towns in geography.ROADS:
        line("roads", [geography.town(t) for t in towns], kind=kind)
    for layer, kind, name, english, lon, lat in geography.AREAS:
        point(layer, lon, lat, kind=kind, name=name, **{"name:en": english}, min_zoom=3 if kind == "country" else 5)
    for rank, (name, kind, _, _, _, lat, lon) in enumerate(geography.TOWNS):
        point("places", lon, lat, kind="locality", kind_detail=kind, name=name,
              min_zoom=4 if kind == "city" else 6, sort_key=rank + (0 if kind == "city" else 100))
    body = b"".join(field_bytes(3, l.encode()) for l in layers.values() if l.features)
    return body or None


def build(path, max_zoom=12):
    west, south, east, north = geography.BOUNDS
    tiles = {}
    for z in range(max_zoom + 1):
        n = 1 << z
        (x0, y0), (x1, y1) = [(int(wx * n), int(wy * n)) for wx, wy in (world(west, north), world(east, south))]
        for x in range(x0, min(x1, n - 1) + 1):
            for y in range(y0, min(y1, n - 1) + 1):
                body = build_tile(z, x, y)
                if body:
                    tiles[(z, x, y)] = gzip.compress(body, mtime=0)
    layers = [{"id": name, "fields": {}} for name in ("earth", "water", "boundaries", "roads", "places")]
    pmtiles.write(path, tiles, 0, max_zoom, geography.BOUNDS,
                  {"name": "Southern Norway (stand-in)", "format": "pbf", "vector_layers": layers})
    return len(tiles)


if __name__ == "__main__":
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("out")
    parser.add_argument("--max-zoom", type=int, default=12)
    args = parser.parse_args()
    print(f"{build(args.out, args.max_zoom)} tiles written to {args.out}")
