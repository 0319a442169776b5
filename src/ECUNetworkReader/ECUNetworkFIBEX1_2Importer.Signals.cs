using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.DataManager.Interfaces;
using System.Globalization;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
    #region C L A S S   E C U N e t w o r k F I B E X 1 _ 2 I m p o r t e r

    /// <summary>
    /// Specializes ECUNetworkFileReaderWorker in importing FIBEX 1.2_3.0 files
    /// </summary>
    /// <seealso cref = "IECUNetworkFileReaderWorker" />
    internal partial class ECUNetworkFIBEX1_2Importer : ECUNetworkFileReaderWorker
    {

        #region P R I V A T E   M E M B E R   F U N C T I O N S

        /// <summary>
        /// in each CompuMethod there was either one polynomial function described, or
        /// tables or similar, the only compumethod which is supported by torneTec is "identical"
        /// </summary>
        /// <param name="CompuScales"> the node that defines the compuScale</param>
        /// <param name="coding">the coding element</param>
        /// <param name="codedToPhysConversionType"> the cuurent CodedToPhys conversion Type</param>
        private void ExploreCompuScales(XmlNode CompuScales, IElementSuperUser coding, ECodedToPhysConversionType codedToPhysConversionType)
        {
            // node that contains the list of scales
            if ((ECodedToPhysConversionType)coding.GetParameter("CodedToPhysConversionType").Value == ECodedToPhysConversionType.Linear)
            {
                XmlNodeList NumeratorList = CompuScales.SelectNodes("./ho:COMPU-SCALE/ho:COMPU-RATIONAL-COEFFS/ho:COMPU-NUMERATOR/ho:V", m_XmlNamespaceManager);
                // Exactly two numerator values are required, read in order as N0 and N1. Otherwise
                // N0 and N1 stay unset and the coding is marked as not value-correct.
                if (NumeratorList.Count != 2)
                {
                    m_SendMessage((MessageIDList)Message.InvalidDataWarning5, MessagePriority.Debug, this, new object[] { coding.Id.ToString() });
                    coding.GetParameter("InvalidValueCorrectness").Value = false;
                    return;
                }
                // The coefficients are stored as trimmed text, not parsed into numbers.
                coding.GetParameter("N0").Value = NumeratorList[0].InnerText.Trim();
                coding.GetParameter("N1").Value = NumeratorList[1].InnerText.Trim();
            }
        }

        /// <summary>
        /// part of explorecoding
        /// </summary>
        /// <param name="XmlCompuMethod">COMPU-METHOD node</param>
        /// <param name="coding"> coding element</param>
        private void ExploreCompuMethod(XmlNode XmlCompuMethod, IElementSuperUser coding)
        {
            XmlNode tempNode;
            // explore the characteristics of this compu Method
            foreach (XmlNode Childs in XmlCompuMethod.ChildNodes)
            {
                // Children are handled in document order, and the constraint and scale cases read
                // CodedToPhysConversionType back from the coding, so CATEGORY has to come before
                // them or they see whatever type the coding held earlier.
                switch (Childs.LocalName)
                {
                    // if category is "identical" we are interested in it, else not
                    case "CATEGORY":
                        coding.GetParameter("CodedToPhysConversionType").Value = ConvertCompuMethod(Childs.InnerText.Trim());
                        break;
                    // this is the reference of a Unit, so get physical values unit
                    case "UNIT-REF":
                        tempNode = null;
                        // A missing ID-REF attribute throws NullReferenceException rather than
                        // reporting InvalidRefZero.
                        if (!this.UnitDictionary.TryGetValue(Childs.Attributes["ID-REF"].Value.Trim(), out tempNode))
                        {
                            m_SendMessage((MessageIDList)Message.InvalidRefZero, MessagePriority.Always, this, null);
                            throw new InvalidDataException();
                        }
                        // The referenced unit must have a DISPLAY-NAME child, otherwise
                        // SelectSingleNode returns null and this line throws.
                        coding.GetParameter("UnitDisplayName").Value = tempNode.SelectSingleNode("./ho:DISPLAY-NAME", m_XmlNamespaceManager).InnerText.Trim();
                        break;
                    /// there exist PHYS-CONSTRS and INTERNAL-CONSTRS
                    case "PHYS-CONSTRS":
                        ExploreConstr(Childs, coding, (ECodedToPhysConversionType)coding.GetParameter("CodedToPhysConversionType").Value);
                        break;
                    case "INTERNAL-CONSTRS":
                        ExploreConstr(Childs, coding, (ECodedToPhysConversionType)coding.GetParameter("CodedToPhysConversionType").Value);
                        break;
                    /// find the scale list node in here
                    case "COMPU-INTERNAL-TO-PHYS":
                        // The first child of COMPU-INTERNAL-TO-PHYS is taken as the scale list.
                        ExploreCompuScales(Childs.FirstChild, coding, (ECodedToPhysConversionType)coding.GetParameter("CodedToPhysConversionType").Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Explores a compu method of a signal
        /// </summary>
        /// <param name="XmlCoding">The  xml node representing the Compu Method</param>
        /// <param name="coding">The Coding</param>
        private void ExploreCoding(XmlNode XmlCoding, IElementSuperUser coding)
        {
            // if this is true, we accept the signal, else it is a constant
            bool UsefulSignal = false;
            bool CompuMethodExists = false;
            // first child is shortname
            coding.GetParameter("ShortName").Value = XmlCoding.FirstChild.InnerText.Trim();

            #region Datatypes
            // explore all childs
            coding.GetParameter("InvalidValueCorrectness").Value = false;
            // InvalidValueCorrectness starts as false for every coding; ExploreCompuScales sets it
            // to false as well when coefficients are missing.
            foreach (XmlNode Child in XmlCoding.ChildNodes)
            {
                // look at what kind of information is stored herein
                switch (Child.LocalName)
                {
                    /// here the datatype of the coded value is written
                    case "CODED-TYPE":
                        UsefulSignal = true;
                        #region Datatypes1
                        // Only the BASE-DATA-TYPE attribute in the ASAM namespace counts; an
                        // unqualified attribute of that name is treated as missing.
                        if (Child.Attributes.GetNamedItem("BASE-DATA-TYPE", "http://www.asam.net/xml") == null)
                        {
                            m_SendMessage((MessageIDList)Message.AttributeWithDefaultValue, MessagePriority.Always, this, new object[] { coding.Id.ToString() });
                            throw new InvalidDataException();
                        }
                        coding.GetParameter("CodedDataType").Value = ConvertASAMtodSPACEDataType(Child.Attributes.GetNamedItem("BASE-DATA-TYPE", "http://www.asam.net/xml").Value);
                        // take the int value of first child, this is bit-length
                        if (Child.FirstChild.LocalName != "BIT-LENGTH")
                        {
                            m_SendMessage((MessageIDList)Message.BitLengthMissing, MessagePriority.Always, this, new object[] { coding.Id.ToString() });
                            throw new InvalidDataException();
                        }
                        // BIT-LENGTH must be the first child of CODED-TYPE. Its text must parse as
                        // Int32, otherwise Convert throws.
                        coding.GetParameter("CodedBitLength").Value = Convert.ToInt32(Child.FirstChild.InnerText.Trim(), formatProvider);
                        // if the datatype is not one of the binary ones, and the bitlength is higher than 64, count as binary
                        if (Convert.ToInt32(Child.FirstChild.InnerText.Trim(), formatProvider) > 64)
                        {
                            coding.GetParameter("CodedDataType").Value = EDataTypes.ByteField;
                        }
                        // The Planner needs to know, whether the value of a constant signal is signed or unsigned.
                        // This is not available from the data file in any case and therefore is identified here based on the value of the constant.
                        // A (negative) constant value can never be unsigned or binary.
                        // Therefore value is consigned as signed and cannot be a bit value at the same time.
                        // see if the datatype is not one of the binary datatypes
                        if ((EDataTypes)coding.GetParameter("CodedDataType").Value != EDataTypes.SInt32
                            && (EDataTypes)coding.GetParameter("CodedDataType").Value != EDataTypes.SInt16
                            && (EDataTypes)coding.GetParameter("CodedDataType").Value != EDataTypes.ByteField
                            // and see whether the datatype is even the correct one
                            && CheckValueCorrectness("0", (EDataTypes)coding.GetParameter("CodedDataType").Value, Convert.ToUInt32(coding.GetParameter("CodedBitLength").Value, formatProvider)) == null)
                        {
                            // choose binary as datatype
                            coding.GetParameter("CodedDataType").Value = EDataTypes.ByteField;
                        }
                        break;
                    #endregion

                    #region COMPU-METHOD
                    /// defines the physical representation of the signal
                    case "COMPU-METHOD":
                        CompuMethodExists = true;
                        ExploreCompuMethod(Child, coding);
                        #endregion
                        break;
                    /// here the datatype of the physical value is written
                    case "PHYSICAL-TYPE":
                        if (Child.Attributes.GetNamedItem("BASE-DATA-TYPE", "http://www.asam.net/xml") == null)
                        {
                            // This moves on to the next child, so a PHYSICAL-TYPE without a
                            // qualified base type leaves PhysicalDataType unchanged.
                            continue;
                        }
                        // get the datatypes
                        coding.GetParameter("PhysicalDataType").Value = ConvertASAMtodSPACEDataType(Child.Attributes.GetNamedItem("BASE-DATA-TYPE", "http://www.asam.net/xml").Value);
                        break;
                }
            }
            // Codings without any CODED-TYPE child are rejected. Parameters already written above
            // stay on the coding element, which exists in the network data by now.
            if (!UsefulSignal)
            {
                m_SendMessage((MessageIDList)Message.CompuMethodMissing, MessagePriority.Always, this, new object[] { coding.Id.ToString() });
                throw new InvalidDataException();
            }
            #endregion
        }

        /// <summary>
        /// explores the xml node representation, that's every xml child called shortname, desc
        /// or longname there won't be any child nodes
        /// </summary>
        /// <param name="XmlNodeToExplore"> the node to be explored</param>
        /// <param name="element">element where written into</param>
        private void ExploreXmlCommonElementDetails(XmlNode XmlNodeToExplore, IElementSuperUser element)
        {
            // there is no whitespace in id's, use innertext anyway
            element.GetParameter("ShortName").Value = XmlNodeToExplore.InnerText.Trim();
            //while loop does not need the first value
            XmlNodeToExplore = XmlNodeToExplore.NextSibling;
            // This check guards against a short name that is the last child; without it, the loop
            // condition would dereference null.
            if (XmlNodeToExplore == null)
                return;
            // now explore all other values, until they are all written, could be same number of same elements
            while (XmlNodeToExplore.LocalName == "LONG-NAME" || XmlNodeToExplore.LocalName == "DESC")
            {
                // look if the name exists and then check for attribute "xml:lang" to determine the language.
                // internal structure supports only German and English. If we find something else, it is simply ignored
                switch (XmlNodeToExplore.LocalName)
                {
                    case "LONG-NAME":
                        // Later entries overwrite earlier ones. For example, two English long
                        // names leave the last one, and an untagged long name shares the English
                        // slot. Only exact "de"/"en" values match, so "de-DE" is ignored.
                        if (XmlNodeToExplore.Attributes.GetNamedItem("lang", "http://www.w3.org/XML/1998/namespace") != null)
                        {
                            // german text
                            if (XmlNodeToExplore.Attributes.GetNamedItem("lang", "http://www.w3.org/XML/1998/namespace").Value.Trim().ToUpper(CultureInfo.GetCultureInfo("en-US")).Equals("DE"))
                            {
                                element.GetParameter("LongNameDe").Value = XmlNodeToExplore.InnerText.Trim();
                            }
                            // english text
                            if (XmlNodeToExplore.Attributes.GetNamedItem("lang", "http://www.w3.org/XML/1998/namespace").Value.Trim().ToUpper(CultureInfo.GetCultureInfo("en-US")).Equals("EN"))
                            {
                                element.GetParameter("LongNameEn").Value = XmlNodeToExplore.InnerText.Trim();
                            }
                        }
                        else
                        {
                            // there are files, which have no langauge attribute, if only one child exists, take it to be load name english
                            element.GetParameter("LongNameEn").Value = XmlNodeToExplore.InnerText.Trim();
                        }
                        break;
                    case "DESC":
                        if (XmlNodeToExplore.Attributes.GetNamedItem("lang", "http://www.w3.org/XML/1998/namespace") != null)
                        {
                            // german text
                            if (XmlNodeToExplore.Attributes.GetNamedItem("lang", "http://www.w3.org/XML/1998/namespace").Value.Trim().ToUpper(CultureInfo.GetCultureInfo("en-US")).Equals("DE"))
                            {
                                element.GetParameter("DescriptionDe").Value = XmlNodeToExplore.InnerText.Trim();
                            }
                            // english text
                            if (XmlNodeToExplore.Attributes.GetNamedItem("lang", "http://www.w3.org/XML/1998/namespace").Value.Trim().ToUpper(CultureInfo.GetCultureInfo("en-US")).Equals("EN"))
                            {
                                element.GetParameter("DescriptionEn").Value = XmlNodeToExplore.InnerText.Trim();
                            }
                        }
                        else
                        {
                            // there are files, which have no Language Attribute, then take the description english
                            element.GetParameter("DescriptionEn").Value = XmlNodeToExplore.InnerText.Trim();
                        }
                        break;
                }
                //take next XmlNode
                XmlNodeToExplore = XmlNodeToExplore.NextSibling;
                if (XmlNodeToExplore == null)
                    return;
            }
        }

        /// <summary>
        /// Explores the layout details of the frame
        /// </summary>
        /// <param name="bitLength">xml Node containing bitLength</param>
        /// <param name="frame">frame element</param>
        private void ExploreLayoutDetails(XmlNode bitLength, IElementSuperUser frame)
        {
            frame.GetParameter("Length").Value = Convert.ToInt32(bitLength.InnerText.Trim(), formatProvider);
            // the to children before are required CODED-TYPE, BASE-DATATYPE
            if (bitLength.PreviousSibling.LocalName == "IS-HIGH-LOW-BYTE-ORDER")
            {
                // The layout depends on sibling order: bit position, then IS-HIGH-LOW-BYTE-ORDER,
                // then BIT-LENGTH. Length is already written before this check, so a rejected
                // layout still leaves it set.
                frame.GetParameter("BitPosition").Value = Convert.ToUInt32(bitLength.PreviousSibling.PreviousSibling.InnerText.Trim(), formatProvider);
                // The comparison is case sensitive. Only "true" or "1" gives Big, and any other
                // text, including "TRUE", gives Little.
                if (bitLength.PreviousSibling.InnerText.Trim() == "true" || bitLength.PreviousSibling.InnerText.Trim() == "1")
                {
                    frame.GetParameter("Endianess").Value = EEndianessType.Big;
                }
                else
                {
                    frame.GetParameter("Endianess").Value = EEndianessType.Little;
                }
            }
            else
            {
                m_SendMessage((MessageIDList)Message.LayoutDetailsMissing, MessagePriority.Always, this, new object[] { frame.Id.ToString() });
                throw new InvalidDataException();
            }
        }

        /// <summary>
        /// Explores all signals inside this frame
        /// </summary>
        /// <param name="XmlFrame">outer xml node</param>
        /// <param name="frame">frame which is to be filled</param>
        private void ExploreSignalInstances(XmlNode XmlFrame, IElementSuperUser frame)
        {
            // we need a name for subframe
            int countSubFrames = 0;
            #region SignalInstances
            // Explore SignalInstances
            XmlNodeList signalInstances = XmlFrame.SelectNodes("./fx:SIGNAL-INSTANCES/fx:SIGNAL-INSTANCE", m_XmlNamespaceManager);
            // A composite frame is expected to carry exactly three signal instances. Any other
            // count only produces a debug message, and processing goes on.
            if ((EFrameContentType)frame.GetParameter("FrameContentType").Value == EFrameContentType.Composite && signalInstances.Count != 3)
            {
                m_SendMessage((MessageIDList)Message.ContainerIPDUStructureInvalid, MessagePriority.Debug, this, new object[] { frame.Id.ToString() });
            }
            foreach (XmlNode signalInstance in signalInstances)
            {
                string signalId = signalInstance.Attributes["ID"].InnerText.Trim();
                IElementSuperUser signalInstanceElement = m_ECUNetworkData.CreateElement(signalId, EElementType.ECUSignalInstance);
                m_ECUNetworkData.ConnectElements(frame.Id, signalId);
                signalInstanceElement.GetParameter("ShortName").Value = "";
                // explore signal instance details
                signalInstanceElement.GetParameter("BitPosition").Value = Convert.ToUInt32(signalInstance.FirstChild.InnerText.Trim(), formatProvider);
                if (signalInstance.FirstChild.NextSibling.InnerText.Trim() == "true" || signalInstance.FirstChild.NextSibling.InnerText.Trim() == "1")
                {
                    signalInstanceElement.GetParameter("Endianess").Value = EEndianessType.Big;
                }
                else
                {
                    signalInstanceElement.GetParameter("Endianess").Value = EEndianessType.Little;
                }
                // A leading SEQUENCE-NUMBER shifts the positional layout read above, so the
                // instance is rejected here; the element created and connected above, and its
                // BitPosition and Endianess, remain in the network data.
                if (signalInstance.FirstChild.LocalName == "SEQUENCE-NUMBER")
                {
                    m_SendMessage((MessageIDList)Message.LayoutDetailsMissing, MessagePriority.Always, this, new object[] { frame.Id.ToString() });
                    throw new InvalidDataException();
                }
                XmlNode temp = signalInstance.FirstChild.NextSibling.NextSibling;
                // get signal
                string realSignalId = temp.Attributes["ID-REF"].InnerText.Trim();
                IElementSuperUser realSignalInstanceElement = null;
                // A signal and its coding are created and explored only on first reference; later
                // instances of the same signal only connect to it.
                if (!m_ECUNetworkData.ContainsElement(realSignalId))
                {
                    // create element
                    realSignalInstanceElement = m_ECUNetworkData.CreateElement(realSignalId, EElementType.ECUSignal);
                    XmlNode tempNode;
                    if (!SignalDictionary.TryGetValue(realSignalId, out tempNode))
                    {
                        m_SendMessage((MessageIDList)Message.InvalidRefZero, MessagePriority.Always, this, null);
                        throw new InvalidDataException();
                    }
                    // must be in dictionary already
                    ExploreXmlCommonElementDetails(tempNode.FirstChild, realSignalInstanceElement);

                    // now we need the coding reference of this signal
                    string id = tempNode.SelectSingleNode("./fx:CODING-REF/@ID-REF", m_XmlNamespaceManager).InnerText.Trim();

                    if (!this.CodingDictionary.TryGetValue(id, out tempNode))
                    {
                        m_SendMessage((MessageIDList)Message.InvalidRefZero, MessagePriority.Always, this, null);
                        throw new InvalidDataException();
                    }
                    IElementSuperUser coding;
                    // create coding if it does not exist
                    if (!m_ECUNetworkData.ContainsElement(id))
                    {
                        coding = m_ECUNetworkData.CreateElement(id, EElementType.ECUCoding);
                        ExploreCoding(tempNode, coding);
                    }
                    m_ECUNetworkData.ConnectElements(realSignalId, id);
                }
                else
                {
                    // get signal, the other coding is connected already too
                    XmlNode tempNode;
                    // Even for an existing signal, the reference must still resolve in
                    // SignalDictionary, otherwise the import stops.
                    if (!this.SignalDictionary.TryGetValue(realSignalId, out tempNode))
                    {
                        m_SendMessage((MessageIDList)Message.InvalidRefZero, MessagePriority.Always, this, null);
                        throw new InvalidDataException();
                    }
                }
                m_ECUNetworkData.ConnectElements(realSignalId, signalId);
                // now we look at subframes
                #region SubFrames

                XmlNode subframeTriggering = temp.NextSibling;
                // if no subframetriggering exists, exit
                // else look what you found
                if (subframeTriggering != null)
                {
                    // currently only static subframetriggering is supported
                    if ((EFrameTriggeringType)frame.GetParameter("FrameTriggeringType").Value != EFrameTriggeringType.Static)
                    {
                        m_SendMessage((MessageIDList)Message.UnexpectedValueIgnored, MessagePriority.Always, this, new object[] { frame.Id.ToString() });
                        throw new InvalidDataException();
                    }
                    // get reference to subframe data
                    string subFrameId = subframeTriggering.Attributes["ID-REF"].Value.Trim();
                    // if the subframe does not already exist, fill all info into it
                    IElementSuperUser subFrame;
                    if (!m_ECUNetworkData.ContainsElement(subFrameId))
                    {
                        subFrame = m_ECUNetworkData.CreateElement(subFrameId, EElementType.ECUSubFrame);
                        XmlNode relevantSubFrameNode;
                        if (!SubFramesDictionary.TryGetValue(subFrameId, out relevantSubFrameNode))
                        {
                            m_SendMessage((MessageIDList)Message.InvalidRefZero, MessagePriority.Always, this, null);
                            throw new InvalidDataException();
                        }
                        // The signal-instance Id is used as the subframe key; three levels up is
                        // the node holding the subframe layout.
                        XmlNode subFrameNode = relevantSubFrameNode.ParentNode.ParentNode.ParentNode;
                        //check if there is more than one bit, the isHighLow Element still exists
                        if (subFrameNode.ParentNode.ChildNodes.Count > 1)
                        {
                            m_SendMessage((MessageIDList)Message.MoreThanOneSubframeBitLengthFound, MessagePriority.Always, this, new object[] { frame.Id.ToString() });
                            throw new InvalidDataException();
                        }
                        // create id's for dummy elements, which are different for every dummy
                        StringBld.Length = 0;
                        StringBld.Append(frame.Id);
                        StringBld.Append(countSubFrames + 1);
                        string bitLengthId = StringBld.ToString();
                        IElementSuperUser dummyFrame;
                        if (!m_ECUNetworkData.ContainsElement(bitLengthId))
                        {
                            // create layout for subframes, which don't have own tag for bitlength through more than one level
                            // bitlength element end bitPos are interesting
                            dummyFrame = m_ECUNetworkData.CreateElement(bitLengthId, EElementType.ECUFrameMultiplexer);
                            m_ECUNetworkData.ConnectElements(frame.Id, bitLengthId);
                            // this is the id of the node needed
                            dummyFrame.GetParameter("ShortName").Value = subFrameNode.FirstChild.FirstChild.InnerText.Trim();
                            // this loop explores to parents, then takes the bitLegth (presence was checked above) 
                            subFrameNode = subFrameNode.FirstChild.SelectSingleNode("./ho:BIT-LENGTH", m_XmlNamespaceManager);
                            ExploreLayoutDetails(subFrameNode, dummyFrame);
                        }
                        else
                        {
                            dummyFrame = m_ECUNetworkData.GetElement(bitLengthId);
                        }
                        m_ECUNetworkData.ConnectElements(bitLengthId, subFrameId);
                        // get descriptions
                        ExploreXmlCommonElementDetails(relevantSubFrameNode.FirstChild, subFrame);
                        // get switch element
                        XmlNode switchNode = relevantSubFrameNode.SelectSingleNode("./fx:SWITCH-CODE", m_XmlNamespaceManager);
                        subFrame.GetParameter("SwitchCode").Value = Convert.ToInt32(switchNode.InnerText.Trim(), formatProvider);
                        //  get layout details
                        // switch element's great grandparent is bit-position element 
                        relevantSubFrameNode = switchNode.ParentNode.ParentNode.PreviousSibling;
                        ExploreLayoutDetails(relevantSubFrameNode, subFrame);
                    }
                    else
                    {
                        XmlNode tempNode;
                        // An existing subframe must still be present in SubFramesDictionary,
                        // otherwise the import stops.
                        if (!SubFramesDictionary.TryGetValue(subFrameId, out tempNode))
                        {
                            m_SendMessage((MessageIDList)Message.InvalidRefZero, MessagePriority.Always, this, null);
                            throw new InvalidDataException();
                        }
                        subFrame = m_ECUNetworkData.GetElement(subFrameId);
                        //good, it is already there
                    }
                    m_ECUNetworkData.ConnectElements(subFrameId, signalId);
                }
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// parses a duration of the form PT...S into its number of seconds
        /// </summary>
        /// <param name="duration">The duration text to be parsed</param>
        /// <returns>the number of seconds</returns>
        private double ParseDuration(string duration)
        {
            // An empty string throws IndexOutOfRangeException here. The trailing 'S' is accepted
            // in either case.
            if (duration[duration.Length - 1] != 'S' && duration[duration.Length - 1] != 's')
            {
                this.m_SendMessage((MessageIDList)Message.InvalidDataWarning3, MessagePriority.Always, this, null);
                throw new InvalidDataException();
            }
            // "PT" is also checked case-insensitively. A one-character input such as "S" passes
            // the first check and then fails in Substring.
            if (duration.ToUpper(CultureInfo.GetCultureInfo("en-US")).Substring(0, 2) != "PT")
            {
                this.m_SendMessage((MessageIDList)Message.InvalidDataWarning3, MessagePriority.Always, this, null);
                throw new InvalidDataException();
            }
            duration = duration.Remove(0, 2);
            duration = duration.Remove(duration.Length - 1);
            return Convert.ToDouble(duration, formatProvider);
        }

        /// <summary>
        /// Explores either IntervalStart, or IInterval in a frame to read timing values and tolerances
        /// </summary>
        /// <param name="XmlTiming">node to be explored</param>
        /// <param name="frame">element where informmation is stored</param>
        /// <param name="timingType">IntervalStart of Timing</param>
        private void ExploreTimingValueAndTolerance(XmlNodeList XmlTiming, IElementSuperUser frame, string timingType)
        {
            // we have xmlTiming either IntervalStart or Interval
            // now find Value, absolutetolerance and relativetolerance
            // which might all be there
            StringBld.Length = 0;
            StringBld.Append(timingType);
            StringBld.Append("Tolerance");
            // The list must hold at least one node, and only the first one is read.
            foreach (XmlNode Childs in XmlTiming[0].ChildNodes)
            {
                switch (Childs.LocalName)
                {
                    case "VALUE":
                        // get value
                        frame.GetParameter(timingType).Value = ParseDuration(Childs.InnerText.Trim());
                        break;
                    case "TOLERANCE":
                        // Only the first child of TOLERANCE is examined. RELATIVE is parsed as an
                        // Int32, for example "IntervalToleranceRelative". Anything else is treated
                        // as an absolute duration, for example "IntervalToleranceAbsolute".
                        if (Childs.ChildNodes[0].LocalName == "RELATIVE")
                        {
                            StringBld.Length = 0;
                            StringBld.Append(timingType);
                            StringBld.Append("Tolerance");
                            StringBld.Append("Relative");
                            frame.GetParameter(StringBld.ToString()).Value = Convert.ToInt32(Childs.ChildNodes[0].InnerText.Trim(), formatProvider);
                            break;
                        }
                        StringBld.Length = 0;
                        StringBld.Append(timingType);
                        StringBld.Append("Tolerance");
                        StringBld.Append("Absolute");
                        frame.GetParameter(StringBld.ToString()).Value = ParseDuration(Childs.ChildNodes[0].InnerText.Trim());
                        break;
                }
            }
        }


        #endregion

    }
    #endregion
}
