/*
 * Extends the DS401 axis with its own digital input event switch, whole-word digital access and
 * per-channel analog access.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public interface IMMCEcatIO : IMMCDS401Axis
    {
       void ECATIOEnableDIChangedEvent();
       void ECATIODisableDIChangedEvent();

       ulong ECATIOReadDigitalInput();
       void ECATIOWriteDigitalOutput(ulong data);
       /// <summary>
       /// Analog channels are chosen by a byte index: reads return an int, while writes take a
       /// short.
       /// </summary>
       int ECATIOReadAnalogInput(byte index);
       void ECATIOWriteAnalogOutput(byte index, short value);

    }
    
}
