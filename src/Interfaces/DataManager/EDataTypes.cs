// Written from its callers: the data manager's interface assembly is not in the repository.
namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// The coded and physical data types of a coding (ASAM base data types and more).
    /// </summary>
    public enum EDataTypes
    {
        /// <summary>
        /// A_UINT8.
        /// </summary>
        UInt8,

        /// <summary>
        /// A_INT8.
        /// </summary>
        SInt8,

        /// <summary>
        /// A_UINT16.
        /// </summary>
        UInt16,

        /// <summary>
        /// A_INT16.
        /// </summary>
        SInt16,

        /// <summary>
        /// A_UINT32.
        /// </summary>
        UInt32,

        /// <summary>
        /// A_INT32.
        /// </summary>
        SInt32,

        /// <summary>
        /// A_UINT64.
        /// </summary>
        UInt64,

        /// <summary>
        /// A_INT64.
        /// </summary>
        SInt64,

        /// <summary>
        /// A_FLOAT32.
        /// </summary>
        Float,

        /// <summary>
        /// A_FLOAT64.
        /// </summary>
        Double,

        /// <summary>
        /// A_ASCIISTRING.
        /// </summary>
        AsciiString,

        /// <summary>
        /// A_UNICODE2STRING.
        /// </summary>
        Unicode2String,

        /// <summary>
        /// A unicode string.
        /// </summary>
        UnicodeString,

        /// <summary>
        /// A UTF-8 string.
        /// </summary>
        Utf8String,

        /// <summary>
        /// A_BYTEFIELD (and the binary fallback of the FIBEX 1.2 import).
        /// </summary>
        ByteField,

        /// <summary>
        /// A_BITFIELD.
        /// </summary>
        BitField,

        /// <summary>
        /// OTHER.
        /// </summary>
        Other,

        /// <summary>
        /// An unknown type, or a coding that cannot be used.
        /// </summary>
        Undefined,

        /// <summary>
        /// A physical type that cannot be deduced.
        /// </summary>
        NotApplicable,

        /// <summary>
        /// A character.
        /// </summary>
        CHAR,

        /// <summary>
        /// An unsigned character.
        /// </summary>
        UCHAR,

        /// <summary>
        /// A boolean.
        /// </summary>
        BOOLEAN,

        /// <summary>
        /// A binary coded decimal.
        /// </summary>
        BCD,

        /// <summary>
        /// A signed 64 bit value in Motorola byte order.
        /// </summary>
        MotorolaSigned64,

        /// <summary>
        /// An unsigned 64 bit value in Motorola byte order.
        /// </summary>
        MotorolaUnsigned64
    }
}
