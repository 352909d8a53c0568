/*
 * Runs the background plate solver end to end on an image made from the test catalogue around
 * SkyCatalog.RA and Dec. The solved plate then feeds the alt-az orientation and an ImageMetadata
 * text round trip, and a second solver checks that an abort before starting stops cleanly. The
 * solver reads from BackgroundPlateSolver.CatalogPath, so the catalogue is copied there only if
 * that folder is absent, and only a folder made here is deleted. The "Sky" collection keeps xUnit
 * from running this in parallel with the other tests that switch the shared catalogue.
 */
using System;
using System.IO;
using System.Threading;
using TalviRen;
using TalviRen.VirtualCamera;
using Tests.ValleRa;
using ValleRa;
using Xunit;

namespace Tests.TalviRen
{
    [Collection("Sky")]
    public class PlateSolveTests
    {
        [Fact]
        public void ImageMadeFromTheCatalogueIsSolvedInTheBackgroundAndAnAbortedSolveStops()
        {
            // The test's small UCAC4 catalogue goes where the solver looks. It has no ORCA patterns (the triangle
            // match around the starting position needs none), only the files the solver checks for.
            SkyCatalog.Use();
            // made is the folder holding the test catalogue after SkyCatalog.Use; dir is where the
            // solver looks.
            string made = UCAC4.UCAC4Dir, dir = BackgroundPlateSolver.CatalogPath;
            // An existing folder is left untouched and is never deleted in the finally block.
            bool ours = !Directory.Exists(dir);
            if (ours)
            {
                foreach (string sub in new[] { "UC4", "UC4Mag14" })
                {
                    Directory.CreateDirectory(Path.Combine(dir, sub));
                    foreach (string f in Directory.GetFiles(Path.Combine(made, sub)))
                        File.Copy(f, Path.Combine(dir, sub, Path.GetFileName(f)));
                }
                Directory.CreateDirectory(Path.Combine(dir, "Orca"));
                File.WriteAllText(Path.Combine(dir, "Orca", "DistOrca0025.orc"), "-");
                File.WriteAllText(Path.Combine(dir, "Orca", "StarOrca0025.orc"), "-");
            }
            try
            {
                // 1000 x 1000 pixels of 9 microns at 1000 mm: 1.856 arcsec per pixel; magnitude 22 gives one ADU.
                ImageLib.ImageType image = MakeImage.MakeImageFromUCAC4(new[] { SkyCatalog.RA }, new[] { SkyCatalog.Dec }, new[] { 0.0 },
                    1000, 1000, 9, 9, 1000, 22, 2000, 10, (x, y) => 18, 60);
                // The guess starts 0.002 rad off in RA and 0.001 rad off in Dec, so the match has
                // to search around the starting position.
                var solver = new BackgroundPlateSolver(image) { ArcsecPerPixelGuess = 1.8, UseStartingCoordinates = true,
                    CenterRa2000GuessRads = SkyCatalog.RA + 0.002, CenterDec2000GuessRads = SkyCatalog.Dec - 0.001 };
                var done = new ManualResetEventSlim();
                // The event is raised from the solver's background work; the event object hands
                // completion to the test thread, which waits up to 120 s.
                solver.OnSolveFinished += s => done.Set();
                solver.BeginSolve();
                Assert.True(done.Wait(120000));
                // The solver's Error is shown as the failure message.
                Assert.True(solver.FoundMatch, solver.Error?.ToString());
                Assert.True(solver.NumMatchedStars > 10);
                Assert.InRange(SkyCatalog.Arcsec(solver.CenterRaRad2000, solver.CenterDecRad2000, SkyCatalog.RA, SkyCatalog.Dec), 0, 3);
                // The expected scale is 206265 x 0.009 mm / 1000 mm, about 1.856 arcsec per pixel,
                // compared to 2 decimals.
                Assert.Equal(1.856, solver.MatchedArcsecPerPixel, 2);

                // A 0.1 degree step in altitude, seen at a site and time, is 194 pixels on the solved plate.
                image.JD = 2460000.5;
                image.SiteLatStr = "52 00 00";
                image.SiteLongStr = "0 30 00";
                PlateSolveAltAzResult altAz = PlateSolveAltAz.GetAltAzOrientation(image, solver.Plate);
                Assert.True(altAz.Success, altAz.ErrorMessage);
                // 0.1 degree is 360 arcsec; 360 / 1.856 is about 194 pixels, compared with the
                // length of (DxAlt, DyAlt) to 0 decimals.
                Assert.Equal(360 / 1.856, Math.Sqrt(altAz.DxAlt * altAz.DxAlt + altAz.DyAlt * altAz.DyAlt), 0);
                // With a Julian date of 0, the orientation is expected to fail.
                image.JD = 0;
                Assert.False(PlateSolveAltAz.GetAltAzOrientation(image, solver.Plate).Success);

                // The metadata is written with ToString and parsed back, so the transform scale
                // must survive to 6 decimals and the exposure start exactly.
                var meta = ImageMetadata.FromString(new ImageMetadata { Transform = solver.Plate.Xform, ExposureStartUtc = new DateTime(2024, 1, 2, 3, 4, 5) }.ToString());
                Assert.Equal(solver.Plate.Xform.Scale, meta.Transform.Scale, 6);
                Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), meta.ExposureStartUtc);

                var aborted = new BackgroundPlateSolver(image);
                string lastLog = null;
                aborted.OnLogEvent += text => lastLog = text;
                // Abort comes before BeginSolve, so the run is expected to finish without
                // extracting or matching and to log "Cancelled" last.
                aborted.Abort();
                aborted.BeginSolve();
                // No finish event is awaited here, so IsFinished is polled for up to 30 s.
                Assert.True(SpinWait.SpinUntil(() => aborted.IsFinished, 30000));
                Assert.False(aborted.IsExtracting || aborted.FoundMatch);
                Assert.Equal("Cancelled", lastLog);
            }
            finally
            {
                if (ours)
                    Directory.Delete(dir, true);
                SkyCatalog.Use();
            }
        }
    }
}
