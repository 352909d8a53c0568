/*
 * Checks the astronomy library against worked reference values and round trips: sidereal time,
 * nutation, Julian-day conversion, equatorial to horizon conversion, mount axis mapping, TLE
 * parsing and propagation, grid path finding, the bright star file, and planet and comet
 * positions. Most tests build their inputs directly and compare with a tolerance chosen for each
 * quantity. The nutation test reaches private members of CymeRaPrecess by reflection. The catalog
 * test reads the data file shipped with the main program. The only shared state is the read-only
 * site Greenwich52N.
 */
using System;
using System.Reflection;
using TalviRen.Astro;
using TalviRen.Maths;
using TalviRen.PathFinding;
using Xunit;

namespace Tests.TalviRen
{
    public class AstroTests
    {
        /// <summary>
        /// Latitude 52 on the zero meridian, so local mean sidereal time equals Greenwich mean
        /// sidereal time; the meridian test relies on this latitude (altitude 90 - 52 + 20 = 58).
        /// </summary>
        static readonly LatLon Greenwich52N = new LatLon(Angle.FromDegs(52), Angle.FromDegs(0));

        [Fact]
        public void SiderealTimeMatchesMeeusExample()
        {
            // Meeus, Astronomical Algorithms, example 12.a: 1987-04-10 0h UT, GMST 13h10m46.3668s.
            double jd = AstroTime.JulianDay(new DateTime(1987, 4, 10, 0, 0, 0, DateTimeKind.Utc));
            // Expected hours: 13 + 0.166667 + 0.012880 = 13.179547; four decimals of an hour allow
            // about a third of a second.
            Assert.Equal(13 + 10 / 60.0 + 46.3668 / 3600.0, Greenwich52N.Lmst(jd).Hours, 4);
        }

        [Fact]
        public void NutationMatchesMeeusExample()
        {
            // Meeus, Astronomical Algorithms, example 22.a: 1987-04-10 0h TD, nutation in longitude
            // -3.788 and in obliquity +9.443 arcseconds.
            var flags = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
            // The nested Coordinates type is not public, so it is created by reflection with
            // nonPublic set; NutationConst fills this instance in place.
            object nut = Activator.CreateInstance(typeof(CymeRaPrecess).GetNestedType("Coordinates", flags), true);
            // The first argument is Julian centuries from J2000: (2446895.5 - 2451545.0) / 36525 =
            // -0.127296; the method is static, so the target is null.
            typeof(CymeRaPrecess).GetMethod("NutationConst", flags).Invoke(null, new[] { (2446895.5 - 2451545.0) / 36525.0, nut });
            // HrAz holds the nutation in longitude in radians; times 180/pi times 3600 gives
            // arcseconds, checked within 0.002" either side.
            Assert.InRange((double)nut.GetType().GetField("HrAz", flags).GetValue(nut) * 180 / Math.PI * 3600, -3.790, -3.786);
            // DecAlt holds the nutation in obliquity, converted and checked the same way.
            Assert.InRange((double)nut.GetType().GetField("DecAlt", flags).GetValue(nut) * 180 / Math.PI * 3600, 9.441, 9.445);
        }

        [Fact]
        public void WholeSecondUtcTimeRoundTripsThroughJulianDay()
        {
            // Equality is exact, so the whole-second time must come back with the same tick count
            // after passing through a double Julian day.
            var utc = new DateTime(2024, 3, 1, 0, 1, 0, DateTimeKind.Utc);
            Assert.Equal(utc, AstroTime.JulianDayToDateTimeUtc(AstroTime.JulianDay(utc)));
        }

        [Fact]
        public void RaDecToAltAzOnMeridianAndAtSixHoursWest()
        {
            // Only the sidereal time derived from this instant matters; the expected values follow
            // from the geometry alone.
            double jd = AstroTime.JulianDay(new DateTime(2024, 3, 1, 22, 0, 0, DateTimeKind.Utc));
            Angle lst = Greenwich52N.Lmst(jd);

            // RA equal to LST means hour angle 0, on the meridian: altitude 90 - 52 + 20 = 58, due
            // south (azimuth 180).
            var onMeridian = new RaDec(lst, Angle.FromDegs(20)).ToAltAz(Greenwich52N, jd);
            Assert.Equal(58.0, onMeridian.Alt.Degs, 6);
            Assert.Equal(180.0, onMeridian.Az.Degs, 6);

            // Hour angle +6 h at declination 0 sets the object on the horizon due west (azimuth
            // 270); RerangeHours keeps the RA within 0..24 when LST is below 6 h.
            var setting = new RaDec((lst - Angle.FromHours(6)).RerangeHours(0, 24), Angle.FromDegs(0)).ToAltAz(Greenwich52N, jd);
            Assert.Equal(0.0, setting.Alt.Degs, 6);
            Assert.Equal(270.0, setting.Az.Degs, 6);

            var back = setting.ToRaDec(Greenwich52N, jd);
            Assert.Equal(0.0, back.Dec.Degs, 6);
        }

