"""Stand-in for the release server the program checks for updates. It serves a release manifest,
/current-release.json ({"version", "platforms": {key: {"url", "size", "sha256"}}}), describing the
package file given on the command line (size and SHA-256 worked out at start), and the package itself
under /packages/. The platform key is this computer's (linux-x64, linux-arm64, macos-arm64,
windows-x64, ...) unless --platform names another.

    python3 stubs/update_server.py PACKAGE --version 1.2.0 [--platform linux-x64] [--port 8703]
    then updates.manifestUrl = http://127.0.0.1:8703/current-release.json
"""
import argparse
import hashlib
import json
import os
import platform
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer


def this_platform():
    system = {"win32": "windows", "darwin": "macos"}.get(sys.platform, "linux")
    machine = {"x86_64": "x64", "amd64": "x64", "aarch64": "arm64", "arm64": "arm64"}.get(platform.machine().lower())
    return f"{system}-{machine}"


class Handler(BaseHTTPRequestHandler):
    package = version = key = sha256 = ""
    size, data = 0, b""

    def send(self, body, kind):
        self.send_response(200)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        name = os.path.basename(self.package)
        path = self.path.split("?")[0]
        if path == "/current-release.json":
            url = f"http://{self.headers.get('Host', self.server.server_address[0])}/packages/{name}"
            manifest = {"version": self.version,
                        "platforms": {self.key: {"url": url, "size": self.size, "sha256": self.sha256}}}
            return self.send(json.dumps(manifest, indent=1).encode(), "application/json")
        if path == "/packages/" + name:
            return self.send(self.data, "application/octet-stream")
        self.send_error(404)


if __name__ == "__main__":
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("package")
    parser.add_argument("--version", required=True)
    parser.add_argument("--platform", default=this_platform())
    parser.add_argument("--port", type=int, default=8703)
    args = parser.parse_args()
    with open(args.package, "rb") as f:
        data = f.read()
    Handler.package, Handler.version, Handler.key = args.package, args.version, args.platform
    Handler.data, Handler.size, Handler.sha256 = data, len(data), hashlib.sha256(data).hexdigest()
    print(f"release {args.version} for {args.platform}: {Handler.size} bytes, sha256 {Handler.sha256}")
    print(f"manifest on http://127.0.0.1:{args.port}/current-release.json")
    ThreadingHTTPServer(("127.0.0.1", args.port), Handler).serve_forever()
