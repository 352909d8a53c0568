/*
 * Holds the data gathered for one pointing-model sample: estimated apparent position, encoder
 * angles, sidereal time, Julian day and the plate-solved J2000 position, plus a link to its
 * MapPoint. MapPoint is one planned alt-az target. Its result properties (State, errors, star
 * counts, position angle) raise PropertyChanged through SetValue. Index, Alt, Az and SkyViewPoint
 * are plain assignments that raise nothing.
 */
using TalviRen.Astro;
using TalviRen.Maths;
using System;
using System.ComponentModel;
using static ValleRa.MatchLib;
using TalviRen.Config;
using AltaNix.Controls;

namespace FENREFEN
{
    class PointingModelSample
    {
        public int PointNumber                  = 0;
        public string Filename;

        public double EstimatedRaAppRads        = 0.0;
        public double EstimatedDecAppRads       = 0.0;
        public double PhiEncRads                = 0.0;
        public double ThetaEncRads              = 0.0;
        public double LstRads                   = 0.0;
        public double JulianDay                 = 0.0;

        public double SolvedRa2000Rads          = 0.0;
        public double SolvedDec2000Rads         = 0.0;
        public PlateListType? Plate             = null;

        public DateTime LocalTime;

        /// <summary>
        /// Defaults to null, since a sample need not have a map point, so readers check it before
        /// use.
        /// </summary>
        public MapPoint MapPoint = null;
    }

    class MapPoint : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private int _index = 0;
        private Angle _alt;
        private Angle _az;
        private MapPointState _state = MapPointState.Pending;
        private double _raErrorArcsec = 0.0;
        private double _decErrorArcsec = 0.0;
        private int _numExtractedStars = 0;
        private int _numMatchedStars = 0;
        private double _positionAngleDegs = 0.0;

        public MapPoint(int index, Angle alt, Angle az, AltAzPoint skyViewPoint)
        {
            Index = index;
            Alt = alt;
            Az = az;
            // The field already starts as Pending, so SetValue finds equal values here and raises
            // no event.
            State = MapPointState.Pending;
            SkyViewPoint = skyViewPoint;
        }

        /// <summary>
        /// Built fresh on every read, so it reflects the current Alt and Az.
        /// </summary>
        public AltAz AltAz { get { return new AltAz(Alt, Az); } }

        /// <summary>
        /// Index, Alt and Az bypass SetValue, so bindings watching them are not told of changes.
        /// </summary>
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        public Angle Alt
        {
            get { return _alt; }
            set { _alt = value; }
        }

        /// <summary>
        /// The constructor sets Alt from its argument.
        /// </summary>
        public double AltDegs { get { return Alt.Degs; } }

        public Angle Az
        {
            get { return _az; }
            set { _az = value; }
        }

        public double AzDegs { get { return Az.Degs; } }

        public MapPointState State
        {
            get { return _state; }
            set { SetValue(ref _state, value, "State"); }
        }

        public double RaErrorArcsec
        {
            get { return _raErrorArcsec; }
            set { SetValue(ref _raErrorArcsec, value, "RaErrorArcsec"); }
        }

        public double DecErrorArcsec
        {
            get { return _decErrorArcsec; }
            set { SetValue(ref _decErrorArcsec, value, "DecErrorArcsec"); }
        }

        public int NumExtractedStars
        {
            get { return _numExtractedStars; }
            set { SetValue(ref _numExtractedStars, value, "NumExtractedStars"); }
        }

        public int NumMatchedStars
        {
            get { return _numMatchedStars; }
            set { SetValue(ref _numMatchedStars, value, "NumMatchedStars"); }
        }

        public double PositionAngleDegs
        {
            get { return _positionAngleDegs; }
            set { SetValue(ref _positionAngleDegs, value, "PositionAngleDegs"); }
        }

        public AltAzPoint SkyViewPoint
        {
            get;
            set;
        }

        /// <summary>
        /// Stores the value and raises PropertyChanged only when it differs by object.Equals, which
        /// compares boxed values by value: setting RaErrorArcsec to 1.5 when it is already 1.5
        /// raises nothing.
        /// </summary>
        private void SetValue<T>(ref T storage, T newValue, string propertyName)
        {
            if (object.Equals(storage, newValue))
                return;

            storage = newValue;
            OnPropertyChanged(propertyName);
        }

        private void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the handler is null and nothing is raised.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
