"""The small geography the stand-in servers share: a rough outline of southern Norway and western
Sweden drawn by hand for these stand-ins (land, two lakes, the border, two roads) and a dozen real
towns with their coordinates. The tile server paints the land from it, the map builder turns it into
vector tiles, and the geocoder answers from its towns. Points are (longitude, latitude)."""

# The area the offline map covers: west, south, east, north.
BOUNDS = (4.5, 57.7, 14.0, 61.6)

# Land inside BOUNDS: the coast from the west north of Bergen, round Lindesnes, up the Oslofjord and
# down the Swedish coast, closed along the edges of BOUNDS.
LAND = [
    (4.9, 61.6), (4.95, 61.0), (4.8, 60.6), (5.0, 60.2), (5.15, 59.8), (5.2, 59.4), (5.5, 59.0),
    (5.6, 58.7), (5.9, 58.45), (6.3, 58.25), (6.8, 58.1), (7.05, 57.98), (7.6, 58.05), (8.0, 58.1),
    (8.6, 58.35), (8.95, 58.55), (9.4, 58.8), (9.8, 58.95), (10.2, 58.98), (10.5, 59.15),
    (10.52, 59.5), (10.58, 59.75), (10.7, 59.88), (10.8, 59.85), (10.68, 59.5), (10.85, 59.2),
    (11.0, 59.05), (11.1, 58.9), (11.15, 58.4), (11.5, 58.1), (11.8, 57.7), (14.0, 57.7),
    (14.0, 61.6),
]

# Lakes: (name, kind, outline).
LAKES = [
    ("Mjøsa", "lake", [(10.45, 61.12), (10.6, 61.02), (10.75, 60.85), (11.15, 60.72), (11.25, 60.77),
                       (10.85, 60.96), (10.58, 61.13)]),
    ("Vänern", "lake", [(12.4, 58.4), (13.1, 58.55), (13.6, 58.75), (13.9, 59.1), (13.5, 59.35),
                        (12.9, 59.25), (12.45, 59.05), (12.3, 58.7)]),
]

# Country border, Iddefjorden northwards.
BORDER = [(11.43, 58.99), (11.68, 59.6), (11.9, 59.9), (12.5, 60.3), (12.3, 61.0), (12.1, 61.6)]

# Roads, each through towns of TOWNS: (kind, towns).
ROADS = [
    ("highway", ["Kristiansand", "Arendal", "Larvik", "Tønsberg", "Drammen", "Oslo"]),
    ("highway", ["Oslo", "Hamar", "Lillehammer"]),
    ("major_road", ["Oslo", "Karlstad"]),
    ("major_road", ["Stavanger", "Haugesund", "Bergen"]),
]

# Country and sea labels: (layer, kind, name, English name, longitude, latitude).
AREAS = [
    ("places", "country", "Norge", "Norway", 8.8, 60.6),
    ("places", "country", "Sverige", "Sweden", 13.3, 60.2),
    ("water", "sea", "Skagerrak", "Skagerrak", 8.8, 57.9),
    ("water", "sea", "Nordsjøen", "North Sea", 4.8, 58.5),
    ("water", "lake", "Mjøsa", "Mjøsa", 10.9, 60.85),
    ("water", "lake", "Vänern", "Vänern", 13.1, 58.95),
]

# Towns: name, kind (city or town), region, country, country code, latitude, longitude.
TOWNS = [
    ("Oslo", "city", "Oslo", "Norge", "no", 59.9139, 10.7522),
    ("Bergen", "city", "Vestland", "Norge", "no", 60.3913, 5.3221),
    ("Stavanger", "city", "Rogaland", "Norge", "no", 58.9700, 5.7331),
    ("Kristiansand", "city", "Agder", "Norge", "no", 58.1462, 7.9956),
    ("Drammen", "town", "Buskerud", "Norge", "no", 59.7439, 10.2045),
    ("Lillehammer", "town", "Innlandet", "Norge", "no", 61.1153, 10.4662),
    ("Hamar", "town", "Innlandet", "Norge", "no", 60.7945, 11.0680),
    ("Skien", "town", "Telemark", "Norge", "no", 59.2096, 9.6089),
    ("Arendal", "town", "Agder", "Norge", "no", 58.4617, 8.7722),
    ("Haugesund", "town", "Rogaland", "Norge", "no", 59.4138, 5.2680),
    ("Tønsberg", "town", "Vestfold", "Norge", "no", 59.2675, 10.4076),
    ("Larvik", "town", "Vestfold", "Norge", "no", 59.0533, 10.0352),
    ("Fredrikstad", "town", "Østfold", "Norge", "no", 59.2181, 10.9298),
    ("Strömstad", "town", "Västra Götaland", "Sverige", "se", 58.9395, 11.1712),
    ("Karlstad", "city", "Värmland", "Sverige", "se", 59.3793, 13.5036),
]


def town(name):
    """The (longitude, latitude) of a town in TOWNS."""
    for t in TOWNS:
        if t[0] == name:
            return (t[6], t[5])
    raise KeyError(name)


def crossings(ring, lat):
    """The longitudes where a closed ring crosses a parallel, sorted west to east."""
    found = []
    for (x1, y1), (x2, y2) in zip(ring, ring[1:] + ring[:1]):
        if (y1 <= lat < y2) or (y2 <= lat < y1):
            found.append(x1 + (lat - y1) * (x2 - x1) / (y2 - y1))
    return sorted(found)
