#!/usr/bin/env python3
"""Writes the small UCAC4 catalogue that FENREFEN's virtual camera reads (ValleRa.UCAC4, 20-byte
records: SeqNum, RA mas, Dec mas as int32; Mag mmag, RA PM, Dec PM, flags as int16, little endian).
It holds stars only around RA 1 deg, Dec +60.5 deg (zone Z150) and one star each in Z000 and Z179,
which the catalogue check asks for. Index.UC4 is the reader's whole 181 x 361 int32 table, written degree
by degree (the reader reads all of it, so it can't be shorter): for each zone and RA degree, the number
of the zone's stars below that RA. The Orca pattern
files hold one empty record each (the camera does not plate solve).
Run from this folder: python3 make_catalog.py"""
import os, random, struct

rnd = random.Random(60)
stars = {150: [(1.0, 60.5, 8000)]}  # a bright star at the field centre
for _ in range(120):
    stars[150].append((rnd.uniform(0.0, 2.0), rnd.uniform(60.0, 61.0), rnd.randint(10000, 15000)))
stars[0] = [(180.0, -89.5, 9000)]
stars[179] = [(180.0, 89.5, 9000)]

os.makedirs("UC4", exist_ok=True)
os.makedirs("Orca", exist_ok=True)
seq = 1
counts = {}
for zone in (0, 150, 179):
    zone_stars = sorted(stars[zone])
    with open("UC4/Z%03d.UC4" % zone, "wb") as f:
        for ra, dec, mag in zone_stars:
            f.write(struct.pack("<iiihhhh", seq, round(ra * 3600000), round(dec * 3600000), mag, 0, 0, 0))
            seq += 1
    counts[zone] = [sum(1 for s in zone_stars if s[0] < deg) for deg in range(361)]
with open("UC4/Index.UC4", "wb") as f:
    for deg in range(361):
        for zone in range(181):
            f.write(struct.pack("<i", counts.get(zone, [0] * 361)[deg]))
for name, size in (("DistOrca0025.orc", 10), ("StarOrca0025.orc", 16), ("Orca0025.orc", 16)):
    with open("Orca/" + name, "wb") as f:
        f.write(bytes(size))
