/*
 * Loads a FIBEX XML file, fills the given element structure from it, and supplies helpers that
 * check and edit that structure. ReadECUNetwork checks the file, parses it into FibexDoc,
 * registers the XPath prefixes, strips XML comments and records file metadata on Root. It then
 * runs a fixed chain of steps: input check, node collection, project, bus and ECU exploration,
 * post checks, parameter calculation, AST optimization, LPDU creation, cycle count and LPDU
 * checks. The other methods do four jobs: test whether two bit ranges overlap, delete frames,
 * signal instances and signals, test whether a literal fits a coded data type and bit length, and
 * turn a physical invalid value into a coded one. They share the fields m_ECUNetworkData,
 * formatProvider and m_SendMessage.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.ProjectManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
    /// <summary>
    /// This class implements the Import of a File according to the FIBEX1.2 standard
    /// </summary>
    partial class ECUNetworkFIBEX1_2Importer : ECUNetworkFileReaderWorker
    {
        /// <summary>
        /// This function starts the parsing.
        /// </summary>
        /// <param name="inputFileName">Contains the name of the file.</param>
        /// <param name="ECUNetworkData">Contains the reference to the internal struture.</param>
        public override void ReadECUNetwork(string inputFileName, IDataStructureSuperUser ECUNetworkData)
        {
            // A missing file is reported through m_SendMessage as ID_Error_FIBEXFileInvalid with
            // high priority, and then InvalidDataException is thrown. Both happen before the
            // document or the target structure is touched.
            if (!File.Exists(inputFileName))
            {
                m_SendMessage(MessageIDList.ID_Error_FIBEXFileInvalid,MessagePriority.High, this, null);
                throw new InvalidDataException();
            }

            try
            {
                // Only XmlException is turned into the not-well-formed message and
                // InvalidDataException. Any other exception from Load, such as an I/O error,
                // reaches the caller unchanged.
                FibexDoc.Load(inputFileName);
            }
            catch (XmlException)
            {
                m_SendMessage(MessageIDList.ID_Error_FIBEXFileNotWellFormed, MessagePriority.High, this, null);
                throw new InvalidDataException();
            }

            
            
            // The manager is built on the document's own NameTable. It binds the prefixes fx,
            // flexray, ho and xsi, so it must exist before any XPath query that uses them.
            m_XmlNamespaceManager = new XmlNamespaceManager(FibexDoc.NameTable);
            m_XmlNamespaceManager.AddNamespace("fx",     "http://www.asam.net/xml/fbx");
            m_XmlNamespaceManager.AddNamespace("flexray","http://www.asam.net/xml/fbx/flexray");
            m_XmlNamespaceManager.AddNamespace("ho"     ,"http://www.asam.net/xml");
            m_XmlNamespaceManager.AddNamespace("xsi"    ,"http://www.w3.org/2001/XMLSchema-instance");

            // Every comment node in the document is detached from its parent. Later navigation
            // then meets only data nodes.
            XmlNodeList comments = FibexDoc.SelectNodes("//comment()", m_XmlNamespaceManager);
            foreach (XmlNode comment in comments)
            {
                comment.ParentNode.RemoveChild(comment);
            }

            // The root element is read after the comments are removed.
            m_XmlRoot = FibexDoc.DocumentElement;  
          
            // The target structure is stored in a field because every later step writes into it.
            m_ECUNetworkData = ECUNetworkData;
            Root = m_ECUNetworkData.GetRootElement();

            // File name, format, version and write time are stored as parameters of the
            // structure's root element.
            Root.GetParameter("ECUNetworkFileName").Value = inputFileName;
            Root.GetParameter("ECUNetworkFileFormat").Value = "FIBEX";
            // The version comes from the trimmed VERSION attribute of the document's last child.
            // If that node has no such attribute, the indexer yields null and reading Value
            // throws.
            Root.GetParameter("ECUNetworkFileVersion").Value = FibexDoc.LastChild.Attributes["VERSION"].Value.Trim();
            Root.GetParameter("ECUNetworkFileTime").Value = File.GetLastWriteTime(inputFileName);

            // The steps below run in this exact order. Each one works on the structure left by the
            // previous one.
            CheckInputFile(inputFileName);
           
            GetXmlNodes();
           
            ExploreProject();
            ExploreBus();
            ExploreECUs();

            PostChecking();

            CalculateMissingParameter();

            // The ASTs are optimized before LPDUs are created, and the cycle count and LPDU checks
            // come after LPDUs exist.
            ASTOptimizer.OptimizeASTs(m_ECUNetworkData, m_SendMessage, false);

            LPDUsCreator.CreateLPDUs(m_ECUNetworkData);

            CalculateNumberOfCycles();

            PostLPDUChecking();
        }

        /// <summary>
        /// Decides whether two placed elements share bits. Each element contributes a start bit and
        /// a length. For a signal instance, the length is CodedBitLength of the first coding of its
        /// first parent signal. For a frame multiplexer, it is read from the element itself. Any
        /// other type counts as length 0. Example: signal1 at bit 8 with length 8 and signal2 at
        /// bit 12 give 8 + 8 = 16 &gt; 12, so they overlap.
        /// </summary>
        private bool CompareSignalsOverlaping(IElementSuperUser signal1, IElementSuperUser signal2)
        {
            uint signal1BitPosition, signal2BitPosition;
            uint length1 = 0, length2 = 0;

            signal1BitPosition = Convert.ToUInt32(signal1.GetParameter("BitPosition").Value, formatProvider);
            if (signal1.Type == EElementType.ECUSignalInstance)
                length1 = Convert.ToUInt32(signal1.GetParents(EElementType.ECUSignal)[0].GetChilds(EElementType.ECUCoding)[0].GetParameter("CodedBitLength").Value, formatProvider);
            else if (signal1.Type == EElementType.ECUFrameMultiplexer)
                length1 = Convert.ToUInt32(signal1.GetParameter("CodedBitLength").Value, formatProvider);

            signal2BitPosition = Convert.ToUInt32(signal2.GetParameter("BitPosition").Value, formatProvider);
            if (signal2.Type == EElementType.ECUSignalInstance)
                length2 = Convert.ToUInt32(signal2.GetParents(EElementType.ECUSignal)[0].GetChilds(EElementType.ECUCoding)[0].GetParameter("CodedBitLength").Value, formatProvider);
            else if (signal2.Type == EElementType.ECUFrameMultiplexer)
                length2 = Convert.ToUInt32(signal2.GetParameter("Length").Value, formatProvider);

            bool overlap = false;

            // Only the range that starts lower is extended: it overlaps when its start plus its
            // length passes the other start. Adjacent ranges, such as 8 with length 4 next to 12,
            // do not overlap because 12 > 12 is false. Equal starts take the else branch and
            // overlap whenever length1 is above 0.
            if (signal1BitPosition > signal2BitPosition)
                overlap = signal2BitPosition + length2 > signal1BitPosition;
            else
                overlap = signal1BitPosition + length1 > signal2BitPosition;

            return overlap;
        }

        /// <summary>
        /// A frame is removed only by its id through the data structure.
        /// </summary>
        private void RemoveFrame(IElement Frame)
        {
            m_ECUNetworkData.DeleteElement(Frame.Id);
        }

        /// <summary>
        /// The first ECUFrame parent and the first ECUSignal parent are looked up. Only the
        /// instance itself is then deleted by id.
        /// </summary>
        private void RemoveSignalInstance(IElement SignalInstance)
        {
            IElement SinglePDU = SignalInstance.GetParents(EElementType.ECUFrame)[0];
            IElement ECUSignal = SignalInstance.GetParents(EElementType.ECUSignal)[0];

            m_ECUNetworkData.DeleteElement(SignalInstance.Id);
            
        }

        /// <summary>
        /// Delts ECUSignal mit all ihrer SignalInstances und falls es die letzte Coding ist auch noch die Coding.
        /// </summary>
        /// <param name="ECUSignal"></param>
        private void RemoveSignal(IElement ECUSignal)
        {
            IElement coding;
            // Only the first coding child of the signal is considered. It decides the message text
            // and may be deleted at the end.
            coding = ECUSignal.GetChilds(EElementType.ECUCoding)[0];

            // A coded length above 64 bits is reported as a low-priority warning. Any other length
            // gives an info message. Both carry the coding id and the signal's short name.
            if (Convert.ToInt32(coding.GetParameter("CodedBitLength").Value, formatProvider) > 64)
            {
                m_SendMessage(MessageIDList.ID_Warning_SignalTooLong, MessagePriority.Low, this, coding.Id.ToString(), ECUSignal.ShortName.ToString());
            }
            else
            {
                m_SendMessage(MessageIDList.ID_Info_SignalRemoved, MessagePriority.Low, this, coding.Id.ToString(), ECUSignal.ShortName.ToString());
            }

            // The instances are copied into a separate list first and deleted in a second loop.
            // This way no deletion runs while the GetChilds result is being enumerated.
            IList<IElement> SignalInstances = new List<IElement>();

            foreach (IElement SignalInstance in ECUSignal.GetChilds(EElementType.ECUSignalInstance))
            {
                SignalInstances.Add(SignalInstance);
            }

            for (int i = 0; i < SignalInstances.Count; i++)
            {
                RemoveSignalInstance(SignalInstances[i]);
            }

            // The signal is deleted only after all its instances are gone.
            m_ECUNetworkData.DeleteElement(ECUSignal.Id);

            // A coding shared with other signals is kept. It is deleted only when no ECUSignal
            // parent refers to it any more.
            if (coding.GetParents(EElementType.ECUSignal).Count == 0)
            {
                m_ECUNetworkData.DeleteElement(coding.Id);
            } 
            
        }
        /// <summary>
        /// Checks whether the value matches the given datatype or coding length
        /// Returns null, if the value is not correct.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="dataType"></param>
        /// <param name="codedBitLength"></param>
        /// <returns>null, or value</returns>
        private object CheckValueCorrectness(string value, EDataTypes dataType, UInt32 codedBitLength)
        {
            // The returned object holds the parsed value boxed as the matched CLR type, for
            // example short for SInt16. It is null when parsing, the bit-length rule or the range
            // check fails. The local handled only steers the flow.
            bool handled;
            object res = null;
            switch (dataType)
            {
                case EDataTypes.Float:
                    {
                        float val;
                        // Float accepts only a coded length of exactly 32. Double, below, accepts
                        // only exactly 64.
                        handled = float.TryParse(value, NumberStyles.Float, formatProvider, out val);
                        //Warning, using value as float!
                        if (codedBitLength != 32)
                            handled = false;

                        if (handled)
                            res = val;
                        break;
                    }
                case EDataTypes.Double:
                    {
                        double val;
                        handled = double.TryParse(value, NumberStyles.Float, formatProvider, out val);
                        //Warning, using value as double!
                        if (codedBitLength != 64)
                            handled = false;

                        if (handled)
                            res = val;
                        break;
                    }

                case EDataTypes.SInt16:
                    {
                        short val = 0;
                        handled = short.TryParse(value, NumberStyles.Float, formatProvider, out val);
                        // The length check comes before the mask is built. Since codedBitLength is
                        // unsigned, this keeps codedBitLength - 1 from wrapping around when the
                        // length is 0.
                        if (codedBitLength > 16 || codedBitLength < 1)
                            handled = false;

                        if (handled)
                        {
                            unchecked
                            {
                                // For signed types the mask keeps the n-1 value bits below the
                                // sign bit. A negative value must equal its masked bits with all
                                // higher bits set, which means it is sign-extended from n bits. A
                                // positive value must have no bits above the mask. Example with n
                                // = 8 and mask 127: 100 passes, 200 becomes 72 and fails, -128
                                // passes, and -129 becomes -1 and fails.
                                ushort mask = Convert.ToUInt16(Math.Pow(2, codedBitLength - 1) - 1, formatProvider);
                                if (val < 0)
                                {
                                    if (val != Convert.ToDecimal(val & mask | ~mask, formatProvider))
                                        handled = false;
                                }
                                else
                                {
                                    if (val != Convert.ToDecimal(val & mask, formatProvider))
                                        handled = false;
                                }
                            }
                        }

                        if (handled)
                            res = val;
                    }
                    break;

                case EDataTypes.SInt32:
                    {
                        int val = 0;
                        handled = int.TryParse(value, NumberStyles.Float, formatProvider, out val);
                        if (codedBitLength > 32 || codedBitLength < 1)
                            handled = false;

                        if (handled)
                        {
                            unchecked
                            {
                                // This is the same rule as for SInt16, on int. The mask is cast to
                                // int so that ~mask sets all the upper bits.
                                uint mask = Convert.ToUInt32(Math.Pow(2, codedBitLength - 1) - 1, formatProvider);
                                if (val < 0)
                                {
                                    if (val != Convert.ToDecimal(val & (int)mask | ~(int)mask, formatProvider))
                                        handled = false;
                                }
                                else
                                {
                                    if (val != Convert.ToDecimal(val & (int)mask, formatProvider))
                                        handled = false;
                                }
                            }
                        }

                        if (handled)
                            res = val;
                    }
                    break;

                case EDataTypes.SInt64:
                    {
                        long val = 0;
                        handled = long.TryParse(value, NumberStyles.Float, formatProvider, out val);
                        if (codedBitLength > 64 || codedBitLength < 1)
                            handled = false;

                        if (handled)
                        {
                            unchecked
                            {
                                // The 64-bit mask is built bit by bit instead of through Math.Pow,
                                // because a double cannot hold 2^63 - 1 exactly. The loop sets the
                                // low n-1 bits.
                                ulong mask = 0;
                                for (int i = 0; i < codedBitLength - 1; i++)
                                    mask |= ((ulong)1) << i;

                                if (val < 0)
                                {
                                    if (val != Convert.ToDecimal(val & (long)mask | ~(long)mask, formatProvider))
                                        handled = false;
                                }
                                else
                                {
                                    if (val != Convert.ToDecimal(val & (long)mask, formatProvider))
                                        handled = false;
                                }
                            }
                        }

                        if (handled)
                            res = val;
                    }
                    break;

                case EDataTypes.SInt8:
                    {
                        sbyte val = 0;
                        handled = sbyte.TryParse(value, NumberStyles.Float, formatProvider, out val);
                        if (codedBitLength > 8 || codedBitLength < 1)
                            handled = false;

                        if (handled)
                        {
                            unchecked
                            {
                                // For SInt8 the masked value is cast back to sbyte before ~mask is
                                // ORed in. The comparison then works on the sign-extended result.
                                byte mask = Convert.ToByte(Math.Pow(2, codedBitLength - 1) - 1, formatProvider); //-1 because of signedness
                                if (val < 0)
                                {
                                    if (val != Convert.ToDecimal((sbyte)(val & (sbyte)mask) | ~mask, formatProvider))
                                        handled = false;
                                }
                                else
                                {
                                    if (val != Convert.ToDecimal((sbyte)(val & (sbyte)mask), formatProvider))
                                        handled = false;
                                }
                            }
                        }

                        if (handled)
                            res = val;
                        break;
                    }
                case EDataTypes.UInt16:
                    {
                        ushort val = 0;
                        handled = ushort.TryParse(value, NumberStyles.Float, formatProvider, out val);
                        if (codedBitLength > 16 || codedBitLength < 1)
                            handled = false;

                        if (handled)
                        {
                            unchecked
                            {
                                // Unsigned types keep the low n bits. Any set bit above them
                                // rejects the value. Example with n = 4: mask 15 accepts 15, and
                                // 16 masks to 0 and fails.
                                ushort mask = Convert.ToUInt16(Math.Pow(2, codedBitLength) - 1);
                                if (val != Convert.ToDecimal(val & mask, formatProvider))
                                    handled = false;
                            }
                        }

                        if (handled)
                            res = val;
                        break;
                    }
                case EDataTypes.UInt32:
                    {
                        uint val = 0;
                        handled = uint.TryParse(value, NumberStyles.Float, formatProvider, out val);
                        if (codedBitLength > 32 || codedBitLength < 1)
                            handled = false;

                        if (handled)
                        {
                            unchecked
                            {
                                uint mask = Convert.ToUInt32(Math.Pow(2, codedBitLength) - 1);
                                if (val != Convert.ToDecimal((uint)(val & mask), formatProvider))
                                    handled = false;
                            }
                        }

                        if (handled)
                            res = val;
                    }
                    break;
                case EDataTypes.UInt64:
                    {
                        ulong val = 0;
                        handled = ulong.TryParse(value, NumberStyles.Float, formatProvider, out val);
                        if (codedBitLength > 64 || codedBitLength < 1)
                            handled = false;
                        if (handled)
                        {
                            unchecked
                            {
                                ulong mask = 0;
                                // For a length of 64 the loop sets all 64 bits, so any ulong that
                                // parses is accepted.
                                for (int i = 0; i < codedBitLength; i++)
                                    mask |= ((ulong)1) << i;

                                if (val != Convert.ToDecimal((ulong)(val & mask), formatProvider))
                                    handled = false;
                            }
                        }
                        if (handled)
                            res = val;
                    }
                    break;
                case EDataTypes.UInt8:
                    {
                        byte val = 0;
                        handled = byte.TryParse(value, NumberStyles.Float, formatProvider, out val);
                        if (codedBitLength > 8 || codedBitLength < 1)
                            handled = false;

                        if (handled)
                        {
                            unchecked
                            {
                                byte mask = Convert.ToByte(Math.Pow(2, codedBitLength) - 1);
                                if (val != Convert.ToDecimal(val & mask, formatProvider))
                                    handled = false;
                            }
                        }

                        if (handled)
                            res = val;
                    }
                    break;
                // Unicode2String values are checked as unsigned numbers of at most 64 bits,
                // exactly like UInt64.
                case EDataTypes.Unicode2String:
                    {
                        ulong val = 0;
                        handled = ulong.TryParse(value, NumberStyles.Float, formatProvider, out val);
                        if (codedBitLength > 64 || codedBitLength < 1)
                            handled = false;

                        if (handled)
                        {
                            unchecked
                            {
                                ulong mask = 0;
                                for (int i = 0; i < codedBitLength; i++)
                                    mask |= ((ulong)1) << i;

                                if (val != Convert.ToDecimal((ulong)(val & mask), formatProvider))
                                    handled = false;
                            }
                        }

                        if (handled)
                            res = val;
                    }
                    break;
                // AsciiString values are checked the same way as Unicode2String and UInt64.
                case EDataTypes.AsciiString:
                    {
                        ulong val = 0;
                        handled = ulong.TryParse(value, NumberStyles.Float, formatProvider, out val);
                        if (codedBitLength > 64 || codedBitLength < 1)
                            handled = false;

                        if (handled)
                        {
                            unchecked
                            {
                                ulong mask = 0;
                                for (int i = 0; i < codedBitLength; i++)
                                    mask |= ((ulong)1) << i;

                                if (val != Convert.ToDecimal((ulong)(val & mask), formatProvider))
                                    handled = false;
                            }
                        }

                        if (handled)
                            res = val;
                    }
                    break;
                // Undefined and any other data type always return null.
                case EDataTypes.Undefined:
                default:
                    {
                        handled = false;
                        res = null;
                        break;
                    }
            }

            return res;
        }
           

        /// <summary>
        /// Calculates the coded invalid value from the given physical invalid value according to the factors
        /// coded = (phys.value-Offset) / Gain
        /// </summary>
        /// <param name="coding"></param>
        /// <returns></returns>
        private object CalculateCodedInvalidValueFromPhysicalInvalidValue(IElement coding)
        {
            // For a linear coding, returns (PhysInvalidValue - N0) / N1. Float and double codings
            // get a double. Integer codings get a rounded decimal. The result is null when N0, N1
            // or the physical value does not parse. Any non-linear coding returns the physical
            // invalid value unchanged as a string.
            double Offset, Gain,phys;

            object returnValue = null;
            EDataTypes dataType;
            dataType = (EDataTypes)(coding.GetParameter("CodedDataType").Value);
            
            ECodedToPhysConversionType conversionType;
            conversionType = (ECodedToPhysConversionType)(coding.GetParameter("CodedToPhysConversionType").Value);
            UInt32 codedBitLength;
            // The coded bit length is read here, but no range check on the result uses it.
            codedBitLength = Convert.ToUInt32(coding.GetParameter("CodedBitLength").Value, formatProvider);
            
            if (conversionType == ECodedToPhysConversionType.Linear)
            {
                bool handled;
                // The three parses are nested. The first value that fails to parse leaves
                // returnValue as null.
                handled = double.TryParse(coding.GetParameter("N0").Value.ToString(), NumberStyles.Float, formatProvider, out Offset);
                if (handled)
                {
                    handled = double.TryParse(coding.GetParameter("N1").Value.ToString(), NumberStyles.Float, formatProvider, out Gain);
                    if (handled)
                    {
                        handled = double.TryParse(coding.GetParameter("PhysInvalidValue").Value.ToString(), NumberStyles.Float, formatProvider, out phys);
                        if (handled)
                        {
                            if (dataType == EDataTypes.Float || dataType == EDataTypes.Double)
                            {
                                //Float ohne Rundung
                                try
                                {
                                    double physicalValue;
                                    // This is double arithmetic, so a gain of 0 gives infinity or
                                    // NaN instead of throwing. The catch does not turn that case
                                    // into null.
                                    physicalValue = (phys - Offset) / Gain;
                                    returnValue = physicalValue;
                                }
                                catch { returnValue = null; }
                            }
                            else
                            {
                                //Int mit Rundung!
                                try
                                {
                                    decimal physicalValue;
                                    // Math.Round without a mode rounds halves to the even
                                    // neighbour, so 2.5 becomes 2. Convert.ToDecimal throws on
                                    // infinity, NaN or out-of-range results, and the catch turns
                                    // that into null. Example: N0 = -40, N1 = 0.5 and phys = 215
                                    // give (215 + 40) / 0.5 = 510.
                                    physicalValue = Convert.ToDecimal(Math.Round((phys - Offset) / Gain), formatProvider);
                                    returnValue = physicalValue;
                                }
                                catch { returnValue = null; }
                            }
                        }
                    }
                }
            }
            else
            {
                //do not convert
                returnValue = coding.GetParameter("PhysInvalidValue").Value.ToString();
            }

            return returnValue;
        }
    }
}
