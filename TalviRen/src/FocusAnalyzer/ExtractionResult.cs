/*
 * One processed image: its focus position parsed from the filename, the star extractor's full
 * output, and its sources split by RMS filtering.
 */
using static ValleRa.MatchLib;
using System.Collections.Generic;

namespace TalviRen.FocusAnalyzer
{
    public class ExtractionResult
    {
        public double FocusPosition { get; set; }
        public string Filename { get; set; }
        public List<StarStatsType> GoodSources { get; set; }
        public List<StarStatsType> RejectedSources { get; set; }
        public PlateListType PlateList { get; set; }
    }
}
