"""Stand-in for a Nominatim geocoding server: answers /search?format=jsonv2&q=...&limit=...&countrycodes=...
from the towns of geography.py. The first comma part of q must name a town (letter case aside);
every further part must name its region or country (in Norwegian, Swedish or English). accept-language
en gives English country names. The answer is Nominatim's jsonv2 list (lat and
lon as strings, name, display_name, addresstype, type, ...).

    python3 stubs/geocoder.py [--port 8704]
"""
import argparse
import json
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

import geography

ENGLISH = {"Norge": "Norway", "Sverige": "Sweden"}


def search(query, country_codes, limit, language):
    words = [w.strip().casefold() for w in query.split(",") if w.strip()]
    found = []
    for number, (name, kind, region, country, code, lat, lon) in enumerate(geography.TOWNS, 1):
        whole = [name, region, country] if region != name else [name, country]
        known = [p.casefold() for p in whole[1:] + [ENGLISH[country]]]
        if language.startswith("en"):
            whole[-1] = ENGLISH[country]
        if (not words or words[0] != name.casefold() or any(w not in known for w in words[1:])
                or (country_codes and code not in country_codes)):
            continue
        found.append({
            "place_id": number, "lat": f"{lat:.7f}", "lon": f"{lon:.7f}", "category": "place", "type": kind,
            "place_rank": 16, "importance": 0.6 if kind == "city" else 0.4, "addresstype": kind,
            "name": name, "display_name": ", ".join(whole),
            "boundingbox": [f"{lat - 0.05:.7f}", f"{lat + 0.05:.7f}", f"{lon - 0.1:.7f}", f"{lon + 0.1:.7f}"],
        })
    return found[:limit]


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        ask = {k: v[0] for k, v in parse_qs(url.query).items()}
        if url.path != "/search":
            return self.send_error(404)
        if ask.get("format") != "jsonv2":
            return self.send_error(400, "only format=jsonv2 is answered")
        codes = [c.strip().lower() for c in ask.get("countrycodes", "").split(",") if c.strip()]
        limit = min(int(ask.get("limit", "10")), 40)
        body = json.dumps(search(ask.get("q", ""), codes, limit, ask.get("accept-language", "")), ensure_ascii=False).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--port", type=int, default=8704)
    port = parser.parse_args().port
    print(f"geocoder on http://127.0.0.1:{port}/search")
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
