/*
 * Holds a byte order setting, reports it as two flags, and applies it to a pair of request and
 * reply parameter objects.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    using MMCLibDotNET.InternalArgs;

    public interface IEndianness
    {
        Endianness Endianness { get; set; }

        bool IsBigEndian { get; }
        bool IsLittleEndian { get; }

        void SetDataEndianness(IInParam inParam, IOutParam outParam);
    }
}
