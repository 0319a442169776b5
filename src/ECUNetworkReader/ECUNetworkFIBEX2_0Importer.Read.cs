/*
 * Reads a FIBEX XML file into the caller's network data structure and works out bit positions for
 * the signals in it. ReadECUNetwork loads and prepares the XML document and sets the shared fields
 * m_XmlRoot, m_XmlNamespaceManager, m_ECUNetworkData, Root and m_FIBEXPlusImporter. It then calls
 * the reading, checking, optimizing and LPDU passes in a fixed order, and every later step reads
 * those fields. GetXmlNodes builds ID-keyed lookups of FIBEX nodes. The remaining helpers remove
 * elements, validate values against a coded bit length, derive coded invalid values, and convert
 * bit positions under the model's bit counting policy so that overlaps can be tested.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;

using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.ProjectManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
    internal partial class ECUNetworkFIBEX2_0Importer : ECUNetworkFileReaderWorker
    {
        #region Private Methods


        /// <summary>
        /// Indexes eight kinds of FIBEX nodes by their trimmed ID attribute, so an ID reference can
        /// be resolved to its node by key. It needs m_XmlRoot and the fx and ho prefixes, so it
        /// must run after ReadECUNetwork has set them up. A matched node without an ID attribute
        /// makes the Value access throw a NullReferenceException.
        /// </summary>
        private void GetXmlNodes()
        {
            XmlNodeList ECUSignals;
            // The paths are absolute from the document root, so the root must be fx:FIBEX in the
            // fx namespace; otherwise every query matches nothing and the lookups stay empty.
            ECUSignals = m_XmlRoot.SelectNodes("/fx:FIBEX/fx:ELEMENTS/fx:SIGNALS/fx:SIGNAL", m_XmlNamespaceManager);

            foreach (XmlNode ECUSignal in ECUSignals)
            {
                // The key is trimmed, so an ID written with surrounding white space is stored
                // under its bare text.
                SignalDictionary.Add(ECUSignal.Attributes["ID"].Value.Trim(), ECUSignal);
            }

            XmlNodeList ECUSubFrames;
            // Sub-frames exist only nested inside frame multiplexers. Each one is registered on
            // its own, apart from its enclosing frame, which the frame query below registers
            // separately.
            ECUSubFrames = m_XmlRoot.SelectNodes("/fx:FIBEX/fx:ELEMENTS/fx:FRAMES/fx:FRAME/fx:MULTIPLEXERS/fx:MULTIPLEXER/fx:DATA/fx:SUB-FRAMES/fx:SUB-FRAME", m_XmlNamespaceManager);

            foreach (XmlNode ECUSubFrame in ECUSubFrames)
            {
                SubFramesDictionary.Add(ECUSubFrame.Attributes["ID"].Value.Trim(), ECUSubFrame);
            }


            XmlNodeList Codings;
            Codings = m_XmlRoot.SelectNodes("/fx:FIBEX/fx:PROCESSING-INFORMATION/fx:CODINGS/fx:CODING", m_XmlNamespaceManager);
            foreach (XmlNode Coding in Codings)
            {
                // Codings come from PROCESSING-INFORMATION rather than from ELEMENTS.
                CodingDictionary.Add(Coding.Attributes["ID"].Value.Trim(), Coding);
            }

            XmlNodeList Units;
            // Units sit under the ho namespace instead of fx, which is why both prefixes are
            // registered before this runs.
            Units = m_XmlRoot.SelectNodes("/fx:FIBEX/fx:PROCESSING-INFORMATION/ho:UNIT-SPEC/ho:UNITS/ho:UNIT", m_XmlNamespaceManager);
            foreach (XmlNode Unit in Units)
            {
                UnitDictionary.Add(Unit.Attributes["ID"].Value.Trim(), Unit);
            }

            XmlNodeList ECUSignalInstances;
            // Signal instances from every frame go into one lookup keyed by ID alone, with no
            // reference to the frame they came from.
            ECUSignalInstances = m_XmlRoot.SelectNodes("/fx:FIBEX/fx:ELEMENTS/fx:FRAMES/fx:FRAME/fx:SIGNAL-INSTANCES/fx:SIGNAL-INSTANCE", m_XmlNamespaceManager);
            foreach (XmlNode ECUSignalInstance in ECUSignalInstances)
            {
                SignalInstanceDictionary.Add(ECUSignalInstance.Attributes["ID"].Value.Trim(), ECUSignalInstance);
            }

            XmlNodeList ECUFrames;
            ECUFrames = m_XmlRoot.SelectNodes("/fx:FIBEX/fx:ELEMENTS/fx:FRAMES/fx:FRAME", m_XmlNamespaceManager);
            foreach (XmlNode ECUFrame in ECUFrames)
            {
                FrameDictionary.Add(ECUFrame.Attributes["ID"].Value.Trim(), ECUFrame);
            }

            XmlNodeList ECUSignalGroups;
            // Signal groups are read from the REQUIREMENTS section, not from ELEMENTS.
            ECUSignalGroups = m_XmlRoot.SelectNodes("/fx:FIBEX/fx:REQUIREMENTS/fx:SIGNAL-GROUPS/fx:SIGNAL-GROUP", m_XmlNamespaceManager);
            foreach (XmlNode ECUSignalGroup in ECUSignalGroups)
            {
                SignalGroupDictionary.Add(ECUSignalGroup.Attributes["ID"].Value.Trim(), ECUSignalGroup);
            }

            XmlNodeList ECUFctnInputPorts;
            // Only the input ports of functions are indexed here; output ports are not queried.
            ECUFctnInputPorts = m_XmlRoot.SelectNodes("/fx:FIBEX/fx:ELEMENTS/fx:FUNCTIONS/fx:FUNCTION/fx:INPUT-PORTS/fx:INPUT-PORT", m_XmlNamespaceManager);

            foreach (XmlNode ECUFctnInputPort in ECUFctnInputPorts)
            {
                FctnInputPortDictionary.Add(ECUFctnInputPort.Attributes["ID"].Value.Trim(), ECUFctnInputPort);
            }


        }

        /// <summary>
        /// Fills the common details of the root element from the first child of the document
        /// element's first child, then sets the revision label. Comment nodes were removed in
        /// ReadECUNetwork, so these FirstChild steps land on elements rather than on comments.
        /// </summary>
        private void ExploreProject()
        {
            // common element parameters
            ExploreXmlCommonElementDetails(m_XmlRoot.FirstChild.FirstChild, Root);

            // Fibex+ Revision Label
            XmlNodeList Revisions = m_XmlRoot.SelectNodes("/fx:FIBEX/fx:PROJECT/ho:ADMIN-DATA/ho:DOC-REVISIONS/ho:DOC-REVISION/ho:REVISION-LABEL", m_XmlNamespaceManager);

            // Several DOC-REVISION entries can match, and only the first in document order is
            // used. When none match, RevisionLabel keeps whatever value it already had.
            if (Revisions.Count > 0)
            {
                // only latest revision is relevant !
                Root.GetParameter("RevisionLabel").Value = Revisions[0].InnerText.Trim();
            }

        }


        /// <summary>
        /// Imports the file into ECUNetworkData. Both a missing file and an XML parse error are
        /// reported through m_SendMessage and then surface as InvalidDataException, so callers see
        /// one exception type for either case. The steps below run in order because each later pass
        /// reads the fields assigned earlier in this method.
        /// </summary>
        public override void ReadECUNetwork(string inputFileName, IDataStructureSuperUser ECUNetworkData)
        {
            // File.Exists also returns false for an inaccessible path or a null or empty name, so
            // those cases take the same error path.
            if (File.Exists(inputFileName) == false)
            {
                // input file does not exist
                m_SendMessage(MessageIDList.FR_INPUT_FILE_READER_ERROR_FILE_OPEN, MessagePriority.Type0, this, null);
                throw new InvalidDataException();
            }

            try
            {
                // Only XmlException is caught here; other load failures, such as I/O or access
                // errors, propagate unchanged.
                FibexDoc.Load(inputFileName);
            }
            catch (XmlException)
            {                
                // cannot load input file
                m_SendMessage(MessageIDList.FR_INPUT_FILE_READER_ERROR_XML_READ_OUT, MessagePriority.Type0, this, null);
                throw new InvalidDataException();
            }


            // The manager uses the loaded document's name table, so it can only be built after
            // Load. It is also passed to the FIBEX+ importer below, together with all four
            // prefixes.
            m_XmlNamespaceManager = new XmlNamespaceManager(FibexDoc.NameTable);
            m_XmlNamespaceManager.AddNamespace("fx", @"http://www.asam.net/xml/fbx");
            m_XmlNamespaceManager.AddNamespace("flexray", @"http://www.asam.net/xml/fbx/flexray");
            m_XmlNamespaceManager.AddNamespace("ho", @"http://www.asam.net/xml");
            m_XmlNamespaceManager.AddNamespace("xsi", @"http://www.w3.org/2001/XMLSchema-instance");

            // remove comments
            
            XmlNodeList comments = FibexDoc.SelectNodes("//comment()", m_XmlNamespaceManager);
            // Comments are removed through their parent nodes. This happens before the root
            // element is taken and before any FirstChild or LastChild navigation, so those steps
            // reach elements instead of comment nodes.
            foreach (XmlNode comment in comments)
            {
                comment.ParentNode.RemoveChild(comment);
            }


            // Every later XPath query and node walk in this class starts from this element.
            m_XmlRoot = FibexDoc.DocumentElement;

            m_ECUNetworkData = ECUNetworkData;
            
            // Root is the top element of the caller's data structure, and it receives every
            // file-level parameter set below.
            Root = m_ECUNetworkData.GetRootElement();


            // A null importer from the creator means the file is treated as plain FIBEX; otherwise
            // the file counts as FIBEX+ for the format, version and optimization choices below.
            FIBEXPlusImporterWorkerCreator workerCreator = new FIBEXPlusImporterWorkerCreator(m_SendMessage);

            m_FIBEXPlusImporter = workerCreator.CreateFIBEXPlusImporter(m_XmlRoot, m_XmlNamespaceManager, ECUNetworkData);


            Root.GetParameter("ECUNetworkFileName").Value = inputFileName;
            // FIBEX+ files take their version from the extension importer. Plain files take it
            // from the VERSION attribute of the document's last child, a position a trailing
            // comment can no longer occupy since comments were removed.
            if (m_FIBEXPlusImporter != null)
            {
                Root.GetParameter("ECUNetworkFileFormat").Value = "FIBEX+";
                Root.GetParameter("ECUNetworkFileVersion").Value = m_FIBEXPlusImporter.FIBEXPlusVersion;
            }
            else
            {
                Root.GetParameter("ECUNetworkFileFormat").Value = "FIBEX";
                Root.GetParameter("ECUNetworkFileVersion").Value = FibexDoc.LastChild.Attributes["VERSION"].Value.Trim();
            }

            // File.GetLastWriteTime returns local time, so the stored timestamp is in the local
            // time zone.
            Root.GetParameter("ECUNetworkFileTime").Value = File.GetLastWriteTime(inputFileName);

            // GetXmlNodes fills the ID lookups before any explore pass runs. The checking,
            // optimizing and LPDU steps come only after all explore passes have finished.
            CheckInputFile(inputFileName);
            GetXmlNodes();
            ExploreProject();
            ExploreBus();

            ExploreECUs();

            CalculateMissingParameter();

            PostChecking();            
            
            // The FIBEX+ importer gets its own post-check, and the optimizer's third argument is
            // true only for FIBEX+ input.
            if (m_FIBEXPlusImporter != null)
            {
                m_FIBEXPlusImporter.PostChecking();

                ASTOptimizer.OptimizeASTs(m_ECUNetworkData, m_SendMessage, true);
            }
            else
            {
                ASTOptimizer.OptimizeASTs(m_ECUNetworkData, m_SendMessage, false);
            }



            LPDUsCreator.CreateLPDUs(m_ECUNetworkData);


            CalculateNumberOfCycles();
            
            
            PostLPDUChecking();
        }
        #endregion Private Methods

        #region Common Methods
        /// <summary>
        /// Reports whether two signal placements share at least one bit. Each start position is
        /// normalized with CorrectStartBitPosition so both use the same numbering. The two ranges
        /// are then compared as half-open intervals [start, start + length).
        /// </summary>
        private bool CompareSignalsOverlaping(IElementSuperUser signal1, IElementSuperUser signal2)
        {
            uint signal1StartBitPosition;
            uint signal2StartBitPosition;

            uint signal1Length = 0;
            uint signal2Length = 0;

            // BitPosition must convert to an unsigned integer; a value that cannot be converted
            // throws instead of being reported.
            signal1StartBitPosition = Convert.ToUInt32(signal1.GetParameter("BitPosition").Value, formatProvider);

            // A plain signal instance takes its length from the first coding of its first parent
            // signal, so that signal and that coding must exist. A sub-frame signal instance
            // carries its own length parameter. Any other element type keeps length 0.
            if (signal1.Type == EElementType.ECUSignalInstance)
            {
                signal1Length = Convert.ToUInt32(signal1.GetParents(EElementType.ECUSignal)[0].GetChilds(EElementType.ECUCoding)[0].GetParameter("CodedBitLength").Value, formatProvider);
            }
            else if (signal1.Type == EElementType.ECUSubFrameSignalInstance)
            {
                signal1Length = Convert.ToUInt32(signal1.GetParameter("CodedBitLength").Value, formatProvider);
            }


            signal2StartBitPosition = Convert.ToUInt32(signal2.GetParameter("BitPosition").Value, formatProvider);

            if (signal2.Type == EElementType.ECUSignalInstance)
            {
                signal2Length = Convert.ToUInt32(signal2.GetParents(EElementType.ECUSignal)[0].GetChilds(EElementType.ECUCoding)[0].GetParameter("CodedBitLength").Value, formatProvider);
            }
            else if (signal2.Type == EElementType.ECUSubFrameSignalInstance)
            {
                signal2Length = Convert.ToUInt32(signal2.GetParameter("Length").Value, formatProvider);
            }

            // The Endianess parameters are unboxed straight to EEndianessType, so each signal must
            // carry one.
            EEndianessType signal1Endianess = (EEndianessType)signal1.GetParameter("Endianess").Value;
            EEndianessType signal2Endianess = (EEndianessType)signal2.GetParameter("Endianess").Value;

            CorrectStartBitPosition(ref signal1StartBitPosition, signal1Length, signal1Endianess);
            CorrectStartBitPosition(ref signal2StartBitPosition, signal2Length, signal2Endianess);

            bool ret = false;

            // Only the range that starts lower can reach into the other. Example: signal1 at 12,
            // signal2 at 8 with length 8 gives 8 + 8 = 16 > 12, an overlap. With length 4 it gives
            // 12, which is not greater than 12, so adjacent ranges do not overlap. Equal starts
            // take the else branch and overlap whenever signal1's length is non-zero.
            if (signal1StartBitPosition > signal2StartBitPosition)
            {
                ret = (signal2StartBitPosition + signal2Length) > signal1StartBitPosition;
            }
            else
            {
                ret = (signal1StartBitPosition + signal1Length) > signal2StartBitPosition;
            }


            return ret;
        }

        private void RemoveFrame(IElement Frame)
        {
            m_ECUNetworkData.DeleteElement(Frame.Id);
        }

        private void RemoveSignalInstance(IElement SignalInstance)
        {
            m_ECUNetworkData.DeleteElement(SignalInstance.Id);
        }

        /// <summary>
        /// Reports the removal, then deletes a signal together with all its signal instances, and
        /// also its coding once no signal refers to that coding any more. The coding is read first,
        /// so the signal must have at least one coding child.
        /// </summary>
        private void RemoveSignal(IElement ECUSignal)
        {
            int i;
            List<IElement> SignalInstances = new List<IElement>();
            IElement ECUCoding = ECUSignal.GetChilds(EElementType.ECUCoding)[0];

            // The message ID depends only on size: codings of up to 64 bits get the normal removal
            // message, longer ones the large-signal variant. Both messages carry the coding Id and
            // the signal short name.
            if (Convert.ToInt32(ECUCoding.GetParameter("CodedBitLength").Value, formatProvider) <= 64)
            {
                m_SendMessage(MessageIDList.FR_INPUT_FILE_READER_ERROR_SIGNAL_REMOVED,
                                                MessagePriority.Type5, this, new object[] { ECUCoding.Id.ToString(), ECUSignal.ShortName.ToString() });
            }
            else
            {
                m_SendMessage(MessageIDList.FR_INPUT_FILE_READER_ERROR_SIGNAL_REMOVED_LARGE,
                                                MessagePriority.Type5, this, new object[] { ECUCoding.Id.ToString(), ECUSignal.ShortName.ToString() });
            }


            // The instances are copied into a separate list first, so deletions do not happen
            // while the child collection is being enumerated.
            foreach (IElement SignalInstance in ECUSignal.GetChilds(EElementType.ECUSignalInstance))
            {
                SignalInstances.Add(SignalInstance);
            }

            for (i = 0; i < SignalInstances.Count; i++)
            {
                RemoveSignalInstance(SignalInstances[i]);
            }

            // The signal is deleted before the coding's parents are counted. The coding is removed
            // only if that count is then zero, so a coding shared with other signals is kept.
            m_ECUNetworkData.DeleteElement(ECUSignal.Id);

            if (ECUCoding.GetParents(EElementType.ECUSignal).Count == 0)
            {
                m_ECUNetworkData.DeleteElement(ECUCoding.Id);
            }

        }

        /// <summary>
        /// Parses a text value as the given coded data type and returns it boxed. It returns null
        /// if the text fails to parse, the type is not supported, or the value does not fit in
        /// codedBitLength bits. The local ret only steers the flow; callers can tell success from
        /// failure only by null. Every case parses with NumberStyles.Float and formatProvider,
        /// which allow surrounding white space, a leading sign, a decimal point and an exponent.
        /// </summary>
        private object CheckValueCorrectness(string value, EDataTypes dataType, uint codedBitLength)
        {
            bool ret;
            object checkedValue = null;


            switch (dataType)
            {
                case EDataTypes.Float:
                    float floatValue;
                    ret = float.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out floatValue);

                    // Float and double values are accepted only at exactly 32 and 64 bits
                    // respectively. The parsed value itself is not range-checked.
                    if (codedBitLength != 32) ret = false;

                    if (ret)
                    {
                        checkedValue = floatValue;
                    }

                    break;
                case EDataTypes.Double:
                    double doubleValue;
                    ret = double.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out doubleValue);

                    if (codedBitLength != 64) ret = false;

                    if (ret)
                    {
                        checkedValue = doubleValue;
                    }

                    break;
                case EDataTypes.Int16:
                    Int16 int16Value = 0;
                    ret = Int16.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out int16Value);

                    if ((codedBitLength > 16) || (codedBitLength < 1)) ret = false;

                    if (ret)
                    {
                        // The mask holds the n - 1 value bits below the sign. For n = 4 the mask
                        // is 7 and the valid range is -8..7. A non-negative value must be
                        // unchanged by the mask, so 9 & 7 = 1 fails. A negative value must equal
                        // itself with every bit above the mask set, that is, it must be
                        // sign-extended: -3 passes, while -9 turns into -1 and fails.
                        ushort convertValue = Convert.ToUInt16(Math.Pow(2, codedBitLength - 1) - 1, formatProvider);

                        if (int16Value < 0)
                        {
                            if (int16Value != Convert.ToDecimal(int16Value & (short)convertValue | ~convertValue, formatProvider)) ret = false;
                        }
                        else
                        {
                            if (int16Value != Convert.ToDecimal(int16Value & (short)convertValue, formatProvider)) ret = false;
                        }
                    }


                    if (ret)
                    {
                        checkedValue = int16Value;
                    }
                    break;
                case EDataTypes.Int32:
                    Int32 int32Value = 0;
                    ret = Int32.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out int32Value);

                    if ((codedBitLength > 32) || (codedBitLength < 1)) ret = false;

                    if (ret)
                    {
                        uint convertValue = Convert.ToUInt32(Math.Pow(2, codedBitLength - 1) - 1, formatProvider);

                        if (int32Value < 0)
                        {
                            if (int32Value != Convert.ToDecimal(int32Value & (int)convertValue | ~(int)convertValue, formatProvider)) ret = false;
                        }
                        else
                        {
                            if (int32Value != Convert.ToDecimal(int32Value & (int)convertValue, formatProvider)) ret = false;
                        }
                    }

                    if (ret)
                    {
                        checkedValue = int32Value;
                    }
                    break;
                case EDataTypes.Int64:
                     long int64Value = 0;
                     ret = Int64.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out int64Value);

                    if ((codedBitLength > 64) || (codedBitLength < 1)) ret = false;

                     if (ret)
                     {
                         ulong convertValue = 0;

                         // The 64-bit mask is built bit by bit because a double cannot hold 2^63 -
                         // 1 exactly. The loop sets bits 0 to n - 2, so n = 64 gives long.MaxValue
                         // as the mask.
                         for (int i = 0; i < codedBitLength - 1; i++) convertValue = convertValue | (1ul << i);

                         if (int64Value < 0)
                         {
                             if (int64Value != Convert.ToDecimal(int64Value & (long)convertValue | ~(long)convertValue, formatProvider)) ret = false;
                         }
                         else
                         {
                             if (int64Value != Convert.ToDecimal(int64Value & (long)convertValue, formatProvider)) ret = false;
                         }
                     }

                    if (ret)
                    {
                        checkedValue = int64Value;
                    }
                    break;
                case EDataTypes.SByte:
                    sbyte sbyteValue = 0;
                    ret = sbyte.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out sbyteValue);

                    if ((codedBitLength > 8) || (codedBitLength < 1)) ret = false;

                    if (ret)
                    {
                        byte convertValue = Convert.ToByte(Math.Pow(2, codedBitLength - 1) - 1, formatProvider);

                        if (sbyteValue < 0)
                        {
                            if (sbyteValue != Convert.ToDecimal(sbyteValue & (sbyte)convertValue | ~convertValue, formatProvider)) ret = false;
                        }
                        else
                        {
                            if (sbyteValue != Convert.ToDecimal(sbyteValue & (sbyte)convertValue, formatProvider)) ret = false;
                        }
                    }

                    if (ret)
                    {
                        checkedValue = sbyteValue;
                    }
                    break;
                case EDataTypes.UInt16:
                    UInt16 uint16Value = 0;
                    ret = UInt16.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out uint16Value);

                    if ((codedBitLength > 16) || (codedBitLength < 1)) ret = false;

                    if (ret)
                    {
                        // Unsigned masks cover all n bits. For n = 3 the mask is 7, so 0..7 pass
                        // and 9 fails because 9 & 7 = 1.
                        ushort convertValue = Convert.ToUInt16(Math.Pow(2, codedBitLength) - 1, formatProvider);

                        if (uint16Value != Convert.ToDecimal(uint16Value & convertValue, formatProvider)) ret = false;

                    }

                    if (ret)
                    {
                        checkedValue = uint16Value;
                    }
                    break;
                case EDataTypes.UInt32:
                    UInt32 uint32Value = 0;
                    ret = UInt32.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out uint32Value);

                    if ((codedBitLength > 32) || (codedBitLength < 1)) ret = false;

                    if (ret)
                    {
                        uint convertValue = Convert.ToUInt32(Math.Pow(2, codedBitLength) - 1, formatProvider);

                        if (uint32Value != Convert.ToDecimal(uint32Value & convertValue, formatProvider)) ret = false;
                    }
                    if (ret)
                    {
                        checkedValue = uint32Value;
                    }
                    break;
                case EDataTypes.UInt64:
                    ulong uint64Value = 0;
                    ret = UInt64.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out uint64Value);

                    if ((codedBitLength > 64) || (codedBitLength < 1)) ret = false;

                    if (ret)
                    {
                        ulong convertValue = 0;

                        // The mask is built by loop for the same precision reason. At n = 64 all
                        // bits are set, so every parsed value passes.
                        for (int i = 0; i < codedBitLength; i++) convertValue = convertValue | (1ul << i);

                        if (uint64Value != Convert.ToDecimal(uint64Value & convertValue, formatProvider)) ret = false;
                    }

                    if (ret)
                    {
                        checkedValue = uint64Value;
                    }
                    break;
                case EDataTypes.Byte:
                    byte byteValue = 0;
                    ret = Byte.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out byteValue);

                    if ((codedBitLength > 8) || (codedBitLength < 1)) ret = false;

                    if (ret)
                    {
                        byte convertValue = Convert.ToByte(Math.Pow(2, codedBitLength) - 1, formatProvider);

                        if (byteValue != Convert.ToDecimal(byteValue & convertValue, formatProvider)) ret = false;
                    }

                    if (ret)
                    {
                        checkedValue = byteValue;
                    }
                    break;
                case EDataTypes.HexBinary:
                    // Handled like UInt64, reusing the uint64Value declared in that case. Without
                    // a hex specifier style, the text is read as a decimal number.
                    ret = UInt64.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out uint64Value);
                    if ((codedBitLength > 64) || (codedBitLength < 1)) ret = false;

                    if (ret)
                    {
                        ulong convertValue = 0;

                        for (int i = 0; i < codedBitLength; i++) convertValue = convertValue | (1ul << i);

                        if (uint64Value != Convert.ToDecimal(uint64Value & convertValue, formatProvider)) ret = false;

                    }

                    if (ret)
                    {
                        checkedValue = uint64Value;
                    }
                    break;

                case EDataTypes.UnicodeString:
                    // Handled exactly like UInt64, so the text must be a number that fits in
                    // codedBitLength bits.
                    ret = UInt64.TryParse(value, System.Globalization.NumberStyles.Float, formatProvider, out uint64Value);

                    if ((codedBitLength > 64) || (codedBitLength < 1)) ret = false;

                    if (ret)
                    {
                        ulong convertValue = 0;

                        for (int i = 0; i < codedBitLength; i++) convertValue = convertValue | (1ul << i);

                        if (uint64Value != Convert.ToDecimal(uint64Value & convertValue, formatProvider)) ret = false;

                    }

                    if (ret)
                    {
                        checkedValue = uint64Value;
                    }
                    break;

                // Any data type not listed above yields null.
                default:
                    ret = false;
                    checkedValue = null;
                    break;
            }


            return checkedValue;
        }

        /// <summary>
        /// Derives a coding's coded invalid value from its physical invalid value. For a linear
        /// conversion it inverts phys = N0 + N1 * coded. For any other conversion type it returns
        /// the physical invalid value as text.
        /// </summary>
        private object CalculateCodedInvalidValueFromPhysicalInvalidValue(IElement coding)
        {

            double physN0 = 0;
            double physN1 = 0;
            double physInvalidval = 0;
            object codedInvalidValue = null;
            bool ret;

            EDataTypes CodedDataType = (EDataTypes)coding.GetParameter("CodedDataType").Value;

            ECodedToPhysConversionType CodedToPhysConversionType = (ECodedToPhysConversionType)coding.GetParameter("CodedToPhysConversionType").Value;

            uint codedBitLength = Convert.ToUInt32(coding.GetParameter("CodedBitLength").Value, formatProvider);



            if (CodedToPhysConversionType == ECodedToPhysConversionType.Lin)
            {
                // If N0, N1 or PhysInvalidValue fails to parse, the result stays null; the nesting
                // stops at the first failure.
                ret = double.TryParse(coding.GetParameter("N0").Value.ToString(), System.Globalization.NumberStyles.Float, formatProvider, out physN0);
                if (ret)
                {
                    ret = double.TryParse(coding.GetParameter("N1").Value.ToString(), System.Globalization.NumberStyles.Float, formatProvider, out physN1);
                    if (ret)
                    {
                        ret = double.TryParse(coding.GetParameter("PhysInvalidValue").Value.ToString(), System.Globalization.NumberStyles.Float, formatProvider, out physInvalidval);
                        if (ret)
                        {
                            if (CodedDataType == EDataTypes.Double || CodedDataType == EDataTypes.Float)
                            {
                                try
                                {
                                    // Float and double codings keep the unrounded quotient.
                                    // Example: with N0 = -40, N1 = 0.5 and a physical invalid
                                    // value of 87.5, the result is (87.5 + 40) / 0.5 = 255.0.
                                    // Double division does not throw, so a zero N1 gives an
                                    // infinity or NaN here rather than an exception.
                                    double temp = (double)(physInvalidval - physN0) / physN1;
                                    codedInvalidValue = temp;
                                }
                                catch
                                {
                                    codedInvalidValue = null;
                                }

                            }
                            else
                            {
                                try
                                {

                                    // Integer codings round the quotient to the nearest integer,
                                    // with midpoints going to the even neighbour (2.5 becomes 2),
                                    // and store it as a decimal. Convert.ToDecimal throws for NaN,
                                    // infinity or a magnitude beyond decimal, and the catch turns
                                    // that into null.
                                    System.Decimal temp = Convert.ToDecimal(Math.Round((physInvalidval - physN0) / physN1), formatProvider);
                                    codedInvalidValue = temp;
                                }
                                catch
                                {
                                    codedInvalidValue = null;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // This branch returns a string while the linear branch returns a number, so the
                // result's type depends on the conversion type.
                codedInvalidValue = coding.GetParameter("PhysInvalidValue").Value.ToString();
            }

            return codedInvalidValue;

        }

        /// <summary>
        /// Mirrors a bit index inside its byte: bit k of a byte becomes bit 7 - k and the byte
        /// offset stays the same. This converts between sawtooth and monotone bit numbering in
        /// either direction. Example: 10 is bit 2 of byte 1, so 8 + (8 - 3) = 13, and 13 maps back
        /// to 10.
        /// </summary>
        private UInt32 ConvertSawtoothVSMonotone(UInt32 positionToBeConverted)
        {

            UInt32 tempPosition = (positionToBeConverted - (positionToBeConverted % 8)) + (8 - ((positionToBeConverted % 8) + 1));

            return tempPosition;
        }

        /// <summary>
        /// Turns an element's position inside a signal group into a position in the enclosing
        /// frame, with shiftPosition as the group's own position. When the element's endianness is
        /// the one the policy leaves unchanged (big endian under Motorola, little endian under
        /// Intel), the two offsets are simply added, whatever the group's endianness. In the
        /// crossed case the position changes only when ConsiderSignalGroup is true.
        /// </summary>
        private void CalculateAbsolutePosition(ref UInt32 positionToBeCorrected, UInt32 elementLength, EEndianessType elementEndianess, UInt32 shiftPosition,
                                                EEndianessType signalGroupEndianess, UInt32 signalGroupLength, bool ConsiderSignalGroup)
        {
            // The policy is read from the first Model child of the root on every call, so a Model
            // element must exist. An unknown policy leaves the position unchanged.
            EBitCountingPolicyType bitCountingPolicyType = (EBitCountingPolicyType)m_ECUNetworkData.GetRootElement().GetChilds(EElementType.Model)[0].GetParameter("BitCountingPolicy").Value;

            switch (bitCountingPolicyType)
            {
                case EBitCountingPolicyType.Motorola:
                    switch (signalGroupEndianess)
                    {
                        case EEndianessType.BigEndian:
                            switch (elementEndianess)
                            {
                                case EEndianessType.BigEndian:
                                    positionToBeCorrected = shiftPosition + positionToBeCorrected;
                                    break;
                                case EEndianessType.LittleEndian:
                                    // korrekt start postion to be corrected: 

                                    if (ConsiderSignalGroup)
                                    {
                                        // shiftPosition is a by-value copy, so normalizing it here
                                        // does not alter the caller's value. The element's highest
                                        // bit, shift + start + length - 1, is mirrored back to
                                        // sawtooth numbering.
                                        CorrectStartBitPosition(ref shiftPosition, signalGroupLength, signalGroupEndianess);
                                        CorrectStartBitPosition(ref positionToBeCorrected, elementLength, elementEndianess);
                                        positionToBeCorrected = ConvertSawtoothVSMonotone(shiftPosition + positionToBeCorrected + elementLength - 1);
                                    }
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case EEndianessType.LittleEndian:
                            switch (elementEndianess)
                            {
                                case EEndianessType.BigEndian:
                                    positionToBeCorrected = shiftPosition + positionToBeCorrected;
                                    break;
                                case EEndianessType.LittleEndian:
                                    // Same handling as for a big-endian group; the group's
                                    // endianness matters only through how CorrectStartBitPosition
                                    // normalizes shiftPosition.
                                    if (ConsiderSignalGroup)
                                    {
                                        CorrectStartBitPosition(ref shiftPosition, signalGroupLength, signalGroupEndianess);
                                        CorrectStartBitPosition(ref positionToBeCorrected, elementLength, elementEndianess);
                                        positionToBeCorrected = ConvertSawtoothVSMonotone(shiftPosition + positionToBeCorrected + elementLength - 1);
                                    }
                                    break;
                                default:
                                    break;

                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case EBitCountingPolicyType.Intel:
                    switch (signalGroupEndianess)
                    {
                        case EEndianessType.BigEndian:
                            switch (elementEndianess)
                            {
                                case EEndianessType.BigEndian:
                                    if (ConsiderSignalGroup)
                                    {
                                        CorrectStartBitPosition(ref shiftPosition, signalGroupLength, signalGroupEndianess);
                                        CorrectStartBitPosition(ref positionToBeCorrected, elementLength, elementEndianess);
                                        positionToBeCorrected = ConvertSawtoothVSMonotone(shiftPosition + positionToBeCorrected + elementLength - 1);
                                    }
                                    break;

                                case EEndianessType.LittleEndian:
                                    positionToBeCorrected = positionToBeCorrected + shiftPosition;
                                    break;
                                default:
                                    break;

                            }
                            break;
                        case EEndianessType.LittleEndian:
                            switch (elementEndianess)
                            {
                                case EEndianessType.BigEndian:
                                    if (ConsiderSignalGroup)
                                    {
                                        // Example: group start 16 is little endian and stays 16.
                                        // Element start 8 with length 4 normalizes to 12. Then 16
                                        // + 12 + 4 - 1 = 31, which mirrors to 24.
                                        CorrectStartBitPosition(ref shiftPosition, signalGroupLength, signalGroupEndianess);
                                        CorrectStartBitPosition(ref positionToBeCorrected, elementLength, elementEndianess);
                                        positionToBeCorrected = ConvertSawtoothVSMonotone(shiftPosition + positionToBeCorrected + elementLength - 1);
                                    }
                                    break;
                                case EEndianessType.LittleEndian:
                                    positionToBeCorrected = positionToBeCorrected + shiftPosition;
                                    break;

                                default:

                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                    break;

                default:

                    break;

            }




        }

        /// <summary>
        /// Normalizes a start bit position in place for the model's bit counting policy. When the
        /// endianness matches the policy (big under Motorola, little under Intel), the position is
        /// kept. In the crossed case it is mirrored within its byte and then moved back by length -
        /// 1.
        /// </summary>
        private void CorrectStartBitPosition(ref uint positionToBeCorrected, uint elementLength, EEndianessType endianes)
        {

            EBitCountingPolicyType bitCountingPolicyType = (EBitCountingPolicyType)m_ECUNetworkData.GetRootElement().GetChilds(EElementType.Model)[0].GetParameter("BitCountingPolicy").Value;

            switch (bitCountingPolicyType)
            {
                case EBitCountingPolicyType.Motorola:
                    switch (endianes)
                    {
                        case EEndianessType.BigEndian:
                            break;
                        case EEndianessType.LittleEndian:
                            positionToBeCorrected = ConvertSawtoothVSMonotone(positionToBeCorrected) - elementLength + 1;
                            break;
                        default:
                            break;
                    }
                    break;
                case EBitCountingPolicyType.Intel:
                    switch (endianes)
                    {
                        case EEndianessType.BigEndian:
                            // Example: position 8 with length 4 mirrors to 15, then 15 - 4 + 1 =
                            // 12, so the element covers bits 12 to 15.
                            positionToBeCorrected = ConvertSawtoothVSMonotone(positionToBeCorrected) - elementLength + 1;
                            break;

                        case EEndianessType.LittleEndian:
                            break;

                        default:
                            break;
                    }
                    break;

                default:
                    break;


            }

        }

        #endregion Common Methods



    }
}