        [Fact]
        public void AltAzMountAxesRoundTripThroughHaDec()
        {
            // The hour angle -2 h and declination 40 go to axis positions and back;
            // RerangeHours(-12, 12) makes -2 h comparable, as it could come back as 22 h.
            var mount = new MountCoords { MountType = MountType.AltAz, Latitude = Angle.FromDegs(52) };
            var haDec = HaDec.FromHoursDegs(-2, 40);
            mount.ToAxisPositions(haDec, 1, out Angle primary, out Angle secondary);
            var back = mount.ToHaDec(primary, secondary);
            Assert.Equal(-2.0, back.Ha.RerangeHours(-12, 12).Hours, 6);
            Assert.Equal(40.0, back.Dec.Degs, 6);
        }

        [Fact]
        public void TlePropagatesToSpacetrackReportPositionAndBadTleIsRejected()
        {
            // The SGP4 test case of Spacetrack Report No. 3 (positions in km at 0 and 360 minutes).
            const string line1 = "1 88888U          80275.98708465  .00073094  13844-3  66816-4 0    87";
            const string line2 = "2 88888  72.8435 115.9689 0086731  52.6988 110.5714 16.05824518  1058";
            // The first line carries the name after its "0 " prefix; Name must hold the text
            // without that prefix.
            var sat = new Satellite("0 TEST SAT\n" + line1 + "\n" + line2);
            Assert.Equal("TEST SAT", sat.Name);
            // ToTleText puts the name line first, so skipping the name and the platform newline
            // leaves the two element lines, which must come back unchanged.
            Assert.Equal(line1 + "\n" + line2, sat.ToTleText().Substring(sat.Name.Length + Environment.NewLine.Length));

            // Propagation at the epoch itself (0 minutes); precision 0 rounds both sides to whole
            // kilometres before comparing.
            sat.RefreshPosition(Greenwich52N, 0, sat.EpochJd);
            Assert.Equal(2328.97, sat.EarthToSatelliteVector.X, 0);
            Assert.Equal(-5995.22, sat.EarthToSatelliteVector.Y, 0);
            Assert.Equal(1719.97, sat.EarthToSatelliteVector.Z, 0);
            // A quarter day after the epoch is the 360-minute case.
            sat.RefreshPosition(Greenwich52N, 0, sat.EpochJd + 0.25);
            Assert.Equal(2456.11, sat.EarthToSatelliteVector.X, 0);
            Assert.Equal(-6071.94, sat.EarthToSatelliteVector.Y, 0);
            Assert.Equal(1222.90, sat.EarthToSatelliteVector.Z, 0);

            // An altered digit that no longer agrees with the line's final check digit, and a line
            // cut to 40 characters, must both be rejected.
            Assert.Throws<ArgumentException>(() => new Satellite("X", line1, line2.Replace("72.8435", "72.8436")));
            Assert.Throws<ArgumentException>(() => new Satellite("X", line1, line2.Substring(0, 40)));
        }

        [Fact]
        public void PathFoundAroundObstacleAndOutOfOneItStartsIn()
        {
            // Axis grid of 6-degree cells as the solar avoider builds it; a wall at axis0 = 30..36
            // leaves a gap only above axis1 = 48.
            var sky = new SkyGrid(6, 6, 0, 60, 0, 60);
            // Cells of 6 over 0..60 on both axes make a 10 by 10 grid; column 5 covers axis0
            // 30..36.
            var grid = new PathfindingGrid(sky.NumXBoxes, sky.NumYBoxes);
            // Rows 0..7 of column 5 are blocked, so the only way past is through rows 8 and 9.
            for (int y = 0; y < 8; y++)
            {
                grid.Nodes[5, y].IsWalkable = false;
                grid.Nodes[5, y].Weight = 1000;
            }
            // Position (1, 1) falls in cell (0, 0) and (59, 1) in cell (9, 0), as the corner
            // checks below confirm.
            sky.PositionToIndexes(1, 1, out int sx, out int sy);
            sky.PositionToIndexes(59, 1, out int ex, out int ey);
            var finder = new AStarPathFinder { TurnPenalty = 1f };

            var path = finder.FindPath(sx, sy, ex, ey, grid);
            // Every node is walkable, and the crossing of column 5 happens in the gap at row 8 or
            // above.
            Assert.All(path, n => Assert.True(n.IsWalkable));
            Assert.Contains(path, n => n.X == 5 && n.Y >= 8);
            // SimplifyPath keeps both endpoints but drops nodes, so it returns fewer than the full
            // path.
            var corners = AStarPathFinder.SimplifyPath(path);
            Assert.Equal((0, 0), (corners[0].X, corners[0].Y));
            Assert.Equal((9, 0), (corners[corners.Count - 1].X, corners[corners.Count - 1].Y));
            Assert.True(corners.Count < path.Count);

            // Starting inside the wall: refused unless allowed, then it steps straight out.
            Assert.Null(finder.FindPath(5, 3, 0, 3, grid));
            finder.AllowStartingInsideObstacle = true;
            // Once the start may lie in the wall, the path along row 3 from x = 5 down to x = 0
            // has 6 nodes.
            Assert.Equal(6, finder.FindPath(5, 3, 0, 3, grid).Count);
        }

