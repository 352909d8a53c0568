/*
 * Reads two binary catalogue files into arrays, one of fixed-size star records and one of
 * fixed-size quad records. Each method opens the file, counts whole records from the file length,
 * and reads them one by one with BinaryReader, which reads values in little-endian order. A
 * missing file or directory returns an empty array after a console message. The two readers share
 * no state and can be called in any order.
 */
using System.IO;
using System.Collections.Generic;
using System;

namespace PlateMakerSolver.Model.Lisa2P0
{
    public static class DatabaseReader
    {
        /// <summary>
        /// Records are 10 bytes: float RA, float Dec, Int16 magnitude. Index 0 holds an empty
        /// placeholder Star, so the array has one more entry than records read.
        /// </summary>
        public static Star[] ReadStarFile(string FileName)
        {
            int i, N;
            FileStream fs;
            BinaryReader br;

            try
            {
                // Only a missing file or directory is caught here; other failures, such as denied
                // access, propagate to the caller.
                fs = new FileStream(FileName, FileMode.Open, FileAccess.Read);
                br = new BinaryReader(fs);
            }
            catch (DirectoryNotFoundException)
            {
                Console.WriteLine("Could not find the file!");
                // The array returned here has no placeholder, while an existing empty file gives a
                // one-element array, so callers can tell the two cases apart.
                return new Star[0];
            }
            catch (FileNotFoundException)
            {
                Console.WriteLine("Could not find the file!");
                return new Star[0];
            }

            // Only whole records are counted; a 25-byte file gives N = 2 and its last 5 bytes are
            // never read.
            N = (int)(fs.Length / 10);


            List<Star> star = new List<Star>();
            star.Add(new Star());
            // The chained assignment makes i the countdown of records still to read.
            star.Capacity = N = i = N;
            int min = 0, max = 99;

            while (i-- > 0)
            {
                Star s = new Star();
                try
                {
                    s.RARad = br.ReadSingle();
                    s.DecRad = br.ReadSingle();
                    s.Mag = br.ReadInt16();
                    if (s.Mag > min)
                        min = s.Mag;
                    if (s.Mag < max)
                        max = s.Mag;
                }
                catch (EndOfStreamException)
                {
                    // A short read leaves the loop without adding the half-filled star.
                    break;
                }
                star.Add(s);
            }

            fs.Close();
            br.Close();

            // For N records fully read, the array length is N + 1, with the records at indices 1
            // to N.
            return star.ToArray();
        }

        /// <summary>
        /// Records are 40 bytes: four Int32 star indices followed by six float normalized
        /// distances. A partly read record is still added.
        /// </summary>
        public static Quad[] ReadQuadFile(string FileName)
        {
            int i, N;
            FileStream fs;
            BinaryReader br;
            try
            {
                fs = new FileStream(FileName, FileMode.Open, FileAccess.Read);
                br = new BinaryReader(fs);
            }
            catch (DirectoryNotFoundException)
            {
                Console.WriteLine("Could not find the file!");
                return new Quad[0];
            }
            catch (FileNotFoundException)
            {
                Console.WriteLine("Could not find the file!");
                return new Quad[0];
            }

            // As with stars, trailing bytes beyond whole records are ignored: an 85-byte file
            // gives 2 quads.
            N = i = (int)(fs.Length / 40);
            List<Quad> quads = new List<Quad>();
            while (i-- > 0)
            {
                Quad q = new Quad();
                try
                {
                    q.StarIndices[0] = br.ReadInt32();
                    q.StarIndices[1] = br.ReadInt32();
                    q.StarIndices[2] = br.ReadInt32();
                    q.StarIndices[3] = br.ReadInt32();
                    q.NormalizedDistances[0] = br.ReadSingle();
                    q.NormalizedDistances[1] = br.ReadSingle();
                    q.NormalizedDistances[2] = br.ReadSingle();
                    q.NormalizedDistances[3] = br.ReadSingle();
                    q.NormalizedDistances[4] = br.ReadSingle();
                    q.NormalizedDistances[5] = br.ReadSingle();
                }
                catch { }
                quads.Add(q);
            }
            fs.Close();
            br.Close();
            return quads.ToArray();
        }
    }
}
