namespace SELTEVIA.Util.Conversion
{
    /// <summary>
    /// Enumeration for representing the endianness of numeric data types.
    /// </summary>
    public enum Endianness { LittleEndian, BigEndian };

    
}
