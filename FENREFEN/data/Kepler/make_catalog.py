#!/usr/bin/env python3
"""Writes the small UCAC4 catalogue that FENREFEN's virtual camera and virtual eyepiece read (ValleRa.UCAC4, 20-byte
records: SeqNum, RA mas, Dec mas as int32; Mag mmag, RA PM, Dec PM, flags as int16, little endian).
It holds stars around RA 1 deg, Dec +60.5 deg (zone Z150), the Pleiades' brightest (Z113, Z114), one star
each in Z000 and Z179, which the catalogue check asks for, and one in Z010 below RA 10 deg, so that the index's
[10, 10] entry is not the 0 that tells the reader its index is not read yet. The other zone files are written empty.
Index.UC4 is the reader's whole 181 x 361 int32 table, written degree by degree (the reader
reads all of it, so it can't be shorter): for each zone and RA degree, the number of the zone's stars
below that RA. The Orca pattern files hold one empty record each (the camera does not plate solve).
Run from this folder: python3 make_catalog.py"""
import os, random, struct

rnd = random.Random(60)
stars = {150: [(1.0, 60.5, 8000)]}  # a bright star at the field centre
for _ in range(120):
    stars[150].append((rnd.uniform(0.0, 2.0), rnd.uniform(60.0, 61.0), rnd.randint(10000, 15000)))
# The Pleiades' brightest stars (J2000 RA h m s, Dec d m s, V mag), for the virtual eyepiece at RA 3.79h, Dec +24.1.
for h, m, sec, d, dm, ds, mag in ((3, 47, 29.08, 24, 6, 18.5, 2.87), (3, 49, 9.74, 24, 3, 12.3, 3.62), (3, 44, 52.54, 24, 6, 48.0, 3.70),
                                  (3, 45, 49.61, 24, 22, 3.9, 3.87), (3, 46, 19.57, 23, 56, 54.1, 4.18), (3, 45, 12.50, 24, 28, 2.2, 4.30),
                                  (3, 49, 11.22, 24, 8, 12.2, 5.05), (3, 44, 48.22, 24, 17, 22.1, 5.46), (3, 45, 54.48, 24, 33, 16.2, 5.76)):
    dec = d + dm / 60 + ds / 3600
    stars.setdefault(int(dec + 90), []).append(((h + m / 60 + sec / 3600) * 15, dec, round(mag * 1000)))
stars[0] = [(180.0, -89.5, 9000)]
stars[179] = [(180.0, 89.5, 9000)]
stars[10] = [(5.0, -79.5, 9000)]  # the reader takes a 0 at index [10, 10] for an index not read yet and reads it again

os.makedirs("UC4", exist_ok=True)
os.makedirs("Orca", exist_ok=True)
seq = 1
counts = {}
for zone in range(180):  # every zone file, as in a full UCAC4: the reader opens the file of each zone in the field
    zone_stars = sorted(stars.get(zone, []))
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
