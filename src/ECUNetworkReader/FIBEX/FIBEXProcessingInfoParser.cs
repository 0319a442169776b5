/*
 * Reads the processing-information part of a FIBEX XML description into elements of the ECU
 * network data: a coding's coded and physical data types, its compu methods, and their scale
 * constraints and compu scales. ExploreCoding is the entry point. It creates one compu method
 * element per child of COMPU-METHODS, connects it under the coding and passes it to
 * ExploreCompuMethod, which creates and connects constraint and scale elements through
 * ExploreConstr and ExploreCompuScales. Each new element gets a fresh GUID string as its id and is
 * connected to its parent before it is filled. Structural gaps such as a missing coded type, bit
 * length or unit send an Error message and then throw InvalidDataException, while unsuitable
 * content only sends a Warning and parsing goes on.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Collections.Generic;
using System.Globalization;

using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader.FIBEX
{
    /// <summary>
    /// Declares no fields of its own. The network data, dictionary manager, namespace manager,
    /// format provider and message delegate it uses are the m_ members inherited from FIBEXParser,
    /// so these must be ready before any Explore method runs.
    /// </summary>
    internal class FIBEXProcessingInfoParser : FIBEXParser
    {
        #region Constructors

        public FIBEXProcessingInfoParser()
        {
        }

        #endregion // Constructors

        #region Parser methods

        /// <summary>
        /// Fills a coding element from a FIBEX CODING node and creates its compu method children.
        /// The coded type is mandatory and checked strictly, while the physical type is optional.
        /// Throws InvalidDataException, after sending an error message, when the coded type, its
        /// base data type or its bit length is missing.
        /// </summary>
        public void ExploreCoding(XmlNode XmlCoding, IElementSuperUser coding)
        {
            bool foundCodedType = false;
            XmlNode currentChildNode;
            IElementSuperUser newParameter;

            // The short name is taken from the first child node without checking that node's name,
            // so the CODING node's first child is expected to be its SHORT-NAME.
            coding.GetParameter("ShortName").Value = XmlCoding.FirstChild.InnerText.Trim();
            // Set to false for every coding; nothing in this method sets it to any other value.
            coding.GetParameter("InvalidValueCorrectness").Value = false;

            // Children are handled in document order. Elements not named in the switch fall to the
            // default branch and are ignored.
            foreach (XmlNode childNode in XmlCoding.ChildNodes)
            {
                currentChildNode = childNode;

                switch (currentChildNode.LocalName)
                {
                    case "CODED-TYPE":

                        // Only presence is recorded here. If several CODED-TYPE children occur,
                        // each one overwrites the parameters written by the one before.
                        foundCodedType = true;

                        // The attribute is looked up by local name within the ASAM namespace, so a
                        // BASE-DATA-TYPE in no namespace or in another namespace counts as
                        // missing.
                        if (currentChildNode.Attributes.GetNamedItem(
                                "BASE-DATA-TYPE",
                                "http://www.asam.net/xml") == null)
                        {
                            // The coding id is passed as the message argument so the report names
                            // the faulty coding. The exception that follows carries no text of its
                            // own.
                            m_SendMessage(
                                MessageIDList.TED_PROCINFOPARSER_CODING_TYPE_HAS_NO_BASEDATATYPE,
                                MessagePriority.Error,
                                this,
                                coding.Id.ToString());

                            throw new InvalidDataException();
                        }

                        // An unknown keyword maps to Undefined without any error, and Undefined
                        // then skips the fit check further down.
                        coding.GetParameter("CodedDataType").Value =
                            ConvertASAMtodSPACEDataType(currentChildNode.Attributes.GetNamedItem(
                            "BASE-DATA-TYPE",
                            "http://www.asam.net/xml").Value);

                        // Only the first child of CODED-TYPE is examined, so BIT-LENGTH must come
                        // first inside it. Any other first child, including a comment node, counts
                        // as missing.
                        if (currentChildNode.FirstChild.LocalName != "BIT-LENGTH")
                        {
                            m_SendMessage(
                               MessageIDList.TED_PROCINFOPARSER_CODING_TYPE_HAS_NO_BITLENGTH,
                               MessagePriority.Error,
                               this,
                               coding.Id.ToString());

                            throw new InvalidDataException();
                        }

                        // Convert.ToInt32 throws FormatException for non-numeric text and
                        // OverflowException for values beyond Int32, and neither is caught here.
                        coding.GetParameter("CodedBitLength").Value = 
                            Convert.ToInt32(currentChildNode.FirstChild.InnerText.Trim(), m_FormatProvider);

                        // No supported type is wider than 64 bits, so a longer bit length marks
                        // the coded type Undefined whatever the base type. For example, A_UINT64
                        // or A_ASCIISTRING with BIT-LENGTH 128 both end up Undefined.
                        if (Convert.ToInt32(
                            currentChildNode.FirstChild.InnerText.Trim(), m_FormatProvider) > 64)
                        {
                            coding.GetParameter("CodedDataType").Value =
                                EDataTypes.Undefined;
                        }

                        // For numeric types, parsing the sample value "0" with the declared bit
                        // length only tests whether type and bit length fit together, since zero
                        // fits any width. A_FLOAT32 with 16 bits, A_UINT8 with 12 bits, or any
                        // integer type with 0 bits makes CheckValueCorrectness return null, and
                        // the type is downgraded to Undefined. String, field, Other and already
                        // Undefined types skip this check. A negative bit length makes
                        // Convert.ToUInt32 throw OverflowException before the check runs.
                        if ((EDataTypes)coding.GetParameter("CodedDataType").Value != EDataTypes.Other
                            && (EDataTypes)coding.GetParameter("CodedDataType").Value != EDataTypes.AsciiString
                            && (EDataTypes)coding.GetParameter("CodedDataType").Value != EDataTypes.Unicode2String
                            && (EDataTypes)coding.GetParameter("CodedDataType").Value != EDataTypes.ByteField
                            && (EDataTypes)coding.GetParameter("CodedDataType").Value != EDataTypes.BitField
                            && (EDataTypes)coding.GetParameter("CodedDataType").Value != EDataTypes.Undefined
                            && CheckValueCorrectness("0",
                            (EDataTypes)coding.GetParameter("CodedDataType").Value,
                            Convert.ToUInt32(coding.GetParameter("CodedBitLength").Value, m_FormatProvider)) == null)
                        {
                            coding.GetParameter("CodedDataType").Value = EDataTypes.Undefined;
                        }
                        break;

                    case "PHYSICAL-TYPE":

                        // A PHYSICAL-TYPE without BASE-DATA-TYPE is accepted silently and leaves
                        // PhysicalDataType untouched.
                        if (currentChildNode.Attributes.GetNamedItem(
                            "BASE-DATA-TYPE","http://www.asam.net/xml") == null)
                        {
                            break;
                        }

                        // Unlike the coded type, the physical type gets no bit length or fit
                        // check, so an unknown keyword simply stores Undefined.
                        coding.GetParameter("PhysicalDataType").Value = 
                            ConvertASAMtodSPACEDataType(
                                currentChildNode.Attributes.GetNamedItem(
                                    "BASE-DATA-TYPE","http://www.asam.net/xml").Value);

                        break;

                    case "COMPU-METHODS":

                        // Every child node of COMPU-METHODS becomes an ECUCompuMethod element. It
                        // is connected to the coding before it is explored, because ExploreConstr
                        // and ExploreCompuScales look up the method's ECUCoding parent when they
                        // report bad limits.
                        foreach (XmlNode XmlCompuMethod in currentChildNode.ChildNodes)
                        {
                            newParameter =
                                m_ECUNetworkData.CreateElement(
                                Guid.NewGuid().ToString(), EElementType.ECUCompuMethod);

                            m_ECUNetworkData.ConnectElements(coding.Id, newParameter.Id);

                            ExploreCompuMethod(XmlCompuMethod, newParameter);
                        }

                        break;
                    default:
                        break;
                }
            }

            // This check runs after the loop. When it fails, the compu method elements created
            // above have already been added to the network data.
            if (foundCodedType == false)
            {
                m_SendMessage(
                    MessageIDList.TED_PROCINFOPARSER_CODING_ELEMENT_HAS_NO_CODED_TYPE,
                    MessagePriority.Error,
                    this,
                    coding.Id.ToString());

                throw new InvalidDataException();
            }
        }

        /// <summary>
        /// Maps an ASAM base data type keyword, after trimming, to EDataTypes. Matching is
        /// case-sensitive, and any unknown keyword yields Undefined rather than an error.
        /// </summary>
        private EDataTypes ConvertASAMtodSPACEDataType(string ASAMDataType)
        {
            EDataTypes convertedType;

            switch (ASAMDataType.Trim())
            {
                case "A_UINT8":

                    convertedType = EDataTypes.UInt8;
                    break;

                case "A_INT8":

                    convertedType = EDataTypes.SInt8;
                    break;
                case "A_UINT16":
                    convertedType = EDataTypes.UInt16;
                    break;
                case "A_INT16":
                    convertedType = EDataTypes.SInt16;
                    break;
                case "A_UINT32":
                    convertedType = EDataTypes.UInt32;
                    break;
                case "A_INT32":
                    convertedType = EDataTypes.SInt32;
                    break;
                case "A_UINT64":
                    convertedType = EDataTypes.UInt64;
                    break;
                case "A_INT64":
                    convertedType = EDataTypes.SInt64;
                    break;
                case "A_FLOAT32":
                    convertedType = EDataTypes.Float;
                    break;
                case "A_FLOAT64":
                    convertedType = EDataTypes.Double;
                    break;

                case "A_ASCIISTRING":
                    convertedType = EDataTypes.AsciiString;
                    break;
                case "A_UNICODE2STRING":
                    convertedType = EDataTypes.Unicode2String;
                    break;
                case "A_BYTEFIELD":
                    convertedType = EDataTypes.ByteField;
                    break;
                case "A_BITFIELD":
                    convertedType = EDataTypes.BitField;
                    break;
                case "OTHER":
                    convertedType = EDataTypes.Other;
                    break;
                default:
                    convertedType = EDataTypes.Undefined;
                    break;
            }

            return convertedType;
        }

        /// <summary>
        /// Is used to control if the coded values are values of the coded type. 
        /// Therefore the method trys to converte the values string into the coded type.
        /// </summary>
        /// <param name="value">Value that should be checked.</param>
        /// <param name="dataType">Type the value should be converted in.</param>
        /// <returns>Converted value if it is of the given type; otherwise null.</returns>
        private object CheckValueCorrectness(
            string value, EDataTypes dataType, uint codedBitLength)
        {
            bool IsOK;
            object retValue = null;

            // Each branch below parses the text, then checks that the bit length lies in the range
            // the type allows, then checks that the value fits in that many bits. A failure at any
            // step leaves retValue null.
            switch (dataType)
            {
                case (EDataTypes.Float):
                    float singleValue;
                    // NumberStyles.Float lets the text carry a sign, a decimal point and an
                    // exponent. A float coding is accepted only at exactly 32 bits, whatever the
                    // value.
                    IsOK = Single.TryParse(value, NumberStyles.Float, m_FormatProvider, out singleValue);
                    if (codedBitLength != 32)
                    {
                        IsOK = false;
                    }
                    if (IsOK)
                    {
                        retValue = singleValue;
                    }
                    break;

                case (EDataTypes.Double):
                    double doubleValue;
                    // In the same way, a double is accepted only at exactly 64 bits.
                    IsOK = Double.TryParse(value, NumberStyles.Float, m_FormatProvider, out doubleValue);

                    if (codedBitLength != 64)
                    {
                        IsOK = false;
                    }
                   
                    if (IsOK)
                    {
                        retValue = doubleValue;
                    }
                    break;

                case (EDataTypes.SInt16):
                    Int16 Int16Value = 0;
                    IsOK = Int16.TryParse(value, NumberStyles.Float, m_FormatProvider, out Int16Value);

                    // A 16-bit signed type allows a bit length from 1 to 16. Outside that range
                    // the value is rejected even if it parsed.
                    if (codedBitLength > 16 || codedBitLength < 1)
                    {
                        IsOK = false;
                    }

                    if (IsOK)
                    {
                        // The mask keeps the low codedBitLength-1 bits, that is, every bit except
                        // the sign bit. For 8 bits it is 2^7-1 = 127. A value fits when masking
                        // it, and for a negative value setting all bits above the mask again,
                        // gives back the same value. This accepts exactly -2^(n-1) through
                        // 2^(n-1)-1.
                        UInt16 Int16ExtractPattern =
                            Convert.ToUInt16(Math.Pow(2, (codedBitLength - 1)) - 1, m_FormatProvider);

                        // Example with 8 bits: -100 is 0xFF9C, which masks to 0x1C = 28, and 28 OR
                        // ~127 (that is, -128) gives -100, so the value fits. -200 is 0xFF38,
                        // which masks to 56, and 56 OR -128 gives -72, which differs, so the value
                        // is rejected.
                        if (Int16Value < 0)
                        {// if the value is less than zero, its highest bits are logical ones.
                            if ((decimal)Int16Value != Convert.ToDecimal((Int16Value & Int16ExtractPattern) | ~Int16ExtractPattern, m_FormatProvider))
                            {
                                IsOK = false;
                            }
                        }
                        else
                        {
                            // Non-negative example with 8 bits: 100 & 127 = 100, so it fits, while
                            // 200 & 127 = 72, so it does not.
                            if ((decimal)Int16Value != Convert.ToDecimal(Int16Value & Int16ExtractPattern, m_FormatProvider))
                            {
                                IsOK = false;
                            }
                        }
                    }

                    //check if value can be represented with codedBitLength bits
                    if (IsOK)
                    {
                        retValue = Int16Value;
                    }
                    break;

                case (EDataTypes.SInt32):
                    Int32 Int32Value = 0;
                    IsOK = Int32.TryParse(value, NumberStyles.Float, m_FormatProvider, out Int32Value);

                    if (codedBitLength > 32 || codedBitLength < 1)
                    {
                        IsOK = false;
                    }

                    if (IsOK)
                    {
                        // Same sign-bit mask as in the 16-bit branch. At 32 bits, Math.Pow gives
                        // 2^31-1 exactly, which fits UInt32 and also converts back to Int32
                        // without change.
                        UInt32 Int32ExtractPattern =
                            Convert.ToUInt32(Math.Pow(2, (codedBitLength - 1)) - 1, m_FormatProvider);

                        if (Int32Value < 0)
                        {// if the value is less than zero, its highest bits are logical ones.
                            // Same negative test as for 16 bits, computed in Int32 with the mask
                            // cast to Int32.
                            if ((decimal)Int32Value != Convert.ToDecimal((Int32Value & (Int32)Int32ExtractPattern) | ~(Int32)Int32ExtractPattern, m_FormatProvider))
                            {
                                IsOK = false;
                            }
                        }
                        else
                        {
                            if ((decimal)Int32Value != Convert.ToDecimal(Int32Value & (Int32)Int32ExtractPattern, m_FormatProvider))
                            {
                                IsOK = false;
                            }
                        }
                    }

                    //check if value can be represented with codedBitLength bits
                    if (IsOK)
                    {
                        retValue = Int32Value;
                    }
                    break;

                case (EDataTypes.SInt64):
                    Int64 Int64Value = 0;

                    IsOK = Int64.TryParse(value, NumberStyles.Float, m_FormatProvider, out Int64Value);

                    if (codedBitLength > 64 || codedBitLength < 1)
                    {
                        IsOK = false;
                    }

                    if (IsOK)
                    {
                        // The 64-bit mask is built bit by bit instead of with Math.Pow, because a
                        // double cannot hold 2^63-1 exactly. For codedBitLength 64 the loop sets
                        // bits 0 to 62, so the cast to Int64 below keeps the value non-negative.
                        UInt64 Int64ExtractPattern = 0;
                        for (int BitCounter = 0; BitCounter < (codedBitLength - 1); BitCounter++)
                        {
                            Int64ExtractPattern |= (UInt64)1 << BitCounter;
                        }

                        if (Int64Value < 0)
                        {// if the value is less than zero, its highest bits are logical ones.
                            if ((decimal)Int64Value != Convert.ToDecimal((Int64Value & (Int64)Int64ExtractPattern) | ~(Int64)Int64ExtractPattern, m_FormatProvider))
                            {
                                IsOK = false;
                            }
                        }
                        else
                        {
                            if ((decimal)Int64Value != Convert.ToDecimal(Int64Value & (Int64)Int64ExtractPattern, m_FormatProvider))
                            {
                                IsOK = false;
                            }
                        }
                    }

                    if (IsOK)
                    {
                        retValue = Int64Value;
                    }
                    break;

                case (EDataTypes.SInt8):
                    SByte Int8Value = 0;
                    IsOK = SByte.TryParse(value, NumberStyles.Float, m_FormatProvider, out Int8Value);

                    if (codedBitLength > 8 || codedBitLength < 1)
                    {
                        IsOK = false;
                    }

                    if (IsOK)
                    {
                        // For 8 bits the mask is 127. For 1 bit it is 0, which leaves -1 and 0 as
                        // the only valid values.
                        byte int8ExtractPattern =
                            Convert.ToByte(Math.Pow(2, (codedBitLength - 1)) - 1, m_FormatProvider);

                        if (Int8Value < 0)
                        {// if the value is less than zero, its highest bits are logical ones.
                            // The byte mask and its complement are promoted to int, so
                            // ~int8ExtractPattern is a negative int with every bit above the mask
                            // set.
                            if ((decimal)Int8Value !=
                                Convert.ToDecimal((Int8Value & int8ExtractPattern) |
                                ~int8ExtractPattern, m_FormatProvider))
                            {
                                IsOK = false;
                            }
                        }
                        else
                        {
                            if ((decimal)Int8Value != Convert.ToDecimal(Int8Value & int8ExtractPattern, m_FormatProvider))
                            {
                                IsOK = false;
                            }
                        }
                    }

                    //check if value can be represented with codedBitLength bits
                    if (IsOK)
                    {
                        retValue = Int8Value;
                    }
                    break;

                case (EDataTypes.UInt16):
                    UInt16 UInt16Value = 0;
                    IsOK = UInt16.TryParse(value, NumberStyles.Float, m_FormatProvider, out UInt16Value);

                    if (codedBitLength > 16 || codedBitLength < 1)
                    {
                        IsOK = false;
                    }

                    if (IsOK)
                    {
                        // Unsigned types need no sign handling: the mask is 2^n-1, and a value
                        // fits when masking changes nothing. Example with 12 bits: the mask is
                        // 4095, so 4000 fits, while 5000 & 4095 = 904 does not. At 16 bits the
                        // mask is 65535 and every UInt16 fits.
                        UInt16 Uint16ExtractPattern =
                            Convert.ToUInt16(Math.Pow(2, codedBitLength) - 1, m_FormatProvider);

                        if ((decimal)UInt16Value != Convert.ToDecimal(UInt16Value & Uint16ExtractPattern, m_FormatProvider))
                        {
                            IsOK = false;
                        }
                    }

                    //check if value can be represented with codedBitLength bits
                    if (IsOK)
                    {
                        retValue = UInt16Value;
                    }
                    break;

                case (EDataTypes.UInt32): 
                    UInt32 UInt32Value = 0;
                    IsOK = UInt32.TryParse(value, NumberStyles.Float, m_FormatProvider, out UInt32Value);

                    if (codedBitLength > 32 || codedBitLength < 1)
                    {
                        IsOK = false;
                    }

                    if (IsOK)
                    {
                        // At 32 bits, Math.Pow(2, 32) - 1 = 4294967295 is exact and equals
                        // UInt32.MaxValue.
                        UInt32 UInt32ExtractPattern =
                            Convert.ToUInt32(Math.Pow(2, codedBitLength) - 1, m_FormatProvider);

                        if ((decimal)UInt32Value != Convert.ToDecimal(UInt32Value & UInt32ExtractPattern, m_FormatProvider))
                        {
                            IsOK = false;
                        }
                    }

                    //check if value can be represented with codedBitLength bits
                    if (IsOK)
                    {
                        retValue = UInt32Value;
                    }
                    break;

                case (EDataTypes.UInt64):
                    UInt64 UInt64Value = 0;
                    IsOK = UInt64.TryParse(value, NumberStyles.Float, m_FormatProvider, out UInt64Value);

                    if (codedBitLength > 64 || codedBitLength < 1)
                    {
                        IsOK = false;
                    }

                    if (IsOK)
                    {
                        // Built bit by bit for the same precision reason as the SInt64 mask. Here
                        // all codedBitLength bits are set, up to all 64.
                        UInt64 UInt64ExtractPattern = 0;
                        for (int BitCounter = 0; BitCounter < codedBitLength; BitCounter++)
                        {
                            UInt64ExtractPattern |= (UInt64)1 << BitCounter;
                        }

                        if ((decimal)UInt64Value != Convert.ToDecimal(UInt64Value & UInt64ExtractPattern, m_FormatProvider))
                        {
                            IsOK = false;
                        }
                    }
                    
                    if (IsOK)
                    {
                        retValue = UInt64Value;
                    }
                    break;
                case (EDataTypes.UInt8):
                    byte UInt8Value = 0;
                    IsOK = Byte.TryParse(value, NumberStyles.Float, m_FormatProvider, out UInt8Value);

                    if (codedBitLength > 8 || codedBitLength < 1)
                    {
                        IsOK = false;
                    }

                    if (IsOK)
                    {
                        // For 8 bits the mask is 255, so every byte fits. Smaller widths cut the
                        // range; for example, 4 bits allow 0 to 15.
                        byte uInt8ExtractPattern =
                            Convert.ToByte(Math.Pow(2, (codedBitLength)) - 1, m_FormatProvider);

                        if ((decimal)UInt8Value != Convert.ToDecimal(UInt8Value & uInt8ExtractPattern, m_FormatProvider))
                        {
                            IsOK = false;
                        }
                    }

                    //check if value can be represented with codedBitLength bits
                    if (IsOK)
                    {
                        retValue = UInt8Value;
                    }
                    break;

                case (EDataTypes.AsciiString):
                    UInt64 AsciiStringValue = 0;
                    // An ASCII string coding's value is handled here as an unsigned number of up
                    // to 64 bits and checked in the same way as UInt64.
                    IsOK = UInt64.TryParse(value, NumberStyles.Float, m_FormatProvider, out AsciiStringValue);

                    if (codedBitLength > 64 || codedBitLength < 1)
                    {
                        IsOK = false;
                    }

                    if (IsOK)
                    {
                        UInt64 asciiStringExtractPattern = 0;
                        for (int BitCounter = 0; BitCounter < codedBitLength; BitCounter++)
                        {
                            asciiStringExtractPattern |= (UInt64)1 << BitCounter;
                        }

                        if ((decimal)AsciiStringValue != Convert.ToDecimal(AsciiStringValue & asciiStringExtractPattern, m_FormatProvider))
                        {
                            IsOK = false;
                        }
                    }

                    //check if value can be represented with codedBitLength bits
                    if (IsOK)
                    {
                        retValue = AsciiStringValue;
                    }
                    break;

                case (EDataTypes.Other):
                    UInt64 OtherValue = 0;
                    // Other is checked exactly like UInt64: parsed as unsigned and masked to
                    // codedBitLength bits.
                    IsOK = UInt64.TryParse(value, NumberStyles.Float, m_FormatProvider, out OtherValue);

                    if (codedBitLength > 64 || codedBitLength < 1)
                    {
                        IsOK = false;
                    }

                    if (IsOK)
                    {
                        UInt64 otherExtractPattern = 0;
                        for (int BitCounter = 0; BitCounter < codedBitLength; BitCounter++)
                        {
                            otherExtractPattern |= (UInt64)1 << BitCounter;
                        }

                        if ((decimal)OtherValue != Convert.ToDecimal(OtherValue & otherExtractPattern, m_FormatProvider))
                        {
                            IsOK = false;
                        }
                    }

                    //check if value can be represented with codedBitLength bits
                    if (IsOK)
                    {
                        retValue = OtherValue;
                    }
                    break;

                // ByteField, BitField, Unicode2String, Undefined and any other value get no check
                // and always yield null.
                default:
                    IsOK = false;
                    retValue = null;
                    break;
            }
            // The result is boxed in the parsed type, such as float, Int16 or byte, so a caller
            // tells a fit from a miss only by non-null versus null.
            return retValue;
        }

        /// <summary>
        /// Maps a compu method CATEGORY keyword, trimmed and case-sensitive, to
        /// ECodedToPhysConversionType. Any other keyword yields Undefined, for which
        /// ExploreCompuMethod checks no scale count.
        /// </summary>
        private ECodedToPhysConversionType ConvertCompuMethod(string compuMethod)
        {
            ECodedToPhysConversionType convertedType;

            switch (compuMethod.Trim())
            {
                case "IDENTICAL": convertedType = ECodedToPhysConversionType.Identical;
                    break;
                case "LINEAR": convertedType = ECodedToPhysConversionType.Linear;
                    break;
                case "SCALE-LINEAR": convertedType = ECodedToPhysConversionType.ScaleLinear;
                    break;
                case "TEXTTABLE": convertedType = ECodedToPhysConversionType.TextTable;
                    break;
                case "TAB-NOINTP": convertedType = ECodedToPhysConversionType.TabNoInp;
                    break;
                case "FORMULA": convertedType = ECodedToPhysConversionType.Formula;
                    break;
                case "SCALE-LINEAR-TEXTTABLE": convertedType = ECodedToPhysConversionType.ScaleLinearTextTable;
                    break;
                default: convertedType = ECodedToPhysConversionType.Undefined;
                    break;
            }

            return convertedType;
        }

        /// <summary>
        /// Fills one compu method element from its XML node, creates its constraint and compu scale
        /// children, and then checks the number of compu scales against the category. Only a
        /// missing unit throws. A scale count that does not suit the category sends a Warning, and
        /// the element is kept.
        /// </summary>
        private void ExploreCompuMethod(XmlNode XmlCompuMethod, IElementSuperUser CompuMethod)
        {
            // Stays Undefined when no CATEGORY child exists, which skips the scale count check at
            // the end.
            ECodedToPhysConversionType conversionType = ECodedToPhysConversionType.Undefined;
            // Holds the number of child nodes of the first child of COMPU-INTERNAL-TO-PHYS, and
            // stays 0 when that element is absent.
            int elementCount = 0;
            XmlNode XmlTemp, XmlTemp2;

            foreach (XmlNode XmlCompuMethodChild in XmlCompuMethod.ChildNodes)
            {
                switch (XmlCompuMethodChild.LocalName)
                {
                    case "SHORT-NAME":
                        CompuMethod.GetParameter("ShortName").Value = XmlCompuMethodChild.InnerText.Trim();
                        break;

                    case "CATEGORY":
                        // Stored both locally, for the count check below, and on the element,
                        // where the COMPU-INTERNAL-TO-PHYS branch reads it back. CATEGORY must
                        // therefore come before COMPU-INTERNAL-TO-PHYS in the document for the
                        // scales to be checked against the right type.
                        conversionType = ConvertCompuMethod(XmlCompuMethodChild.InnerText.Trim());
                        CompuMethod.GetParameter("CodedToPhysConversionType").Value = conversionType;
                        break;

                    case "UNIT-REF":
                        XmlTemp = null;
                        // ID-REF is resolved against the Unit nodes held by the dictionary
                        // manager. An unknown id sends an error with no argument and then throws
                        // InvalidDataException.
                        if (!m_DictionaryManager.TryGetFIBEXNode(
                            EFIBEXNodeType.Unit,
                            XmlCompuMethodChild.Attributes["ID-REF"].Value.Trim(),
                            out XmlTemp))
                        {
                            m_SendMessage(
                                MessageIDList.TED_PROCINFOPARSER_COMPUMETHOD_REFERENCES_NO_UNIT,
                                MessagePriority.Error,
                                this,
                                null);

                            throw new InvalidDataException();
                        }

                        // The ho prefix must be registered in m_XmlNamespaceManager. The
                        // referenced unit node is expected to have a DISPLAY-NAME child, whose
                        // trimmed text becomes this method's unit display name.
                        CompuMethod.GetParameter("UnitDisplayName").Value =
                            XmlTemp.SelectSingleNode("./ho:DISPLAY-NAME", m_XmlNamespaceManager).InnerText.Trim();

                        break;

                    case "PHYS-CONSTRS":
                        // Both constraint kinds go through the same method. Only the
                        // EScaleConstraintType stored on each created element differs.
                        ExploreConstr(XmlCompuMethodChild, CompuMethod, EScaleConstraintType.Physical);
                        break;

                    case "INTERNAL-CONSTRS":
                        ExploreConstr(XmlCompuMethodChild, CompuMethod, EScaleConstraintType.CordedInternal);
                        break;

                    case "COMPU-INTERNAL-TO-PHYS":

                        // Only the first child is read and taken as the scales container; its
                        // children are the individual compu scales.
                        XmlTemp2 = XmlCompuMethodChild.FirstChild;

                        ExploreCompuScales(
                            XmlTemp2,
                            CompuMethod,
                            (ECodedToPhysConversionType)CompuMethod.GetParameter("CodedToPhysConversionType").Value);

                        // Counts all child nodes of that container, not only elements, and this
                        // count feeds the category check below.
                        elementCount = XmlTemp2.ChildNodes.Count;
                        break;
                }
            }

            // Expected scale counts: Identical has none, Linear exactly one, and ScaleLinear and
            // TextTable at least one. For example, a LINEAR method with two scales gets a warning,
            // but both scales stay attached. Other categories are not checked.
            switch (conversionType)
            {
                case (ECodedToPhysConversionType.Identical):
                    if (elementCount > 0)
                    {
                        m_SendMessage(
                            MessageIDList.TED_PROCINFOPARSER_COMPUMETHOD_IDENT_WITH_COMPUSCALES,
                            MessagePriority.Warning,
                            this,
                            CompuMethod.ShortName);
                    }
                    break;

                case (ECodedToPhysConversionType.Linear):
                    if (elementCount != 1)
                    {
                        m_SendMessage(
                            MessageIDList.TED_PROCINFOPARSER_COMPUMETHOD_LINEAR_INVALIDSCALECOUNT,
                            MessagePriority.Warning,
                            this,
                            CompuMethod.ShortName);
                    }
                    break;

                case (ECodedToPhysConversionType.ScaleLinear):
                    if (elementCount < 1)
                    {
                        m_SendMessage(
                            MessageIDList.TED_PROCINFOPARSER_COMPUMETHOD_SCALELINEAR_INVALIDSCALECOUNT,
                            MessagePriority.Warning,
                            this,
                            CompuMethod.ShortName);
                    }
                    break;

                case (ECodedToPhysConversionType.TextTable):
                    if (elementCount < 1)
                    {
                        m_SendMessage(
                            MessageIDList.TED_PROCINFOPARSER_COMPUMETHOD_TEXTTABLE_INVALIDSCALECOUNT,
                            MessagePriority.Warning,
                            this,
                            CompuMethod.ShortName);
                    }
                    break;
            }
        }

        /// <summary>
        /// Creates one ECUScaleConstraint element under the compu method for each child of a
        /// PHYS-CONSTRS or INTERNAL-CONSTRS node, and reads its limits and its VALIDITY attribute.
        /// </summary>
        private void ExploreConstr(XmlNode XmlConstrs, IElementSuperUser CompuMethod, EScaleConstraintType constraintType)
        {
            foreach (XmlNode XmlTemp in XmlConstrs)
            {
                // Connected right away, before the limits are read, so the element stays in the
                // network data even when its limits fail to parse.
                IElementSuperUser newElement = m_ECUNetworkData.CreateElement(Guid.NewGuid().ToString(),
                    EElementType.ECUScaleConstraint);

                m_ECUNetworkData.ConnectElements(CompuMethod.Id, newElement.Id);

                newElement.GetParameter("ConstraintType").Value = constraintType;

                // These flags record whether each limit was parsed, for the NOT-VALID check below.
                // A limit whose text fails to parse leaves its flag false.
                bool foundUpper = false;
                bool foundLower = false;

                foreach (XmlElement XmlTemp2 in XmlTemp.ChildNodes)
                {
                    try
                    {
                        if (XmlTemp2.LocalName == "LOWER-LIMIT")
                        {
                            newElement.GetParameter("LowerLimit").Value = 
                                Convert.ToDouble(XmlTemp2.InnerText.Trim(), m_FormatProvider);
                        

                            newElement.GetParameter("LowerLimitIntervalType").Value = ConvertXmlLimitIntervalType(XmlTemp2);
                            foundLower = true;
                        }
                        if (XmlTemp2.LocalName == "UPPER-LIMIT")
                        {
                            newElement.GetParameter("UpperLimit").Value = Convert.ToDouble(XmlTemp2.InnerText.Trim(), m_FormatProvider);


                            newElement.GetParameter("UpperLimitIntervalType").Value = ConvertXmlLimitIntervalType(XmlTemp2);
                            foundUpper = true;
                        }
                    }
                    catch (FormatException)
                    {
                        // The warning names the bad text and the id of the first ECUCoding parent
                        // of the compu method. That parent exists because ExploreCoding connects
                        // each compu method to its coding before exploring it.
                        m_SendMessage(
                            MessageIDList.TED_PROCINFOPARSER_INVALID_CONSTRLIMIT,
                            MessagePriority.Warning,
                            this, 
                            new object[] { XmlTemp2.InnerText.Trim(), CompuMethod.GetParents(EElementType.ECUCoding)[0].Id });
                    }
                }

                // Without a VALIDITY attribute the ValidityType parameter is not written. With
                // one, an unrecognised value throws InvalidDataException.
                if (XmlTemp.Attributes["VALIDITY"] != null)
                {
                    EScaleConstraintValidityType type = ConvertXmlScaleConstrValidityType(XmlTemp);
                    newElement.GetParameter("ValidityType").Value = type;

                    if (type == EScaleConstraintValidityType.NotValid)
                    {
                        // A NOT-VALID constraint is expected to give both limits. If either is
                        // missing or failed to parse, only a warning is sent, and the element is
                        // kept.
                        if (!foundUpper || !foundLower)
                        {
                            m_SendMessage(
                                MessageIDList.TED_PROCINFOPARSER_PHYSCONSTRVAL_NOT_VALID,
                                MessagePriority.Warning,
                                this,
                                CompuMethod.GetParents(EElementType.ECUCoding)[0].Id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates one ECUCompuScale element under the compu method for each child of the scales
        /// container. It reads each scale's limits, constant, rational coefficients and generic
        /// math, and sends warnings where that content does not suit the conversion type. A content
        /// mismatch never throws here; an unknown INTERVAL-TYPE, through
        /// ConvertXmlLimitIntervalType, does.
        /// </summary>
        private void ExploreCompuScales(XmlNode XmlCompuScales, IElementSuperUser CompuMethod, ECodedToPhysConversionType codedToPhysConversionType)
        {
            // A 1-based index of the current scale, passed in warnings so a report can point at
            // the scale within its compu method.
            int i = 0;

            foreach (XmlNode XmlCompuScale in XmlCompuScales)
            {
                i++;

                IElementSuperUser newElement =
                    m_ECUNetworkData.CreateElement(Guid.NewGuid().ToString(), EElementType.ECUCompuScale);

                m_ECUNetworkData.ConnectElements(CompuMethod.Id, newElement.Id);

                // Limits are read as in ExploreConstr: a number that fails to parse sends a
                // warning and leaves that limit and its interval type unset.
                foreach (XmlElement XmlTemp in XmlCompuScale.ChildNodes)
                {
                    try
                    {
                        if (XmlTemp.LocalName == "LOWER-LIMIT")
                        {
                            newElement.GetParameter("LowerLimit").Value = 
                                Convert.ToDouble(XmlTemp.InnerText.Trim(), m_FormatProvider);

                            newElement.GetParameter("LowerLimitIntervalType").Value = ConvertXmlLimitIntervalType(XmlTemp);
                        }
                        if (XmlTemp.LocalName == "UPPER-LIMIT")
                        {
                            newElement.GetParameter("UpperLimit").Value = 
                                Convert.ToDouble(XmlTemp.InnerText.Trim(), m_FormatProvider);

                            newElement.GetParameter("UpperLimitIntervalType").Value = ConvertXmlLimitIntervalType(XmlTemp);
                        }
                    }
                    catch (FormatException)
                    {
                            m_SendMessage(
                                MessageIDList.TED_PROCINFOPARSER_INVALID_CONSTRLIMIT,
                                MessagePriority.Warning,
                                this,
                                new object[] { XmlTemp.InnerText.Trim(), CompuMethod.GetParents(EElementType.ECUCoding)[0].Id });
                    }
                }

                // COMPU-CONST may hold a numeric V and a text VT. Both are stored as trimmed
                // strings and are not converted.
                XmlNode compuConst = XmlCompuScale.SelectSingleNode("./ho:COMPU-CONST", m_XmlNamespaceManager);

                if (compuConst != null)
                {
                    XmlNode tempNode = compuConst.SelectSingleNode("./ho:V", m_XmlNamespaceManager);

                    if (tempNode != null)
                    {
                        newElement.GetParameter("CompuConst_V").Value = tempNode.InnerText.Trim();
                    }

                    XmlNode tempNodeVT = compuConst.SelectSingleNode("./ho:VT", m_XmlNamespaceManager);

                    if (tempNodeVT != null)
                    {
                        newElement.GetParameter("CompuConst_VT").Value = tempNodeVT.InnerText.Trim();
                    }
                    
                    // A TextTable scale needs a constant to map to. A COMPU-CONST with neither V
                    // nor VT gets the same warning as a missing COMPU-CONST.
                    if (tempNode == null && 
                        tempNodeVT == null &&
                        codedToPhysConversionType == ECodedToPhysConversionType.TextTable)
                    {
                        m_SendMessage(
                            MessageIDList.TED_PROCINFOPARSER_TEXTTABLE_WITHOUT_COMPUCONST,
                            MessagePriority.Warning,
                            this,
                            new object[] { CompuMethod.ShortName , i });
                    }

                    // Linear and ScaleLinear scales get a warning for any COMPU-CONST, even one
                    // that holds no value.
                    if (codedToPhysConversionType == ECodedToPhysConversionType.Linear ||
                        codedToPhysConversionType == ECodedToPhysConversionType.ScaleLinear)
                    {
                        m_SendMessage(
                            MessageIDList.TED_PROCINFOPARSER_LINEAR_WITH_COMPUCONST,
                            MessagePriority.Warning,
                            this,
                            new object[] { CompuMethod.ShortName, i });
                    }
                }

                else
                {
                    if (codedToPhysConversionType == ECodedToPhysConversionType.TextTable)
                    {
                        m_SendMessage(
                            MessageIDList.TED_PROCINFOPARSER_TEXTTABLE_WITHOUT_COMPUCONST,
                            MessagePriority.Warning,
                            this,
                            new object[] { CompuMethod.ShortName, i });
                    }
                }

                XmlNode compuRationalCoeffs = XmlCompuScale.SelectSingleNode("./ho:COMPU-RATIONAL-COEFFS", m_XmlNamespaceManager);

                if (compuRationalCoeffs != null)
                {
                    XmlNodeList tempNodeList =
                        compuRationalCoeffs.SelectNodes("./ho:COMPU-NUMERATOR/ho:V", m_XmlNamespaceManager);

                    // Exactly two numerator values are required; with any other count, none are
                    // stored. Values are appended to the list held by the element's
                    // CompuNumerators_V parameter, which must already be an IList<double>.
                    if (tempNodeList.Count == 2)
                    {
                        foreach (XmlNode XmlTemp in tempNodeList)
                        {
                            IList<double> numList =
                                (IList<double>)newElement.GetParameter("CompuNumerators_V").Value;
                            try
                            {
                                // A value that fails to convert sends a warning and is skipped, so
                                // the list can end up with fewer than two entries.
                                numList.Add(Convert.ToDouble(XmlTemp.InnerText.Trim(), m_FormatProvider));
                            }
                            catch (Exception)
                            {
                                m_SendMessage(
                                    MessageIDList.TED_PROCINFOPARSER_COMPUSCALE_WITH_INVALID_NUMERATOR,
                                    MessagePriority.Warning,
                                    this,
                                    CompuMethod.ShortName);
                            }
                        }
                    }
                    else
                    {
                        m_SendMessage(
                            MessageIDList.TED_PROCINFOPARSER_COMPUSCALE_WITH_INVALID_NUMERATOR,
                            MessagePriority.Warning,
                            this,
                            CompuMethod.ShortName);
                    }

                    // Denominator values are taken in any number and appended to
                    // CompuDenominators_V. One that fails to convert is dropped without a message.
                    tempNodeList = compuRationalCoeffs.SelectNodes("./ho:COMPU-DENOMINATOR/ho:V", m_XmlNamespaceManager);

                    foreach (XmlNode XmlTemp in tempNodeList)
                    {
                        IList<double> numList =
                            (IList<double>)newElement.GetParameter("CompuDenominators_V").Value;

                        try
                        {
                            numList.Add(Convert.ToDouble(XmlTemp.InnerText.Trim(), m_FormatProvider));
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // Coefficients are stored on a TextTable scale as well, but are flagged with a
                    // warning.
                    if (codedToPhysConversionType == ECodedToPhysConversionType.TextTable)
                    {
                        m_SendMessage(
                            MessageIDList.TED_PROCINFOPARSER_TEXTTABLE_WITH_RATIONALCOEFFS,
                            MessagePriority.Warning,
                            this,
                            new object[] { CompuMethod.ShortName, i });
                    }
                }
                else if (codedToPhysConversionType == ECodedToPhysConversionType.Linear ||
                        codedToPhysConversionType == ECodedToPhysConversionType.ScaleLinear)
                {
                    // Linear and ScaleLinear scales need rational coefficients; when they are
                    // absent, only a warning is sent.
                    m_SendMessage(
                        MessageIDList.TED_PROCINFOPARSER_RATIONALCOEFFS_MISSING,
                        MessagePriority.Warning,
                        this,
                        new object[] { CompuMethod.ShortName, i } );
                }

                XmlNode compuGenericMath = XmlCompuScale.SelectSingleNode("./ho:COMPU-GENERIC-MATH", m_XmlNamespaceManager);

                if (compuGenericMath != null)
                {
                    // The generic math text is stored for every conversion type. For Linear,
                    // ScaleLinear and TextTable it is also reported as deprecated.
                    newElement.GetParameter("CompuGenericMath").Value = compuGenericMath.InnerText.Trim();

                    switch (codedToPhysConversionType)
                    {
                        case (ECodedToPhysConversionType.Linear):
                        case (ECodedToPhysConversionType.ScaleLinear):
                        case (ECodedToPhysConversionType.TextTable):
                            m_SendMessage(
                                MessageIDList.TED_PROCINFOPARSER_MATHINSTRUCTION_DEPRECATED,
                                MessagePriority.Warning,
                                this,
                                new object[] { CompuMethod.ShortName, i});
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the INTERVAL-TYPE attribute of a LOWER-LIMIT or UPPER-LIMIT node. A missing
        /// attribute means Closed, and any value other than OPEN, CLOSED or INFINITE throws
        /// InvalidDataException without sending a message.
        /// </summary>
        private EIntervalType ConvertXmlLimitIntervalType(XmlNode Limit)
        {
            EIntervalType convertedType;

            if (Limit.Attributes["INTERVAL-TYPE"] != null)
            {
                switch (Limit.Attributes["INTERVAL-TYPE"].Value.Trim())
                {
                    case "OPEN": convertedType = EIntervalType.Open;
                        break;
                    case "CLOSED": convertedType = EIntervalType.Closed;
                        break;
                    case "INFINITE": convertedType = EIntervalType.Infinite;
                        break;
                    default:
                        throw new InvalidDataException();
                }
            }
            else
            {
                convertedType = EIntervalType.Closed;
            }

            return convertedType;
        }

        /// <summary>
        /// Reads the VALIDITY attribute of a scale constraint node. A missing attribute gives
        /// Other, and an unrecognised value throws InvalidDataException without sending a message.
        /// ExploreConstr calls it only when the attribute exists, so the Other fallback is not
        /// reached from there.
        /// </summary>
        private EScaleConstraintValidityType ConvertXmlScaleConstrValidityType(XmlNode ScaleConstr)
        {
            EScaleConstraintValidityType convertedType;

            if (ScaleConstr.Attributes["VALIDITY"] != null)
            {
                switch (ScaleConstr.Attributes["VALIDITY"].Value.Trim())
                {
                    case "VALID": convertedType = EScaleConstraintValidityType.Valid;
                        break;
                    case "NOT-VALID": convertedType = EScaleConstraintValidityType.NotValid;
                        break;
                    case "NOT-AVAILABLE": convertedType = EScaleConstraintValidityType.NotAvailable;
                        break;
                    case "NOT-DEFINED": convertedType = EScaleConstraintValidityType.NotDefined;
                        break;
                    case "ERROR": convertedType = EScaleConstraintValidityType.Error;
                        break;
                    case "OTHER": convertedType = EScaleConstraintValidityType.Other;
                        break;
                    default:
                        throw new InvalidDataException();
                }
            }
            else
            {
                convertedType = EScaleConstraintValidityType.Other;
            }

            return convertedType;
        }

        #endregion // Parser methods
    }
}