        [Fact]
        public void BrightStarCatalogReadsTheShippedBsc5File()
        {
            // The relative path climbs four directories from the test output directory to reach
            // the main program's data folder.
            string file = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../FENREFEN/data/BSC5ra");
            var stars = global::TalviRen.Catalogs.BrightStarCatalog.Load(file);
            // The count and the first record's name, declination and magnitude pin the shipped
            // file's contents.
            Assert.Equal(12, stars.Count);
            Assert.Equal("HR 424", stars[0].Name);
            Assert.Equal(89.26, stars[0].Position.Dec.Degs, 2);
            Assert.Equal(1.97, stars[0].Magnitude, 2);
        }

        [Fact]
        public void PlanetsMatchMeeusExamplesForVenusAndTheMoon()
        {
            // Meeus, Astronomical Algorithms, examples 33.a (Venus) and 47.a (Moon), apparent of date;
            // the site puts the Moon at the zenith, so parallax is nil.
            double jdMoon = 2448724.5;
            // LST = GMST + east longitude, so this longitude puts the Moon's RA on the meridian,
            // and a latitude equal to its declination puts it at the zenith.
            double lonDegs = 134.688470 - AstroTime.Gmst(jdMoon).Degs;
            var planets = new Planets(Angle.FromDegs(13.768368).Rads, Angle.FromDegs(lonDegs).Rads, 0, "EMBEDDED_RESOURCE");

            // Plan results are J2000 radians; J2000ToJD moves them to the equinox of date, and one
            // decimal of a degree is compared (index 3 Venus, index 0 the Moon).
            planets.CalculatePlanetPosition(3, 2448976.5);
            var venus = RaDec.FromRads(planets.All.Plan[3].RA, planets.All.Plan[3].Dec).J2000ToJD(2448976.5);
            Assert.Equal(316.17273, venus.Ra.Degs, 1);
            Assert.Equal(-18.88801, venus.Dec.Degs, 1);

            planets.CalculatePlanetPosition(0, jdMoon);
            var moon = RaDec.FromRads(planets.All.Plan[0].RA, planets.All.Plan[0].Dec).J2000ToJD(jdMoon);
            Assert.Equal(134.688470, moon.Ra.Degs, 1);
            Assert.Equal(13.768368, moon.Dec.Degs, 1);
            // Distance in AU times km per AU; with the Moon at the zenith the site is an Earth
            // radius (6378 km) closer than the centre, within 1000 km.
            Assert.InRange(planets.All.Plan[0].Distance * 149597870.7, 368409.7 - 6378 - 1000, 368409.7 - 6378 + 1000);
        }

        [Fact]
        public void CometEnckeFromItsElementsMatchesMeeusAndTheConicsMeetAtParabola()
        {
            // Meeus, Astronomical Algorithms, example 33.b: comet Encke on 1990 Oct 6.0 TD (J2000 elements).
            double d = Math.PI / 180;
            // Angles are converted to radians with d; the result appears in Ra2000Rads and
            // Dec2000Rads of the element set passed by ref.
            var encke = new OrbitalElements { MajorAxis = 2.2091404, Eccentricity = 0.8502196, Inclination = 11.94524 * d,
                asc_node = 334.75006 * d, arg_per = 186.23352 * d, JulDayOfPerihelion = 2448193.04502 };
            Ephem.DoOrbit(2448170.5, 0, 0, 0, false, ref encke);
            // The Earth's approximate elements allow some 20 arcseconds.
            Assert.InRange(encke.Ra2000Rads / d, 158.558965 - 0.01, 158.558965 + 0.01);
            Assert.InRange(encke.Dec2000Rads / d, 19.158496 - 0.01, 19.158496 + 0.01);

            // With q and T held, orbits seen from a site just inside, on and just outside the parabola land together.
            double[] ras = new double[3];
            for (int i = 0; i < 3; i++)
            {
                // Eccentricity 1 - 1e-7, 1 and 1 + 1e-7 give an ellipse, a parabola and a
                // hyperbola with the same perihelion distance and time, so their RAs must agree to
                // 1e-5 degrees.
                var el = new OrbitalElements { PerihelionDistance = 0.5, Eccentricity = 1 + (i - 1) * 1e-7, Inclination = 0.3,
                    asc_node = 1, arg_per = 2, JulDayOfPerihelion = 2448193 };
                Ephem.DoOrbit(2448100, 0.9, 0.1, 0, true, ref el);
                ras[i] = el.Ra2000Rads / d;
            }
            Assert.InRange(ras[0] - ras[1], -1e-5, 1e-5);
            Assert.InRange(ras[2] - ras[1], -1e-5, 1e-5);
        }
    }
}
