/*
 * Adds to the node, axis and SDO contracts an on/off switch for digital input change events and
 * reads and writes of all digital lines as one ulong.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public interface IMMCDS401Axis: IMMCNode,IMMCAxis, IMMCSendSDO 
    {
        void EnableDS401DIChangedEvent();
        void DisableDS401DIChangedEvent();

        ulong ReadDS401DInput();
        void WriteDS401DOutput(ulong data);

 
    }
    
}
