"""Stand-in for the offline-map download site and the vector tile server. It offers every .pmtiles file
in its folder: the catalogue /maps.json (a JSON array of {id, path, build, size}: the file's name,
where to fetch it, the day it was written as yyyyMMdd, its size in bytes), the files under /files/,
and their tiles, unpacked, under /tiles/{z}/{x}/{y}.mvt. An empty folder first gets the small map
make_pmtiles.py builds.

    python3 stubs/map_server.py [FOLDER] [--port 8702]   (FOLDER defaults to /tmp/solnolio-maps)
    then maps.vectorTileUrl = http://127.0.0.1:8702/tiles/{z}/{x}/{y}.mvt, and the map downloads look
    for http://127.0.0.1:8702/maps.json
"""
import argparse
import datetime
import gzip
import json
import os
import re
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

import make_pmtiles
import pmtiles


def maps(folder):
    return sorted(f for f in os.listdir(folder) if f.endswith(".pmtiles"))


def catalogue(folder):
    entries = []
    for name in maps(folder):
        stat = os.stat(os.path.join(folder, name))
        built = datetime.datetime.fromtimestamp(stat.st_mtime, datetime.timezone.utc)
        entries.append({"id": name[:-len(".pmtiles")], "path": "/files/" + name,
                        "build": built.strftime("%Y%m%d"), "size": stat.st_size})
    return entries


class Handler(BaseHTTPRequestHandler):
    folder = ""

    def send(self, body, kind):
        self.send_response(200)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        path = self.path.split("?")[0]
        if path == "/maps.json":
            return self.send(json.dumps(catalogue(self.folder), indent=1).encode(), "application/json")
        m = re.fullmatch(r"/files/([^/]+\.pmtiles)", path)
        if m and m.group(1) in maps(self.folder):
            with open(os.path.join(self.folder, m.group(1)), "rb") as f:
                return self.send(f.read(), "application/octet-stream")
        m = re.fullmatch(r"/tiles/(\d+)/(\d+)/(\d+)\.mvt", path)
        if m:
            for name in maps(self.folder):
                archive = pmtiles.Reader(os.path.join(self.folder, name))
                if archive.tile_type == pmtiles.MVT and (tile := archive.tile(*map(int, m.groups()))):
                    body = gzip.decompress(tile) if archive.compression == pmtiles.GZIP else tile
                    return self.send(body, "application/x-protobuf")
        self.send_error(404)


if __name__ == "__main__":
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("folder", nargs="?", default="/tmp/solnolio-maps")
    parser.add_argument("--port", type=int, default=8702)
    args = parser.parse_args()
    os.makedirs(args.folder, exist_ok=True)
    if not maps(args.folder):
        out = os.path.join(args.folder, "southern-norway.pmtiles")
        print(f"{make_pmtiles.build(out)} tiles built into {out}")
    Handler.folder = args.folder
    print(f"map catalogue on http://127.0.0.1:{args.port}/maps.json")
    ThreadingHTTPServer(("127.0.0.1", args.port), Handler).serve_forever()
