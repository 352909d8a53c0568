/*
 * Maps numeric type IDs to C3DataType values through a static table that FromID builds on first
 * use and reuses afterwards.
 */
using System.Collections.Generic;

namespace TalviRen.Hardware.Seldelio {
    public class C3DSPType {
        /// <summary>
        /// Stays null until the first FromID call. Several IDs share one data type; for example, 6,
        /// 11, 12 and 13 all give I48.
        /// </summary>
        static Dictionary<int, C3DataType> _idToDataType;

        public static C3DataType FromID(int id) {
            MakeList();

            C3DataType res;
            if (_idToDataType.TryGetValue(id, out res)) {
                return res;
            } else {
                // An ID that is not in the table yields C3DataType cast from -1 rather than an
                // exception, so callers must check the result. IDs such as 3 or 9 end up here.
                return (C3DataType)(-1);
            }
        }

        static void MakeList() {
            // Because of this null check the table is filled only once; later calls return at
            // once.
            if (_idToDataType != null) {
                return;
            }
            _idToDataType = new Dictionary<int, C3DataType>() {
                { 1, C3DataType.I24 },
                { 2, C3DataType.F24 },
                { 6, C3DataType.I48 },
                { 7, C3DataType.F48 },
                { 8, C3DataType.REAL },
                { 11, C3DataType.I48 },
                { 12, C3DataType.I48 },
                { 13, C3DataType.I48 },
                { 14, C3DataType.I24 },
                { 15, C3DataType.F24 },
                { 16, C3DataType.I24 },
                { 17, C3DataType.I24 },
                { 18, C3DataType.I24 },
                { 20, C3DataType.F24 },
                { 21, C3DataType.F24 },
                { 22, C3DataType.F24 },
                { 23, C3DataType.ASTR },
                { 24, C3DataType.ASTR },
                { 26, C3DataType.ASTR },
                { 27, C3DataType.ASTR },
                { 28, C3DataType.ASTR },
                { 29, C3DataType.OSTR },
                { 30, C3DataType.OSTR },
                { 32, C3DataType.OSTR },
                { 33, C3DataType.OSTR },
                { 34, C3DataType.OSTR },
                { 39, C3DataType.F48 },
                { 40, C3DataType.F48 },
                { 41, C3DataType.F48 },
                { 44, C3DataType.REAL },
                { 45, C3DataType.REAL },
                { 46, C3DataType.REAL },
            };
        }
    }
}
