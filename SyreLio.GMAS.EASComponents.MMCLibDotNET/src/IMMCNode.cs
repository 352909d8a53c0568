/*
 * Declares the contract for one node of the library: status reads, SDO downloads and uploads by
 * object index and subindex, raw PDO and EtherCAT memory access, process-image variable lookup and
 * access, resets, and numeric, boolean and integer parameters addressed by number and index. It
 * inherits IMMCAxis and IMMCSendSDO, so every implementer also carries the axis contract and the
 * obsolete SDO command set. Typed overloads let a caller pass a value of the needed width instead
 * of building a byte array, and the Ex variants add the 8-byte widths.
 */
using System;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Represents the node of the MMC Library.
    /// </summary>
    /// <remarks> This interface contains .NET framework
    /// overloads methods for the C library API.
    /// .NET methods are stylized to use the Emphasis camel case.
    /// The C MMC Library API description can be
    /// found there.</remarks>
    public interface IMMCNode : IMMCAxis, IMMCSendSDO
    {
        #region MMC API over .NET Emphasis API

        uint ReadStatus();
        /// <summary>
        /// The second overload also hands back the axis error ID and status word through ref
        /// arguments, next to the returned status.
        /// </summary>
        uint ReadStatus(ref ushort usAxisErrorID, ref ushort usStatusWord);

        #region DownloadSDO API 

        /// <summary>
        /// The raw form takes the bytes and their length as separate arguments, so callers keep the
        /// two consistent. The typed overloads below take a fixed-width value instead. Every form
        /// takes a timeout.
        /// </summary>
        void DownloadSDO(ushort objectIndex, byte objectSubIndex, byte[] data, uint dataLength,
                           int timeout);
        void DownloadSDO(ushort objectIndex, byte objectSubIndex, int data, int timeout);
        void DownloadSDO(ushort objectIndex, byte objectSubIndex, uint data, int timeout);
        void DownloadSDO(ushort objectIndex, byte objectSubIndex, short data, int timeout);
        void DownloadSDO(ushort objectIndex, byte objectSubIndex, ushort data, int timeout);
        void DownloadSDO(ushort objectIndex, byte objectSubIndex, byte data, int timeout);
        void DownloadSDO(ushort objectIndex, byte objectSubIndex, float data, int timeout);

        // extended APIs 
        void DownloadSdoEx(ushort objectIndex, byte objectSubIndex, byte[] data, uint dataLength,
                           int timeout);
        /// <summary>
        /// The Ex overloads add long, ulong and double, the 8-byte types that no plain DownloadSDO
        /// overload accepts.
        /// </summary>
        void DownloadSdoEx(ushort objectIndex, byte objectSubIndex, long data, int timeout);
        void DownloadSdoEx(ushort objectIndex, byte objectSubIndex, ulong data, int timeout);
        void DownloadSdoEx(ushort objectIndex, byte objectSubIndex, double data, int timeout);

        #endregion DownloadSDO API 

        #region UploadSDO API

        /// <summary>
        /// Among the typed uploads, only this int form also takes an explicit dataLength.
        /// </summary>
        void UploadSDO(ushort objectIndex, byte objectSubIndex, uint dataLength,
                      out int data, int timeout);
        void UploadSDO(ushort objectIndex, byte objectSubIndex, uint dataLength,
                       out byte[] data, int timeout);
        void UploadSDO(ushort objectIndex, byte objectSubIndex, out int data,
                       int timeout);
        void UploadSDO(ushort objectIndex, byte objectSubIndex, out uint data,
                       int timeout);
        void UploadSDO(ushort objectIndex, byte objectSubIndex, out short data,
                       int timeout);
        void UploadSDO(ushort objectIndex, byte objectSubIndex, out ushort data,
                       int timeout);
        void UploadSDO(ushort objectIndex, byte objectSubIndex, out byte data,
                       int timeout);
        void UploadSDO(ushort objectIndex, byte objectSubIndex, out float data,
                       int timeout);
         
        // extended APIs
        void UploadSdoEx(ushort objectIndex, byte objectSubIndex, uint dataLength,
                        out byte[] data, int timeout);
        /// <summary>
        /// These mirror the DownloadSdoEx overloads, returning 8-byte values through out.
        /// </summary>
        void UploadSdoEx(ushort objectIndex, byte objectSubIndex,
                         out long data, int timeout);
        void UploadSdoEx(ushort objectIndex, byte objectSubIndex,
                        out ulong data, int timeout);
        void UploadSdoEx(ushort objectIndex, byte objectSubIndex,
                        out double data, int timeout);

        #endregion UploadSDO API

        /// <summary>
        /// Both PDO calls use a 64-bit value and a byte selector. The write takes the value first.
        /// </summary>
        UInt64 PDOGeneralRead(byte ucParam);
        void PDOGeneralWrite(UInt64 val, byte ucParam);
        /// <summary>
        /// Memory access takes a 16-bit address and a byte length, so one call covers at most 255
        /// bytes. The read returns its bytes through an out array.
        /// </summary>
        void EthercatReadMemoryRange(ushort addr, byte length, out byte[] result);
        void EthercatWriteMemoryRange(ushort addr, byte length, byte[] data);
        /// <summary>
        /// GetPIVarInfo fills a caller-supplied entry by ref, while the alias and range lookups
        /// return a short code and pass results through out.
        /// </summary>
        void GetPIVarInfo(ushort index, PIVarDirection direction, ref NC_PI_ENTRY entry);
        short GetPIVarInfoByAlias(string aliasing, out NC_PI_INFO_BY_ALIAS info);
        short GetPIVarsRangeInfo(ushort firstIndex, ushort lastIndex, PIVarDirection direction, 
                                 out NC_PI_ENTRY[] entries);
        /// <summary>
        /// The VAR_TYPE argument tells which member of the union is meant. The read fills the
        /// caller's union by ref.
        /// </summary>
        void ReadPIVar(ushort index, PIVarDirection direction, VAR_TYPE varType,
                              ref PI_VAR_UNION varUnion);
        void WritePIVar(ushort index, PI_VAR_UNION varUnion, VAR_TYPE varType);

        /// <summary>
        /// The large variants use their own union and type enum in place of PI_VAR_UNION and
        /// VAR_TYPE.
        /// </summary>
        void ReadLargePIVar(ushort index, PIVarDirection direction, LARGE_VAR_TYPE varType,
                                   ref PI_LARGE_VAR_UNION varUnion);
        void WriteLargePIVar(ushort index, PI_LARGE_VAR_UNION varUnion, LARGE_VAR_TYPE varType);
        /// <summary>
        /// Both reset forms return an Int32 result code.
        /// </summary>
        Int32 Reset();
        Int32 ResetAsync();
        /// <summary>
        /// Each parameter family (double, bool, int) can be addressed by an enum or by a raw UInt32
        /// number, always with an index.
        /// </summary>
        void SetParameter(double dbValue, MMC_PARAMETER_LIST_ENUM eNumber, int iIndex);
        void SetParameter(double dbValue, UInt32 parameterNumber, int iIndex);

        void SetParametersArray(UInt32 parameterNumber, int firstIndex, int paramsCount, double[] arr);

        /// <summary>
        /// Boolean parameters are set with an int value but read back as uint.
        /// </summary>
        void SetBoolParameter(int ulValue, MMC_BOOLEAN_PARAMETER_LIST_ENUM eNumber, int iIndex);
        void SetBoolParameter(int ulValue, uint eNumber, int iIndex);
        void SetBoolParametersArray(UInt32 parameterNumber, int firstIndex, int paramsCount, int[] arr);

        double GetParameter(MMC_PARAMETER_LIST_ENUM eNumber, Int32 iIndex);
        double GetParameter(UInt32 parameterNumber, Int32 iIndex);
        double [] GetParametersArray(UInt32 parameterNumber, int firstIndex, int paramsCount);

        uint GetBoolParameter(MMC_BOOLEAN_PARAMETER_LIST_ENUM eNumber, Int32 iIndex);
        uint GetBoolParameter(uint eNumber, Int32 iIndex) ;
        uint[] GetBoolParametersArray(UInt32 parameterNumber, int firstIndex, int paramsCount);

        /// <summary>
        /// The enum overloads of the int family take MMC_BOOLEAN_PARAMETER_LIST_ENUM, the same enum
        /// as the bool family.
        /// </summary>
        void SetIntParameter(Int32 value, MMC_BOOLEAN_PARAMETER_LIST_ENUM parameter, Int32 index);
        void SetIntParameter(Int32 value, UInt32 parameter, Int32 index);
        void SetIntParametersArray(UInt32 parameter, int firstIndex, int parameterCount, int[] parameterValues);

        Int32 GetIntParameter(MMC_BOOLEAN_PARAMETER_LIST_ENUM parameter, Int32 index);
        Int32 GetIntParameter(UInt32 parameter, Int32 index);
        int[] GetIntParametersArray(UInt32 parameter, int firstIndex, int parameterCount);
        #endregion MMC API over .NET Emphasis API

        #region partner API
        void SetDefaultParameters();

        void VoEInit();
        /// <summary>
        /// The data length is a UInt16, so one call carries at most 65535 bytes, next to a vendor
        /// ID, a vendor type, a timeout and a context block.
        /// </summary>
        void VoEWriteData(UInt32 vendorID, UInt16 vendorType, UInt32 timeout,
                        byte[] contextData, byte[] data, UInt16 dataLen);
        #endregion partner API

    }
}
