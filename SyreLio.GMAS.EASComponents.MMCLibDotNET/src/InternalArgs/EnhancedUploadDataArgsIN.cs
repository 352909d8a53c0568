/*
 * Takes everything from UploadDataArgsIN and reports command ID 4384 instead.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class EnhancedUploadDataArgsIN : UploadDataArgsIN
    {
        public override ushort CommandID => 4384;
    }
}
