/*
 * Holds velocity and position loop gains, feedforward, and six filter slots (four velocity, two
 * position). These values can be loaded from a parameter subset file or read from a live
 * controller, and written back to either one. Every load and save path walks SupportedFilterSlots
 * and reaches the VelFilter and PosFilter arrays through the slot lookup methods. The slot's
 * position in ElmoFilterSlot.VelocityFilter or ElmoFilterSlot.PositionFilter is the array index.
 */
using System;
using System.Linq;

namespace TalviRen.Hardware.Elmo
{
	public class ElmoTuningParameters
	{
		/// <summary>
		/// Defaults to 1. FromGprmFile also falls back to 1 when the file has no FF[2] entry.
		/// </summary>
		public double VelocityFeedForward = 1;

		/// <summary>
		/// Acceleration feedforward
		/// </summary>
		public double AccelerationFeedForward = 0;

		/// <summary>
		/// May not greater than 25000.
		/// </summary>
		public double VelocityGain;

		/// <summary>
		/// May not be greater than 25000
		/// </summary>
		public double VelocityIntegral;

		/// <summary>
		/// May not be greater than 25000
		/// </summary>
		public double PositionGain;

		/// <summary>
		/// Has four entries. Index i holds the parameters for ElmoFilterSlot.VelocityFilter[i].
		/// PosFilter, below, follows the same rule with two entries.
		/// </summary>
		public ElmoFilterParameters[] VelFilter;

		public ElmoFilterParameters[] PosFilter;

		/// <summary>
		/// Fills every slot with a new parameter object, so the getters return a usable object for
		/// every supported slot right after construction.
		/// </summary>
		public ElmoTuningParameters()
		{
			VelFilter = new ElmoFilterParameters[4];
			for (int i = 0; i < VelFilter.Length; i++)
			{
				VelFilter[i] = new ElmoFilterParameters();
			}

			PosFilter = new ElmoFilterParameters[2];
			for (int i = 0; i < PosFilter.Length; i++)
			{
				PosFilter[i] = new ElmoFilterParameters();
			}
		}

		// Raw functions
		public ElmoFilterParameters GetParametersForFilterSlot(ElmoFilterSlot slot)
		{
			// Searches the velocity slots first and then the position slots. The slot's position
			// in the matching array is the index used, for example PositionFilter[1] gives
			// PosFilter[1]. A slot in neither array throws ArgumentException.
			int index = Array.IndexOf(ElmoFilterSlot.VelocityFilter, slot);
			if (index >= 0)
			{
				return VelFilter[index];
			}

			index = Array.IndexOf(ElmoFilterSlot.PositionFilter, slot);
			if (index >= 0)
			{
				return PosFilter[index];
			}

			throw new ArgumentException("GetParametersForFilterslot: Unsupported slot " + slot.Name);
		}

		public void SetParametersForFilterSlot(ElmoFilterSlot slot, ElmoFilterParameters value)
		{
			int index = Array.IndexOf(ElmoFilterSlot.VelocityFilter, slot);
			if (index >= 0)
			{
				VelFilter[index] = value;
				return;
			}

			index = Array.IndexOf(ElmoFilterSlot.PositionFilter, slot);
			if (index >= 0)
			{
				PosFilter[index] = value;
				return;
			}

			throw new ArgumentException("GetParametersForFilterSlot: Unsupported slot " + slot.Name);
		}


		/// <summary>
		/// Load from a GPRM subset file
		/// </summary>
		public static ElmoTuningParameters FromGprmFile(string filePath)
		{
			// The KP[2], KI[2] and KP[3] entries are read without any check. Only FF[2] is
			// optional.
			GprmFile gf = GprmFile.Read(filePath);
			ElmoTuningParameters tuning = new ElmoTuningParameters();
			tuning.VelocityGain = gf.GetDouble("KP[2]");
			tuning.VelocityIntegral = gf.GetDouble("KI[2]");
			tuning.PositionGain = gf.GetDouble("KP[3]");
			if(gf.HasName("FF[2]"))
			{
			    tuning.VelocityFeedForward = gf.GetDouble("FF[2]");				
			}
			else
			{
				tuning.VelocityFeedForward = 1;
			}

			foreach (var filterSlot in SupportedFilterSlots)
			{
				ElmoFilterParameters filterParams = new ElmoFilterParameters();
				// The filter type is stored as a double. It is truncated to an int before the enum
				// cast, so 2.0 becomes filter type 2.
				filterParams.FilterType = (ElmoFilterType)(int)gf.GetDouble($"KV", filterSlot.FilterTypeKVIndex);
				for (int i = 0; i < 4; i++)
				{
					filterParams.Param[i] = gf.GetDouble($"KV", filterSlot.FilterParamKVIndex(i));
				}
				tuning.SetParametersForFilterSlot(filterSlot, filterParams);
			}
			return tuning;
		}

