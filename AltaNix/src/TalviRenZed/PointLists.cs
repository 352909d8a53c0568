using System;
using System.Collections.Generic;
using ZedGraph;

namespace TalviRenZed
{
	/// <summary>
	/// A point list whose X is the age of each value in seconds (0 for the newest, negative for
	/// older ones), read at drawing time. Values older than MaxAgeSeconds are dropped as new ones
	/// come in.
	/// </summary>
	public class AgedPointList : IPointList
	{
		private readonly List<KeyValuePair<DateTime, double>> _values = new List<KeyValuePair<DateTime, double>>();

		public double MaxAgeSeconds { get; set; } = 60;

		public void Add(double y)
		{
			var now = DateTime.UtcNow;
			_values.Add(new KeyValuePair<DateTime, double>(now, y));
			_values.RemoveAll(v => (now - v.Key).TotalSeconds > MaxAgeSeconds);
		}

		public void Clear()
		{
			_values.Clear();
		}

		public PointPair this[int index]
		{
			get
			{
				var value = _values[index];
				return new PointPair(-(DateTime.UtcNow - value.Key).TotalSeconds, value.Value);
			}
		}

		public int Count
		{
			get { return _values.Count; }
		}

		public object Clone()
		{
			var copy = new AgedPointList { MaxAgeSeconds = MaxAgeSeconds };
			copy._values.AddRange(_values);
			return copy;
		}
	}

	/// <summary>
	/// Shows another point list through a Transformation applied on reading (for example a unit
	/// conversion), so the stored points keep their own units. Added points go to the inner list
	/// untransformed.
	/// </summary>
	public class TransformablePointList : IPointListEdit
	{
		private readonly IPointList _points;

		public TransformablePointList(IPointList points)
		{
			_points = points;
		}

		public Func<PointPair, PointPair> Transformation { get; set; }

		public PointPair this[int index]
		{
			get { return Transformation == null ? _points[index] : Transformation(_points[index]); }
			set { Edit[index] = value; }
		}

		public int Count
		{
			get { return _points.Count; }
		}

		private IPointListEdit Edit
		{
			get { return (IPointListEdit)_points; }
		}

		public void Add(PointPair point)
		{
			Edit.Add(point);
		}

		public void Add(double x, double y)
		{
			Edit.Add(x, y);
		}

		public void RemoveAt(int index)
		{
			Edit.RemoveAt(index);
		}

		public void Clear()
		{
			Edit.Clear();
		}

		public object Clone()
		{
			return new TransformablePointList((IPointList)_points.Clone()) { Transformation = Transformation };
		}
	}
}
