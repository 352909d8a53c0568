/*
 * Contract for cam tables addressed by a memory handle: InitTable and SelectTable return that
 * handle through an out parameter, and UnloadTable, SetTable and AddTable take it as input.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public interface IMMCCamTable
    {
        int ConnectionHandle { get; set; }
        bool IsValid { get; }

        short InitTable(MC_BUFFERED_MODE_ENUM bufferMode, uint maxNumberOfPoints, uint underflowThreshold, CURVE_TYPE_ENUM curveType, ushort dimension, bool superimposed, bool isFixedGap, bool execute, out uint memHandle);
        short SelectTable(int id, string tablePath, double gap, double masterStartPosition, MC_COORD_SYSTEM_ENUM coordSystem, CAM_TABLE_MODE_ENUM tableMode, uint startMode, bool isMasterPosAbsolute, bool isSlavePosAbsoluteout, out uint memHandle);
        void UnloadTable(uint memHandle);
        /// <summary>
        /// SetTable and AddTable take the same arguments, a handle, a double array, a start index
        /// and a point count, and differ only by name.
        /// </summary>
        short SetTable(uint memHandle, double[] camTable, uint startIndex, uint numberOfPoints);
        short AddTable(uint memHandle, double[] camTable, uint startIndex, uint numberOfPoints);
    }
}
