namespace TalviRen.Datastruct
{
  // enumerates the endianness of a multi-byte value
  public enum Endianness
  {
    /// <summary>
    /// LittleEndian is 0, the default of any uninitialised Endianness field.
    /// </summary>
    LittleEndian, // low order byte comes first
    BigEndian     // high order byte comes first
  }
}
