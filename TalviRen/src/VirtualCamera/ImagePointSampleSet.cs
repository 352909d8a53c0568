/*
 * Collects sky points into one list; the image generators index arrays of these by pointing to add
 * moving targets.
 */
using System.Collections.Generic;

namespace TalviRen.VirtualCamera
{
    public class ImagePointSampleSet
    {
        public List<ImagePointSample> Samples = new List<ImagePointSample>();
        public void Add(ImagePointSample sample) {
            Samples.Add(sample);
        }
    }
}
