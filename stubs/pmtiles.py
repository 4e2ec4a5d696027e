"""PMTiles version 3 archives for the map stand-ins: writing one (make_pmtiles.py) and reading its tiles
back (map_server.py). Directories and metadata are gzipped; a root directory too large for the
first 16 KiB is split into leaf directories."""
import gzip
import json
import struct

HEADER = 127
GZIP = 2
MVT = 1


def tile_id(z, x, y):
    """The tile's place along the Hilbert curve, after all tiles of the lower zooms."""
    n = 1 << z
    d = 0
    s = n >> 1
    while s > 0:
        rx, ry = int(x & s > 0), int(y & s > 0)
        d += s * s * ((3 * rx) ^ ry)
        if ry == 0:
            if rx == 1:
                x, y = n - 1 - x, n - 1 - y
            x, y = y, x
        s >>= 1
    return ((1 << 2 * z) - 1) // 3 + d


def varint(n):
    out = bytearray()
    while True:
        if n < 0x80:
            out.append(n)
            return bytes(out)
        out.append(n & 0x7F | 0x80)
        n >>= 7


def read_varint(data, at):
    value = shift = 0
    while True:
        b = data[at]
        at += 1
        value |= (b & 0x7F) << shift
        if b < 0x80:
            return value, at
        shift += 7


def directory(entries):
    """Entries (tile id, offset, length, run length), sorted by id, in the column layout."""
    out = [varint(len(entries))]
    last = 0
    for tid, _, _, _ in entries:
        out.append(varint(tid - last))
        last = tid
    out += [varint(e[3]) for e in entries]
    out += [varint(e[2]) for e in entries]
    for i, (_, offset, _, _) in enumerate(entries):
        prev = entries[i - 1] if i else None
        out.append(varint(0 if prev and offset == prev[1] + prev[2] else offset + 1))
    return gzip.compress(b"".join(out), mtime=0)


def write(path, tiles, min_zoom, max_zoom, bounds, metadata):
    """Writes tiles, a dict {(z, x, y): gzipped tile bytes}, to a PMTiles file; bounds is (west, south, east, north)."""
    data = bytearray()
    entries = []
    for tid, body in sorted((tile_id(*k), v) for k, v in tiles.items()):
        last = entries[-1] if entries else None
        if last and last[0] + last[3] == tid and data[last[1]:last[1] + last[2]] == body:
            entries[-1] = (last[0], last[1], last[2], last[3] + 1)   # a run of identical tiles
        else:
            entries.append((tid, len(data), len(body), 1))
            data += body
    root, leaves = directory(entries), b""
    per_leaf = 4096
    while HEADER + len(root) > 16384:
        leaves, leaf_entries = b"", []
        for i in range(0, len(entries), per_leaf):
            leaf = directory(entries[i:i + per_leaf])
            leaf_entries.append((entries[i][0], len(leaves), len(leaf), 0))
            leaves += leaf
        root = directory(leaf_entries)
        per_leaf *= 2
    meta = gzip.compress(json.dumps(metadata).encode(), mtime=0)
    root_at = HEADER
    meta_at = root_at + len(root)
    leaves_at = meta_at + len(meta)
    data_at = leaves_at + len(leaves)
    west, south, east, north = bounds
    e7 = lambda v: round(v * 1e7)
    header = (b"PMTiles\x03" + struct.pack(
        "<QQQQQQQQQQQBBBBBBiiiiBii", root_at, len(root), meta_at, len(meta), leaves_at, len(leaves),
        data_at, len(data), sum(e[3] for e in entries), len(entries), len(entries), 1, GZIP, GZIP, MVT,
        min_zoom, max_zoom, e7(west), e7(south), e7(east), e7(north), (min_zoom + max_zoom) // 2,
        e7((west + east) / 2), e7((south + north) / 2)))
    assert len(header) == HEADER
    with open(path, "wb") as f:
        f.write(header + root + meta + leaves + bytes(data))


class Reader:
    """Reads tiles out of a PMTiles file written with gzipped directories."""

    def __init__(self, path):
        self.path = path
        with open(path, "rb") as f:
            head = f.read(HEADER)
        if head[:7] != b"PMTiles" or head[7] != 3:
            raise ValueError(f"{path} is not a PMTiles v3 archive")
        (self.root_at, self.root_len, _, _, self.leaves_at, _, self.data_at, _) = struct.unpack_from("<8Q", head, 8)
        self.internal, self.compression, self.tile_type, self.min_zoom, self.max_zoom = head[97:102]
        self.bounds = [v / 1e7 for v in struct.unpack_from("<iiii", head, 102)]

    def _directory(self, f, at, length):
        f.seek(at)
        raw = f.read(length)
        data = gzip.decompress(raw) if self.internal == GZIP else raw
        count, i = read_varint(data, 0)
        columns = []
        for _ in range(4):
            column = []
            for _ in range(count):
                v, i = read_varint(data, i)
                column.append(v)
            columns.append(column)
        ids, runs, lengths, offsets = columns
        entries, tid = [], 0
        for k in range(count):
            tid += ids[k]
            offset = entries[-1][1] + entries[-1][2] if offsets[k] == 0 and k else offsets[k] - 1
            entries.append((tid, offset, lengths[k], runs[k]))
        return entries

    def tile(self, z, x, y):
        """The tile's bytes as stored (gzipped here), or None when the archive has no such tile."""
        if not (self.min_zoom <= z <= self.max_zoom and 0 <= x < 1 << z and 0 <= y < 1 << z):
            return None
        tid = tile_id(z, x, y)
        with open(self.path, "rb") as f:
            entries = self._directory(f, self.root_at, self.root_len)
            for _ in range(4):
                found = [e for e in entries if e[0] <= tid]
                if not found:
                    return None
                e = found[-1]
                if e[3] == 0:
                    entries = self._directory(f, self.leaves_at + e[1], e[2])
                    continue
                if tid >= e[0] + e[3]:
                    return None
                f.seek(self.data_at + e[1])
                return f.read(e[2])
        return None
