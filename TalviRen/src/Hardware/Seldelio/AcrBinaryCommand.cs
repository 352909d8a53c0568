/*
 * Binary command codes written as char literals, each of which converts to its int code.
 */
namespace TalviRen.Hardware.Seldelio
{
  // ACR binary command codes.
  // 
  public enum AcrBinaryCommand
  {
    NormalPacket            = 0,
    Move                    = '\u0004',
    FeedrateOverride        = '\u0007',
    RapidFeedrateOverride   = '\u001f',
    SetBit                  = '\u001c',
    ClrBit                  = '\u001d',
    GetLong                 = '\u0088',
    SetLong                 = '\u0089',
    GetFloat                = '\u008a',
    SetFloat                = '\u008b',
    Peek                    = '\u0090',
    Poke                    = '\u0091',
    GetVariableAddress      = '\u0092',
    GetParameterAddress     = '\u0093',
    BinaryMaskAddress       = '\u0094',
    BinaryMaskParameter     = '\u0095',
    GetStreamId             = '\u0098'
  }
}