        public string ToGprmSubsetText()
        {
            GprmFile gf = new GprmFile();
            gf.SetDouble("KP[2]", VelocityGain);
            gf.SetDouble("KP[3]", PositionGain);
            gf.SetDouble("KI[2]", VelocityIntegral);
            gf.SetDouble("FF[2]", VelocityFeedForward);
            foreach (var filterSlot in SupportedFilterSlots)
            {
                var filterParams = GetParametersForFilterSlot(filterSlot);
                for (int i = 0; i < 4; i++)
                {
                    // Writes the four parameter entries before the type entry, using the KV
                    // indices that the slot supplies.
                    gf.SetDouble($"KV[{filterSlot.FilterParamKVIndex(i)}]", filterParams.Param[i]);
                }
                gf.SetDouble($"KV[{filterSlot.FilterTypeKVIndex}]", (int)filterParams.FilterType);
            }
            return gf.ToString();
        }

        public void Save(string filePath)
        {
            // WriteAllText replaces any existing file at filePath.
            System.IO.File.WriteAllText(filePath, ToGprmSubsetText());
        }

        /// <summary>
        /// Fetch filter parameters from the controller
        /// </summary>
        public static ElmoTuningParameters FromController(ElmoCommSession elmo)
		{
			var tuning = new ElmoTuningParameters();
			elmo.ClearRequests();
			tuning.VelocityGain = elmo.GetDouble("KP[2]");
			tuning.VelocityIntegral = elmo.GetDouble("KI[2]");
			tuning.PositionGain = elmo.GetDouble("KP[3]");
			tuning.VelocityFeedForward = elmo.GetDouble("FF[2]");
			foreach (var filterSlot in SupportedFilterSlots)
			{
				ElmoFilterParameters filterParams = new ElmoFilterParameters();
				double type = elmo.GetDouble($"KV[{filterSlot.FilterTypeKVIndex}]");
				filterParams.FilterType = (ElmoFilterType)(int)type;
				for (int i = 0; i < 4; i++)
				{
					int index = filterSlot.FilterParamKVIndex(i);
					filterParams.Param[i] = elmo.GetDouble($"KV[{index}]");
				}
				tuning.SetParametersForFilterSlot(filterSlot, filterParams);
			}
			return tuning;
		}

		/// <summary>
		/// Set filter parameters on the controller
		/// </summary>
		public void SendToController(ElmoCommSession elmo)
		{
			elmo.SetValue("KP[2]", VelocityGain);
			elmo.SetValue("KI[2]", VelocityIntegral);
			elmo.SetValue("KP[3]", PositionGain);
			elmo.SetValue("FF[1]", 0); // Make sure FF[1] is zero
			elmo.SetValue("FF[2]", VelocityFeedForward);
			foreach (var filterSlot in SupportedFilterSlots)
			{
				var filterParams = GetParametersForFilterSlot(filterSlot);
				int filterTypeIndex = filterSlot.FilterTypeKVIndex;
				for (int subIndex = 0; subIndex < 4; subIndex++)
				{
					int index = filterSlot.FilterParamKVIndex(subIndex);
					elmo.SetValue($"KV[{index}]", filterParams.Param[subIndex]);
				}
				// The type is sent after its four parameters, and the enum is sent as its numeric
				// value converted to double.
				elmo.SetValue($"KV[{filterTypeIndex}]", (double)(int)filterParams.FilterType);
			}
		}

		/// <summary>
		/// Lists four velocity slots followed by two position slots. Loading, saving and sending to
		/// the controller all walk the slots in this order.
		/// </summary>
		public static ElmoFilterSlot[] SupportedFilterSlots = new ElmoFilterSlot[]
		{
			ElmoFilterSlot.VelocityFilter[0], ElmoFilterSlot.VelocityFilter[1], ElmoFilterSlot.VelocityFilter[2], ElmoFilterSlot.VelocityFilter[3],
			ElmoFilterSlot.PositionFilter[0], ElmoFilterSlot.PositionFilter[1],
		};

		/// <summary>
		/// Ids 0 to 3 select velocity filters. Ids 4 and 5 select position filters, so id 5 gives
		/// PosFilter[1]. Id 6 and above throw ArgumentException.
		/// </summary>
		public ElmoFilterParameters GetFilterParametersFromIdNumber(int filterIdNumber)
		{
            if(filterIdNumber < 4)
			{
                return VelFilter[filterIdNumber];
			}
            else if(filterIdNumber < 6)
			{
                return PosFilter[filterIdNumber - 4];
			}
            else
			{
                throw new ArgumentException($"Slot number {filterIdNumber} not supported");
			}

        }
    }
}
