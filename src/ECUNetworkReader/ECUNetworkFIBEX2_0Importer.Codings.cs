/*
 * Reads FIBEX 2.0 XML describing codings, element names and descriptions, and signal layouts, and
 * writes the values into element parameters through GetParameter(name).Value. ExploreCoding
 * handles one CODING node: it reads the coded and physical types, picks a compu method and passes
 * it to ExploreCompuMethod, which reads the category, unit, constraints and, through
 * ExploreCompuScales, the rational coefficients. XPath queries use the "ho" prefix registered in
 * m_XmlNamespaceManager, numbers are parsed with formatProvider, and UnitDictionary must already
 * map unit IDs to unit nodes. Serious structural problems are reported through m_SendMessage with
 * CRITICAL priority and then raise InvalidDataException. Lesser problems send an INFO or WARNING
 * message, or clear a flag, and import continues.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.ProjectManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
  internal partial class ECUNetworkFIBEX2_0Importer : ECUNetworkFileReaderWorker
  {
    /// <summary>
    /// Receives the first child of COMPU-INTERNAL-TO-PHYS, expected to be the COMPU-SCALES node,
    /// and stores linear coefficients only for ONE_TO_ONE codings.
    /// </summary>
    private void ExploreCompuScales(System.Xml.XmlNode CompuScales, IElementSuperUser coding, ECodedToPhysConversionType codedToPhysConversionType)
    {
                    // The conversion type is read from the coding parameter that
                    // ExploreCompuMethod set from CATEGORY, so CATEGORY must already have been
                    // read.
                    if ((ECodedToPhysConversionType)coding.GetParameter("CodedToPhysConversionType").Value == ECodedToPhysConversionType.ONE_TO_ONE)
                    {
                        // Collects the V values from the numerators of every COMPU-SCALE child
                        // together, not just from the first scale.
                        XmlNodeList XmlCompuNumerators = CompuScales.SelectNodes("./ho:COMPU-SCALE/ho:COMPU-RATIONAL-COEFFS/ho:COMPU-NUMERATOR/ho:V", m_XmlNamespaceManager);
                        // Exactly two numerator values are required. One value, three values, or
                        // values spread over two scales all fail here: an INFO message is sent and
                        // the coding is marked by setting InvalidValueCorrectness to false.
                        if (XmlCompuNumerators.Count != 2)
                        {
                            this.m_SendMessage(MessageIDList.IE_CODING_COMPUSCALE, MessagePriority.INFO, this, coding.Id.ToString());
                            coding.GetParameter("InvalidValueCorrectness").Value = false;
                            return;
                        }
                        // Values stay as trimmed strings; for example <V>0</V><V>1</V> gives N0 =
                        // "0" and N1 = "1".
                        coding.GetParameter("N0").Value = XmlCompuNumerators[0].InnerText.Trim();
                        coding.GetParameter("N1").Value = XmlCompuNumerators[1].InnerText.Trim();
                    }
                }

    /// <summary>
    /// Walks the children of one COMPU-METHOD in document order and dispatches on local name; other
    /// child names are ignored.
    /// </summary>
    private void ExploreCompuMethod(System.Xml.XmlNode XmlCompuMethod, IElementSuperUser coding)
    {
                    foreach (XmlNode XmlCompu in XmlCompuMethod.ChildNodes)
                    {
                        switch (XmlCompu.LocalName)
                        {
                            // Storing the category first matters, because the constraint and scale
                            // branches below cast the stored CodedToPhysConversionType. If
                            // CATEGORY came after them in the XML, they would read whatever value
                            // the parameter held before.
                            case "CATEGORY":

                                coding.GetParameter("CodedToPhysConversionType").Value = ConvertCompuMethod(XmlCompu.InnerText.Trim());
                                break;
                            case "UNIT-REF":
                                XmlNode XmlUnit = null;
                                // A unit reference that is not in UnitDictionary is fatal: a
                                // CRITICAL message is sent without an element id, and
                                // InvalidDataException is thrown.
                                if (!UnitDictionary.TryGetValue(XmlCompu.Attributes["ID-REF"].Value.Trim(), out XmlUnit))
                                {
                                    m_SendMessage(MessageIDList.IE_CODING_UNIT, MessagePriority.CRITICAL, this, null);
                                    throw new InvalidDataException();
                                }
                                // Only the unit's DISPLAY-NAME text is kept, not the unit node.
                                coding.GetParameter("UnitDisplayName").Value = XmlUnit.SelectSingleNode("./ho:DISPLAY-NAME", m_XmlNamespaceManager).InnerText.Trim();
                                break;
                            // Physical and internal constraints are handled the same way, each
                            // passed to ExploreConstr together with the current conversion type.
                            case "PHYS-CONSTRS":
                                ExploreConstr(XmlCompu, coding, (ECodedToPhysConversionType)coding.GetParameter("CodedToPhysConversionType").Value);
                                break;
                            case "INTERNAL-CONSTRS":
                                ExploreConstr(XmlCompu, coding, (ECodedToPhysConversionType)coding.GetParameter("CodedToPhysConversionType").Value);
                                break;
                            case "COMPU-INTERNAL-TO-PHYS":
                                ExploreCompuScales(XmlCompu.FirstChild, coding, (ECodedToPhysConversionType)coding.GetParameter("CodedToPhysConversionType").Value);
                                break;
                        }
                    }
                }

    /// <summary>
    /// Fills a coding element from a CODING node, whose first child is taken as its short name.
    /// Child order only matters for COMPU-METHODS handling; a missing CODED-TYPE is checked after
    /// the loop.
    /// </summary>
    private void ExploreCoding(System.Xml.XmlNode XmlCoding, IElementSuperUser coding)
    {
                    bool codedTypeNodeFound = false;
                    Boolean compMethodNodeFound = false;

                    coding.GetParameter("ShortName").Value = XmlCoding.FirstChild.InnerText.Trim();
                    // Starts the flag at false; ExploreCompuScales can also write false into it.
                    coding.GetParameter("InvalidValueCorrectness").Value = false;                                                                   



                    foreach (XmlNode node in XmlCoding.ChildNodes)
                    {
                        switch (node.LocalName)
                        {
                            case "CODED-TYPE":

                                codedTypeNodeFound = true;
                                if (node.Attributes.GetNamedItem("BASE-DATA-TYPE", "http://www.asam.net/xml") == null)
                                {
                                    this.m_SendMessage(MessageIDList.IE_CODING_DATATYPE, MessagePriority.CRITICAL, this, coding.Id.ToString());
                                    throw new InvalidDataException();
                                }
                                coding.GetParameter("CodedDataType").Value = ConvertASAMtodSPACEDataType(node.Attributes.GetNamedItem("BASE-DATA-TYPE", "http://www.asam.net/xml").Value);
                                // BIT-LENGTH must be the first child of CODED-TYPE; the same
                                // length anywhere else is rejected as fatal.
                                if(node.FirstChild.LocalName != "BIT-LENGTH")
                                {
                                    this.m_SendMessage(MessageIDList.IE_CODING_BIT_LENGTH, MessagePriority.CRITICAL, this, coding.Id.ToString());
                                    throw new InvalidDataException();
                                }

                                // Convert.ToInt32 throws FormatException for non-numeric text and
                                // OverflowException for values outside Int32.
                                coding.GetParameter("CodedBitLength").Value = Convert.ToInt32(node.FirstChild.InnerText.Trim(), formatProvider);

                                // Lengths over 64 bits cannot be held by a single scalar type, so
                                // they become MULTI; for example BIT-LENGTH 72 stores 72 and
                                // MULTI.
                                if (Convert.ToInt32(node.FirstChild.InnerText.Trim(), formatProvider) > 64)
                                {
                                    coding.GetParameter("CodedDataType").Value = EDataTypes.MULTI;
                                }

                                // For other scalar types, a null result from CheckValueCorrectness
                                // for the value "0" at this type and bit length also makes the
                                // type MULTI. Convert.ToUInt32 throws OverflowException for a
                                // negative stored length.
                                if ((EDataTypes)coding.GetParameter("CodedDataType").Value != EDataTypes.ENUM &&
                                    (EDataTypes)coding.GetParameter("CodedDataType").Value != EDataTypes.BOOLEAN &&
                                    (EDataTypes)coding.GetParameter("CodedDataType").Value != EDataTypes.MULTI &&
                                    CheckValueCorrectness("0", (EDataTypes)coding.GetParameter("CodedDataType").Value, Convert.ToUInt32(coding.GetParameter("CodedBitLength").Value, formatProvider)) == null)
                                {
                                    coding.GetParameter("CodedDataType").Value = EDataTypes.MULTI;
                                }
                                break;

                            case "PHYSICAL-TYPE":
                                if (node.Attributes.GetNamedItem("BASE-DATA-TYPE", "http://www.asam.net/xml") != null)
                                {
                                    coding.GetParameter("PhysicalDataType").Value = ConvertASAMtodSPACEDataType(node.Attributes.GetNamedItem("BASE-DATA-TYPE", "http://www.asam.net/xml").Value);
                                }
                                break;

                            // With several compu methods, the first whose CATEGORY converts to
                            // ONE_TO_ONE or NO_CONVERSION is used and the rest are skipped. A lone
                            // compu method is used whatever its category.
                            case "COMPU-METHODS":
                                //extract ONE-TO ONE coding first
                                if (node.ChildNodes.Count > 1)
                                {
                                    foreach (XmlNode XmlCompuMethod in node.ChildNodes)
                                    {
                                        XmlNode XmlCompuCategory = XmlCompuMethod.SelectSingleNode("./ho:CATEGORY", m_XmlNamespaceManager);
                                        // ConvertCompuMethod maps the CATEGORY text to the
                                        // conversion type; a matching method is explored and the
                                        // loop stops.
                                        if (ConvertCompuMethod(XmlCompuCategory.InnerText.Trim()) == ECodedToPhysConversionType.ONE_TO_ONE)
                                        {
                                            ExploreCompuMethod(XmlCompuMethod, coding);
                                            compMethodNodeFound = true;
                                            break;
                                        }
                                        else if (ConvertCompuMethod(XmlCompuCategory.InnerText.Trim()) == ECodedToPhysConversionType.NO_CONVERSION)
                                        {
                                            ExploreCompuMethod(XmlCompuMethod, coding);
                                            compMethodNodeFound = true;
                                            break;
                                        }
                                    }
                                    // This WARNING is sent whenever more than one compu method
                                    // exists, whether or not one matched.
                                    this.m_SendMessage(MessageIDList.IE_CODING_CONVERSION, MessagePriority.WARNING, this, coding.Id.ToString());
                                }
                                else
                                {
                                    // The single child is passed to ExploreCompuMethod as is,
                                    // without checking its category.
                                    ExploreCompuMethod(node.FirstChild, coding);
                                    compMethodNodeFound = true;
                                }
                                           
                                break;

                            default:
                                break;
                        }
                    }

                    // Runs after all children are scanned, so CODED-TYPE may appear at any
                    // position.
                    if (!codedTypeNodeFound)
                    {
                        this.m_SendMessage(MessageIDList.IE_CODING_CODED_TYPE, MessagePriority.CRITICAL, this, coding.Id.ToString());
                        throw new InvalidDataException();
                    }
                }

    /// <summary>
    /// Expects the SHORT-NAME node. It then reads the following LONG-NAME and DESC siblings in
    /// order and stops at the first sibling with any other name, or at the end.
    /// </summary>
    private void ExploreXmlCommonElementDetails(System.Xml.XmlNode XmlNodeToExplore, IElementSuperUser element)
    {
                    element.GetParameter("ShortName").Value = XmlNodeToExplore.InnerText.Trim();
                    XmlNodeToExplore = XmlNodeToExplore.NextSibling;

                    if (XmlNodeToExplore != null)
                    {
                        // Only a contiguous run of LONG-NAME and DESC siblings is read; a
                        // LONG-NAME after any other element is not seen.
                        while (XmlNodeToExplore.LocalName == "LONG-NAME" || XmlNodeToExplore.LocalName == "DESC")
                        {
                            switch (XmlNodeToExplore.LocalName)
                            {
                                case "LONG-NAME":
                                    if (XmlNodeToExplore.Attributes.GetNamedItem("lang", "http://www.w3.org/XML/1998/namespace") != null)
                                    {
                                        // xml:lang is trimmed and upper-cased with a fixed
                                        // culture. "de" and " DE " match, but "de-DE" does not
                                        // match either language, so that text is dropped.
                                        if (XmlNodeToExplore.Attributes.GetNamedItem("lang", "http://www.w3.org/XML/1998/namespace").Value.Trim().ToUpper(CultureInfo.GetCultureInfo("en-US")).Equals("DE"))
                                        {
                                            element.GetParameter("LongNameDe").Value = XmlNodeToExplore.InnerText.Trim();
                                        }
                                        if (XmlNodeToExplore.Attributes.GetNamedItem("lang", "http://www.w3.org/XML/1998/namespace").Value.Trim().ToUpper(CultureInfo.GetCultureInfo("en-US")).Equals("EN"))
                                        {
                                            element.GetParameter("LongNameEn").Value = XmlNodeToExplore.InnerText.Trim();
                                        }
                                    }
                                    else
                                    {
                                        // Text without xml:lang is treated as English. A later
                                        // entry for the same language overwrites an earlier one.
                                        element.GetParameter("LongNameEn").Value = XmlNodeToExplore.InnerText.Trim();
                                    }
                                    break;
                                case "DESC":
                                    if (XmlNodeToExplore.Attributes.GetNamedItem("lang", "http://www.w3.org/XML/1998/namespace") != null)
                                    {
                                        if (XmlNodeToExplore.Attributes.GetNamedItem("lang", "http://www.w3.org/XML/1998/namespace").Value.Trim().ToUpper(CultureInfo.GetCultureInfo("en-US")).Equals("DE"))
                                        {
                                            element.GetParameter("DescriptionDe").Value = XmlNodeToExplore.InnerText.Trim();
                                        }
                                        if (XmlNodeToExplore.Attributes.GetNamedItem("lang", "http://www.w3.org/XML/1998/namespace").Value.Trim().ToUpper(CultureInfo.GetCultureInfo("en-US")).Equals("EN"))
                                        {
                                            element.GetParameter("DescriptionEn").Value = XmlNodeToExplore.InnerText.Trim();
                                        }
                                    }
                                    else
                                    {
                                        element.GetParameter("DescriptionEn").Value = XmlNodeToExplore.InnerText.Trim();
                                    }
                                    break;

                                default:
                                    break;
                            }
                            // The null check after advancing ends the loop at the last sibling,
                            // because the while condition would otherwise read LocalName from
                            // null.
                            XmlNodeToExplore = XmlNodeToExplore.NextSibling;
                            if (XmlNodeToExplore == null)
                            {
                                break;
                            }
                        }
                    }
                }

    /// <summary>
    /// Takes the BIT-LENGTH node and reads its two preceding siblings by position. The byte-order
    /// flag must be directly before it, and the node before that is read as the bit position
    /// without checking its name.
    /// </summary>
    private void ExploreLayoutDetails(System.Xml.XmlNode bitLength, IElementSuperUser frameElement)
    {
                    if (bitLength.PreviousSibling.LocalName == "IS-HIGH-LOW-BYTE-ORDER")
                    {
                        UInt32 length = Convert.ToUInt32(bitLength.InnerText.Trim(), formatProvider);
                        // Convert.ToUInt32 throws for negative or non-numeric text in either the
                        // length or the position.
                        UInt32 bitPosition = Convert.ToUInt32(bitLength.PreviousSibling.PreviousSibling.InnerText.Trim(), formatProvider);
                        EEndianessType endianess;

                        // Only the exact text "true" or "1" selects MOTOROLA; "false", "0" and any
                        // other text, including "TRUE", give INTEL.
                        if (bitLength.PreviousSibling.InnerText.Trim() == "true" || bitLength.PreviousSibling.InnerText.Trim() == "1")
                        {
                            endianess = EEndianessType.MOTOROLA;
                        }
                        else
                        {
                            endianess = EEndianessType.INTEL;
                        }

                        frameElement.GetParameter("Endianess").Value = endianess;
                        frameElement.GetParameter("Length").Value = length;
                        frameElement.GetParameter("BitPosition").Value = bitPosition;
                    }
                    else
                    {
                // If the byte-order flag is not directly before BIT-LENGTH, a CRITICAL message
                // naming the element's FibexId is sent and import stops with InvalidDataException.
                this.m_SendMessage(MessageIDList.IE_GEN_XML_STRUCTURE_LAYOUT, MessagePriority.CRITICAL, this, frameElement.GetParameter("FibexId").Value.ToString()); 
                        throw new InvalidDataException();
                    }
                }
  }
}
