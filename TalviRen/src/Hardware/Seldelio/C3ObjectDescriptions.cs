using System;
using System.Collections.Generic;

namespace TalviRen.Hardware.Seldelio
{
    /// <summary>
    /// Descriptions of the drive objects that Compax3Client reads and writes, for packet logging.
    /// Names and data types come from the client methods that use each object; subindex 0 holds
    /// the name of its object group. Get returns null for any other object.
    /// </summary>
    public static class C3ObjectDescriptions
    {
        const string Table =
            "210.0 I24 Parameters|210.10 I24 Validate|420.0 I24 FollowingError|420.2 REAL Window|420.3 I24 Time|" +
            "645.0 I24 ScopePointer|645.1 I24 Channel1|645.2 I24 Channel2|645.3 I24 Channel3|645.4 I24 Channel4|" +
            "656.0 I24 ScopeTrigger|656.1 I24 Channel|656.2 I24 Type|656.3 I24 Edge|656.4 I24 LevelI24|656.5 I48 LevelI48|" +
            "656.6 I24 EventPosition|656.7 I24 DelaySamples|656.8 I24 Mask|657.0 I24 Scope|657.1 I24 Status|" +
            "657.3 I24 NumSamples|657.4 I24 SampleInterval125us|657.5 I24 NumChannels|658.0 ADR ScopeChannel|" +
            "660.0 I24 LogicAnalyzer|660.1 I24 Enable|820.0 I24 Node|820.3 I24 NodeId|1000.0 I24 Status|1000.3 I24 StatusWord1|" +
            "2210.0 I24 VelocityController|2210.4 I24 PTerm|2350.0 I24 SignalGenerator|2350.1 I24 Control|" +
            "2350.2 F24 AmplitudeF24|2350.3 I24 Target|2350.5 F24 RealPartC|2350.6 F24 ImaginaryPartC|" +
            "2350.7 OSTR DComplex|2350.8 REAL AmplitudeReal|2350.9 REAL RawSignalValue";

        static readonly Dictionary<C3ObjectId, C3Object> _objects = new Dictionary<C3ObjectId, C3Object>();

        static C3ObjectDescriptions()
        {
            foreach (string entry in Table.Split('|'))
            {
                string[] parts = entry.Split(' ');
                var id = new C3ObjectId(parts[0]);
                _objects[id] = new C3Object { ObjectId = id, DataType = (C3DataType)Enum.Parse(typeof(C3DataType), parts[1]), Description = parts[2] };
            }
        }

        public static C3Object Get(C3ObjectId objectId)
        {
            C3Object obj;
            return _objects.TryGetValue(objectId, out obj) ? obj : null;
        }
    }
}
