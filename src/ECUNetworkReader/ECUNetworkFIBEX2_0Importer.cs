/*
 * Reads a FIBEX XML description of a FlexRay network and builds bus and channel elements with
 * their timing parameters in an element data structure. Structural problems are reported through
 * the message callback and then raise InvalidDataException. ExploreBus requires exactly one
 * FlexRay cluster and exactly one channel reference. It copies the cluster's child values into
 * named bus parameters, connects root to bus to channel, and stores the channel's frame
 * triggerings by ID in a shared dictionary. Helper converters map ASAM data type names,
 * computation method names and interval type attributes to enums. ExploreConstr copies a valid
 * range and a single invalid value from a constraint block onto a coding element. All numeric text
 * is parsed with the en-US culture held in formatProvider.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;

using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
  internal partial class ECUNetworkFIBEX2_0Importer : ECUNetworkFileReaderWorker
  {
    /// <summary>
    /// Root of the loaded document and the prefix map used by every XPath query here. Both must be
    /// set before ExploreBus runs, and the map must bind the fx and xsi prefixes or the queries
    /// throw.
    /// </summary>
    private XmlElement m_XmlRoot;
    private XmlNamespaceManager m_XmlNamespaceManager;
    private XmlDocument FibexDoc;
    private IDataStructureSuperUser m_ECUNetworkData;
    private IElementSuperUser Root;
    /// <summary>
    /// Shared scratch buffer for building XPath strings; its Length is reset to 0 before each use
    /// so earlier text does not end up in a new query.
    /// </summary>
    private StringBuilder StringBld;
    private Dictionary<string, XmlNode> SignalDictionary;
    /// <summary>
    /// Frame triggering nodes of the imported channel, keyed by their trimmed ID attribute;
    /// Dictionary.Add throws ArgumentException if two triggerings share an ID.
    /// </summary>
    private Dictionary<string, XmlNode> FrameTriggeringDictionary;
    private Dictionary<string, XmlNode> SubFramesDictionary;
    private Dictionary<string, XmlNode> CodingDictionary;
    private Dictionary<string, XmlNode> UnitDictionary;
    private Dictionary<string, XmlNode> SignalInstanceDictionary;
    private Dictionary<string, XmlNode> SignalGroupDictionary;
    private Dictionary<string, XmlNode> FrameDictionary;
    private Dictionary<string, XmlNode> FctnInputPortDictionary;
    private IFormatProvider formatProvider;

    public ECUNetworkFIBEX2_0Importer(SendMessage sendMessage) : base(sendMessage)
    {
      FibexDoc = new XmlDocument();

      StringBld = new StringBuilder();
      SignalDictionary = new Dictionary<string, XmlNode>();
      FrameTriggeringDictionary = new Dictionary<string, XmlNode>();
      SubFramesDictionary = new Dictionary<string, XmlNode>();
      CodingDictionary = new Dictionary<string, XmlNode>();
      UnitDictionary = new Dictionary<string, XmlNode>();
      SignalInstanceDictionary = new Dictionary<string, XmlNode>();
      FrameDictionary = new Dictionary<string, XmlNode>();
      SignalGroupDictionary = new Dictionary<string, XmlNode>();
      FctnInputPortDictionary = new Dictionary<string, XmlNode>();

      // Fixed en-US culture, so numeric text such as "0.1" parses with a dot decimal separator
      // whatever the machine's culture settings are.
      formatProvider = CultureInfo.GetCultureInfo("en-US");
    }

    public FIBEXPlusImporter m_FIBEXPlusImporter;

    /// <summary>
    /// Finds exactly one cluster, creates the bus and fills its parameters from the cluster's
    /// children, and connects the bus under the root. It then resolves the single channel reference
    /// to a CHANNEL element, indexes that channel's frame triggerings, and creates and checks the
    /// channel. Structural errors send a message and throw InvalidDataException; malformed numbers
    /// throw from Convert.
    /// </summary>
    private void ExploreBus()
    {
      IElementSuperUser pBus;
      IElementSuperUser pCh;
      XmlNode pBusNd;
      XmlNode pChNd;

      XmlNodeList ChNdRefs;
      XmlNodeList BusNds;

      // The '//' search matches FlexRay clusters anywhere in the document; clusters with another
      // xsi:type value are not counted toward the one-cluster rule.
      BusNds = m_XmlRoot.SelectNodes("//fx:CLUSTER[@xsi:type = 'flexray:CLUSTER-TYPE']", m_XmlNamespaceManager);

      if(BusNds.Count == 0)
      {
        m_SendMessage(MessageIDList.SK803, MessagePriority.ERROR, this, null);
        throw new InvalidDataException();
      }

      if(BusNds.Count > 1)
      {
        m_SendMessage(MessageIDList.SK804, MessagePriority.ERROR, this, null);
        throw new InvalidDataException();
      }

      pBusNd = BusNds[0];

      pBus = m_ECUNetworkData.CreateElement(pBusNd.Attributes["ID"].InnerText.Trim(), EElementType.eBus);
      pBus.GetParameter("FibexId").Value = pBusNd.Attributes["ID"].InnerText.Trim();

      ExploreXmlCommonElementDetails(pBusNd.FirstChild, pBus);

      foreach(XmlNode pNd in pBusNd.ChildNodes)
      {
        // Skips children whose trimmed text is empty, such as whitespace or empty elements, so the
        // conversions below never see an empty string; a WAKE-UP element is skipped too when all
        // its sub-elements are empty.
        if(pNd.InnerText.Trim().Length == 0)
          continue;

        // Matching is on the local name only and is case-sensitive; unknown child names are
        // ignored, and a repeated name overwrites the earlier value.
        switch(pNd.LocalName)
        {
          case "SHORT-NAME":
            {
              pBus.GetParameter("ShortName").Value = pNd.InnerText.Trim();
              break;
            }
          case "BIT-COUNTING-POLICY":
            {
              // Only MONOTONE, in any letter case, gives the monotonous policy; any other
              // non-empty text falls back to static.
              if(pNd.InnerText.Trim().ToUpper().Equals("MONOTONE"))
                pBus.GetParameter("BitCountingPolicy").Value = EBitCountingPolicyType.eMonotonous;
              else
                pBus.GetParameter("BitCountingPolicy").Value = EBitCountingPolicyType.eStatic;

              break;
            }
          case "SPEED":
            {
              // The file gives the speed in bit/s and the parameter stores Mbit/s, so "10000000"
              // becomes 10.0.
              double Speed = Convert.ToDouble(pNd.InnerText.Trim(), formatProvider) / 1000000;
              pBus.GetParameter("Speed").Value = Speed;
              break;
            }
          case "BIT":
            {
              double BitLen = Convert.ToDouble(pNd.InnerText.Trim(), formatProvider);
              pBus.GetParameter("gdBit").Value = BitLen;

              // Exact floating-point check that the bit time equals the reciprocal of the Speed
              // parameter: with SPEED 10000000 the stored speed is 10.0, so BIT must be 0.1. Speed
              // is read as it stands at this point, so SPEED has to come before BIT in document
              // order to be compared with the file's own speed.
              if (BitLen != 1.0 / Convert.ToDouble(pBus.GetParameter("Speed").Value, formatProvider))
              {
                m_SendMessage(MessageIDList.SK828, MessagePriority.ERROR, this, null);
                throw new InvalidDataException();
              }
              break;
            }
          case "MACROTICK":
            {


              pBus.GetParameter("gdMacrotick").Value = Convert.ToDouble(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "N-I-T":
            {

              // Convert.ToUInt32 throws FormatException for non-numeric text and OverflowException
              // for negative or too-large values; this holds for every unsigned parameter in this
              // switch.
              pBus.GetParameter("gdNIT").Value = Convert.ToUInt32(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "COLD-START-ATTEMPTS":
            {

              pBus.GetParameter("gColdStartAttempts").Value = Convert.ToUInt32(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "ACTION-POINT-OFFSET":
            {

              pBus.GetParameter("gdActionPointOffset").Value = Convert.ToUInt32(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "DYNAMIC-SLOT-IDLE-PHASE":
            {

              pBus.GetParameter("gdDynamicSlotIdlePhase").Value = Convert.ToUInt32(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "MINISLOT":
            {

              pBus.GetParameter("gdMinislot").Value = Convert.ToUInt32(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "NUMBER-OF-MINISLOTS":
            {

              pBus.GetParameter("gNumberOfMinislots").Value = Convert.ToUInt32(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "MINISLOT-ACTION-POINT-OFFSET":
            {

              pBus.GetParameter("gdMinislotActionPointOffset").Value = Convert.ToUInt32(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "STATIC-SLOT":
            {

              pBus.GetParameter("gdStaticSlot").Value = Convert.ToUInt32(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "SYMBOL-WINDOW":
            {

              pBus.GetParameter("gdSymbolWindow").Value = Convert.ToUInt32(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "T-S-S-TRANSMITTER":
            {
              pBus.GetParameter("gdTSSTransmitter").Value = Convert.ToUInt32(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "WAKE-UP":
            {
              // WAKE-UP holds nested elements, each mapped to its own wake-up symbol parameter;
              // unknown names inside it are ignored.
              foreach(XmlNode pChNWakeNd in pNd.ChildNodes)
              {
                switch(pChNWakeNd.LocalName)
                {
                  case "WAKE-UP-SYMBOL-RX-IDLE":
                    {
                      pBus.GetParameter("gdWakeupSymbolRxIdle").Value = Convert.ToUInt32(pChNWakeNd.InnerText.Trim(), formatProvider);
                      break;
                    }
                  case "WAKE-UP-SYMBOL-RX-LOW":
                    {
                      pBus.GetParameter("gdWakeupSymbolRxLow").Value = Convert.ToUInt32(pChNWakeNd.InnerText.Trim(), formatProvider);
                      break;
                    }
                  case "WAKE-UP-SYMBOL-RX-WINDOW":
                    {
                      pBus.GetParameter("gdWakeupSymbolRxWindow").Value = Convert.ToUInt32(pChNWakeNd.InnerText.Trim(), formatProvider);
                      break;
                    }
                  case "WAKE-UP-SYMBOL-TX-IDLE":
                    {
                      pBus.GetParameter("gdWakeupSymbolTxIdle").Value = Convert.ToUInt32(pChNWakeNd.InnerText.Trim(), formatProvider);
                      break;
                    }
                  case "WAKE-UP-SYMBOL-TX-LOW":
                    {
                      pBus.GetParameter("gdWakeupSymbolTxLow").Value = Convert.ToUInt32(pChNWakeNd.InnerText.Trim(), formatProvider);
                      break;
                    }
                }
              }
              break;
            }
          case "CAS-RX-LOW-MAX":
            {
              pBus.GetParameter("gdCASRxLowMax").Value = Convert.ToUInt32(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "MACRO-PER-CYCLE":
            {
              pBus.GetParameter("gMacroPerCycle").Value = Convert.ToUInt32(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "MAX-WITHOUT-CLOCK-CORRECTION-PASSIVE":
            {
              pBus.GetParameter("gMaxWithoutClockCorrectionPassive").Value = Convert.ToUInt32(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "MAX-WITHOUT-CLOCK-CORRECTION-FATAL":
            {
              pBus.GetParameter("gMaxWithoutClockCorrectionFatal").Value = Convert.ToUInt32(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "NETWORK-MANAGEMENT-VECTOR-LENGTH":
            {
              pBus.GetParameter("gNetworkManagementVectorLength").Value = Convert.ToUInt32(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "NUMBER-OF-STATIC-SLOTS":
            {
              pBus.GetParameter("gNumberOfStaticSlots").Value = Convert.ToUInt32(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "OFFSET-CORRECTION-START":
            {
              pBus.GetParameter("gOffsetCorrectionStart").Value = Convert.ToUInt32(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "PAYLOAD-LENGTH-STATIC":
            {
              pBus.GetParameter("gPayloadLengthStatic").Value = Convert.ToUInt32(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "SYNC-NODE-MAX":
            {
              pBus.GetParameter("gSyncNodeMax").Value = Convert.ToUInt32(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          
          case "SAMPLE-CLOCK-PERIOD":
            {
              pBus.GetParameter("gdSampleClockPeriod").Value = Convert.ToDouble(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "MEDIUM":
            {
              pBus.GetParameter("PhysicalLayer").Value = Convert.ToString(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "NUMBER-OF-CYCLES":
            {
              // Parsed as a signed Int32, unlike the unsigned counts above, so a negative cycle
              // count passes the conversion.
              pBus.GetParameter("NumberOfCycles").Value = Convert.ToInt32(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "CYCLE":
            {
              pBus.GetParameter("gdCycle").Value = Convert.ToDouble(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "LISTEN-NOISE":
            {
              pBus.GetParameter("gListenNoise").Value = Convert.ToUInt32(pNd.InnerText.Trim(), formatProvider);
              break;
            }
          case "MACRO-INITIAL-OFFSET":
            {
              pBus.GetParameter("gMacroInitialOffset").Value = Convert.ToUInt32(pNd.InnerText.Trim(), formatProvider);
              break;
            }
        }
      }

      // The bus is attached under the root element only after all its parameters are set; the
      // channel is attached under the bus further down.
      m_ECUNetworkData.ConnectElements(m_ECUNetworkData.GetRootElement().Id, pBus.Id);

      // The cluster must reference exactly one channel; zero references and several references
      // both abort the import.
      ChNdRefs = pBusNd.SelectNodes("./fx:CHANNEL-REFS/fx:CHANNEL-REF", m_XmlNamespaceManager);

      if(ChNdRefs.Count == 0)
      {
        m_SendMessage(MessageIDList.SK805, MessagePriority.ERROR, this, null);
        throw new InvalidDataException();
      }

      if(ChNdRefs.Count > 1)
      {
        m_SendMessage(MessageIDList.SK806, MessagePriority.ERROR, this, null);
        throw new InvalidDataException();
      }

      pChNd = ChNdRefs[0];

      // Clears the shared buffer before composing the channel lookup, e.g. ID-REF " ch1 " yields
      // CHANNEL[normalize-space(@ID) = 'ch1'], which also matches an ID attribute with surrounding
      // spaces.
      StringBld.Length = 0;

      StringBld.Append("/fx:FIBEX/fx:ELEMENTS/fx:CHANNELS/fx:CHANNEL[normalize-space(@ID) = '");
      StringBld.Append(pChNd.Attributes["ID-REF"].InnerText.Trim());
      StringBld.Append("']");
      
      pChNd = m_XmlRoot.SelectSingleNode(StringBld.ToString(), m_XmlNamespaceManager);

      // No CHANNEL with that ID under /FIBEX/ELEMENTS/CHANNELS aborts the import.
      if(pChNd == null)
      {
        m_SendMessage(MessageIDList.SK824, MessagePriority.ERROR, this, null);
        throw new InvalidDataException();
      }

      {
        // Each FRAME-TRIGGERING directly under the channel's FRAME-TRIGGERINGS is stored by its
        // trimmed ID. The ID attribute must exist, since a missing one makes the indexer return
        // null and the Value access throw NullReferenceException.
        foreach(XmlNode pTriggering in pChNd.SelectNodes("./fx:FRAME-TRIGGERINGS/fx:FRAME-TRIGGERING",
                                                          m_XmlNamespaceManager))
        {
          FrameTriggeringDictionary.Add(pTriggering.Attributes["ID"].Value.Trim(), pTriggering);
        }
      }

      {
        // The channel element is created and connected to the bus before its xsi:type is checked;
        // the SK836 message carries this new channel's Id.
        pCh = m_ECUNetworkData.CreateElement(pChNd.Attributes["ID"].InnerText.Trim(), EElementType.eChannel);
        pCh.GetParameter("FibexId").Value = pChNd.Attributes["ID"].InnerText.Trim();
        m_ECUNetworkData.ConnectElements(pBus.Id, pCh.Id);

        // The xsi:type attribute is looked up by namespace URI rather than by prefix; a missing
        // attribute and any value other than flexray:CHANNEL-TYPE both raise SK836.
        if (pChNd.Attributes.GetNamedItem("type", "http://www.w3.org/2001/XMLSchema-instance")  != null)
        {
          if(pChNd.Attributes.GetNamedItem("type", "http://www.w3.org/2001/XMLSchema-instance").InnerText.Trim() != "flexray:CHANNEL-TYPE")
          {
            m_SendMessage(MessageIDList.SK836, MessagePriority.ERROR, this, new object[] { pCh.Id.ToString() });
            throw new InvalidDataException();
          }
        }
        else
        {
          m_SendMessage(MessageIDList.SK836, MessagePriority.ERROR, this, new object[] { pCh.Id.ToString() });
          throw new InvalidDataException();
        }

        ExploreXmlCommonElementDetails(pChNd.FirstChild, pCh);

        // Takes the channel's last child node as the channel name. Convert.ToChar needs exactly
        // one character after trimming, so "A" works while "AB" or an empty string throws
        // FormatException.
        pCh.GetParameter("FlexRayChannelName").Value = Convert.ToChar(pChNd.LastChild.InnerText.Trim(), formatProvider);
      }
    }

    /// <summary>
    /// Maps an ASAM base data type name to EDataTypes after trimming, with case-sensitive matching.
    /// A_UNICODE2STRING, A_BYTEFIELD, A_BITFIELD and any unlisted name all map to eBITFIELD, while
    /// OTHER maps to eUNICODESTRING.
    /// </summary>
    private EDataTypes ConvertASAMtodSPACEDataType(string ASAMDataType)
    {
      EDataTypes DataType;

      switch(ASAMDataType.Trim())
      {
        case "A_UINT8":
          { DataType = EDataTypes.eUINT8; break; }
        case "A_INT8":
          { DataType = EDataTypes.eINT8; break; }
        case "A_UINT16":
          { DataType = EDataTypes.eUINT16; break; }
        case "A_INT16":
          { DataType = EDataTypes.eINT16; break; }
        case "A_UINT32":
          { DataType = EDataTypes.eUINT32; break; }
        case "A_INT32":
          { DataType = EDataTypes.eINT32; break; }
        case "A_UINT64":
          { DataType = EDataTypes.eUINT64; break; }
        case "A_INT64":
          { DataType = EDataTypes.eINT64; break; }
        case "A_FLOAT32":
          { DataType = EDataTypes.eFLOAT32; break; }
        case "A_FLOAT64":
          { DataType = EDataTypes.eFLOAT64; break; }
        case "A_ASCIISTRING":
          { DataType = EDataTypes.eASCIISTRING; break; }
        case "A_UNICODE2STRING":
          { DataType = EDataTypes.eBITFIELD; break; }

        case "A_BYTEFIELD":
          { DataType = EDataTypes.eBITFIELD; break; }
        case "A_BITFIELD":
          { DataType = EDataTypes.eBITFIELD; break; }
        case "OTHER":
          {DataType = EDataTypes.eUNICODESTRING; break;}

        default:
          {
             DataType = EDataTypes.eBITFIELD; break; 
          }
      }

      return DataType;
    }

    /// <summary>
    /// Maps a computation method category to a coded-to-physical conversion type after trimming.
    /// IDENTICAL, LINEAR, TEXTTABLE and SCALE-LINEAR-TEXTTABLE get their own types; SCALE-LINEAR,
    /// TAB-NOINTP, FORMULA and any unlisted text, including a different letter case, become
    /// eFormulaInverse.
    /// </summary>
    private ECodedToPhysConversionType ConvertCompuMethod(string compuMethod)
    {
      ECodedToPhysConversionType ConversionType;

      switch(compuMethod.Trim())
      {
        case "IDENTICAL":
          {ConversionType = ECodedToPhysConversionType.eIdentical; break;}

        case "LINEAR":
          {ConversionType = ECodedToPhysConversionType.eLinear; break;}
        case "SCALE-LINEAR":
          {ConversionType = ECodedToPhysConversionType.eFormulaInverse; break;}

        case "TEXTTABLE":
          {ConversionType = ECodedToPhysConversionType.eTextTable; break;}

        case "TAB-NOINTP":
          {ConversionType = ECodedToPhysConversionType.eFormulaInverse; break;}
        case "FORMULA":
          {ConversionType = ECodedToPhysConversionType.eFormulaInverse; break;}

        case "SCALE-LINEAR-TEXTTABLE":
          {ConversionType = ECodedToPhysConversionType.eScaleLinearText; break;}

        default:
          {ConversionType = ECodedToPhysConversionType.eFormulaInverse; break;}

      }

      return ConversionType;
    }

    /// <summary>
    /// Reads the INTERVAL-TYPE attribute of a limit node: OPEN, CLOSED and INFINITE map to their
    /// enum values, while any other value throws InvalidDataException without sending a message
    /// first. Limit must be an element, because other node kinds have a null Attributes collection.
    /// </summary>
    private EIntervalType ConvertXmlLimitIntervalType(XmlNode Limit)
    {
      EIntervalType limit;

      if (Limit.Attributes["INTERVAL-TYPE"] != null)
      {
        switch (Limit.Attributes["INTERVAL-TYPE"].Value.Trim())
        {
          case "OPEN":
            limit = EIntervalType.eOpenInterval;
            break;
          case "CLOSED":
            limit = EIntervalType.eClosedInterval;
            break;
          case "INFINITE":
            limit = EIntervalType.eInfiniteInterval;
            break;
          default:
            throw new InvalidDataException();
        }
      }
      else
        limit = EIntervalType.eClosedInterval; //не задан - значит Closed:
      return limit;
    }

    /// <summary>
    /// Copies one PHYS-CONSTRS or INTERNAL-CONSTRS block onto a coding element. The first VALID
    /// item sets the min and max with their interval types, and the first NOT-VALID item sets a
    /// single invalid value. InvalidValueCorrectness records whether that invalid value was
    /// accepted. The block's local name selects the physical or coded parameters, and repeated
    /// items are warned about and clear what was set.
    /// </summary>
    private void ExploreConstr(XmlNode constrs, IElementSuperUser coding, ECodedToPhysConversionType codedToPhysConversionType)
    {
      // Per-call flags that make only the first NOT-VALID item and the first VALID item count;
      // later items fall into the duplicate handling.
      bool bInvalidValuesSet = false;
      bool bMinMaxSet = false;

      foreach (XmlNode pItem in constrs.ChildNodes)
      {
        // Items without a VALIDITY attribute, or with a value other than VALID or NOT-VALID, are
        // ignored.
        if (pItem.Attributes["VALIDITY"] != null)
        {
          // Invalid value 
          if (pItem.Attributes["VALIDITY"].Value.Trim() == "NOT-VALID")
          {
            // A second NOT-VALID item clears this block's invalid value and marks it incorrect,
            // even when the first item had been accepted; a third or later item does the same.
            if (bInvalidValuesSet == true)
            {
              //сообщаем, что игнорируем повторное значение
              m_SendMessage(MessageIDList.SK821, MessagePriority.WARNING, this, new object[] { coding.Id.ToString() });
              //сбрасываем таблицу до начального состояния
              coding.GetParameter("InvalidValueCorrectness").Value = false;
              if (constrs.LocalName == "PHYS-CONSTRS")
              {
                coding.GetParameter("PhysInvalidValue").Value = null;
              }
              else if (constrs.LocalName == "INTERNAL-CONSTRS")
              {
                coding.GetParameter("CodedInvalidValue").Value = null;
              }
            }
            else
            {
              bInvalidValuesSet = true;
              // An empty NOT-VALID item only warns; unlike the cases below, it leaves the
              // parameters unchanged.
              if (!pItem.HasChildNodes)
              {
                //<PHYS-CONSTR VALIDITY="NOT-VALID"></PHYS-CONSTR> - no valid values defined
                m_SendMessage(MessageIDList.SK808, MessagePriority.WARNING, this, new object[] { coding.Id.ToString() });
              }
              else if (pItem.FirstChild.LocalName == pItem.LastChild.LocalName)
              {
                //<PHYS-CONSTR VALIDITY="NOT-VALID">
                //<VT>922337202</VT>
                //<VT>922337202</VT>
                //</PHYS-CONSTR>
                //предупреждение, что игнорируется
                m_SendMessage(MessageIDList.SK808, MessagePriority.WARNING, this, new object[] { coding.Id.ToString() });
                //сбрасываем таблицу до начального состояния
                coding.GetParameter("InvalidValueCorrectness").Value = false;
                if (constrs.LocalName == "PHYS-CONSTRS")
                {
                  coding.GetParameter("PhysInvalidValue").Value = null;
                }
                else if (constrs.LocalName == "INTERNAL-CONSTRS")
                {
                  coding.GetParameter("CodedInvalidValue").Value = null;
                }
              }
              else if (pItem.FirstChild.InnerText.Trim() != pItem.LastChild.InnerText.Trim())
              {
                //<PHYS-CONSTR VALIDITY="NOT-VALID">
                //<VT>922337202</VT>
                //<VT>922337201</VT>
                //</PHYS-CONSTR>
                //предупреждение, что игнорируется 
                m_SendMessage(MessageIDList.SK837, MessagePriority.WARNING, this, new object[] { coding.Id.ToString() });
                //сбрасываем таблицу до начального состояния
                coding.GetParameter("InvalidValueCorrectness").Value = false;
                if (constrs.LocalName == "PHYS-CONSTRS")
                {
                  coding.GetParameter("PhysInvalidValue").Value = null;
                }
                else if (constrs.LocalName == "INTERNAL-CONSTRS")
                {
                  coding.GetParameter("CodedInvalidValue").Value = null;
                }
              }
              else 
              {
                //условие валидности
                if (constrs.LocalName == "PHYS-CONSTRS")
                {
                  coding.GetParameter("PhysInvalidValue").Value = pItem.FirstChild.InnerText.Trim();
                }
                else if (constrs.LocalName == "INTERNAL-CONSTRS")
                {
                  coding.GetParameter("CodedInvalidValue").Value = pItem.FirstChild.InnerText.Trim();
                }

                //не может быть задано явно Open или Infinite
                if (ConvertXmlLimitIntervalType(pItem.FirstChild) != EIntervalType.eClosedInterval ||
                    ConvertXmlLimitIntervalType(pItem.LastChild) != EIntervalType.eClosedInterval)
                {
                  //<PHYS-CONSTR VALIDITY="NOT-VALID">
                  //<VT>12345678900</VT>
                  //<VT INTERVAL-TYPE="CLOSED">12345678900</VT>
                  //</PHYS-CONSTR>
                  // в инвалидном значении не может быть бесконечности
                  m_SendMessage(MessageIDList.InvalidInvalidValueOpenInf, MessagePriority.WARNING, this, new object[] { coding.Id.ToString() });
                  //сбрасываем таблицу до начального состояния
                  coding.GetParameter("InvalidValueCorrectness").Value = false;
                  coding.GetParameter("PhysInvalidValue").Value = null;
                  coding.GetParameter("CodedInvalidValue").Value = null;
                }
                else //все нормально, таблицу обновляем
                {
                  coding.GetParameter("InvalidValueCorrectness").Value = true;
                }
              }
            }
          }
          // Valid condition 
          if (pItem.Attributes["VALIDITY"].Value.Trim() == "VALID")
          {
            // A second VALID item nulls the min and max on this block's side; the interval-type
            // parameters keep their earlier values.
            if (bMinMaxSet == true)
            {
              //сообщаем, что игнорируем повторное значение
              m_SendMessage(MessageIDList.SK841, MessagePriority.WARNING, this, new object[] { coding.Id.ToString() });
              //сбрасываем таблицу до начального состояния
              if (constrs.LocalName == "PHYS-CONSTRS")
              {
                coding.GetParameter("PhysicalMaxValue").Value = null;
                coding.GetParameter("PhysicalMinValue").Value = null;
              }
              else if (constrs.LocalName == "INTERNAL-CONSTRS")
              {
                coding.GetParameter("CodedMaxValue").Value = null;
                coding.GetParameter("CodedMinValue").Value = null;
              }
            }
            else
            {
              // Each child is cast to XmlElement, so only element children are allowed here.
              // Children other than LOWER-LIMIT and UPPER-LIMIT are skipped, and a missing limit
              // leaves that bound as it was.
              foreach (XmlElement pLimit in pItem.ChildNodes)
              {
                if (pLimit.LocalName == "LOWER-LIMIT")
                {
                  if (constrs.LocalName == "PHYS-CONSTRS")
                  {
                    coding.GetParameter("PhysicalMinValue").Value = pLimit.InnerText.Trim();
                    coding.GetParameter("PhysicalMinValueIntervalType").Value = ConvertXmlLimitIntervalType(pLimit);
                  }
                  else if (constrs.LocalName == "INTERNAL-CONSTRS")
                  {
                    coding.GetParameter("CodedMinValue").Value = pLimit.InnerText.Trim();
                    coding.GetParameter("CodedMinValueIntervalType").Value = ConvertXmlLimitIntervalType(pLimit);
                  }
                }
                if (pLimit.LocalName == "UPPER-LIMIT")
                {
                  if (constrs.LocalName == "PHYS-CONSTRS")
                  {
                    coding.GetParameter("PhysicalMaxValue").Value = pLimit.InnerText.Trim();
                    coding.GetParameter("PhysicalMaxValueIntervalType").Value = ConvertXmlLimitIntervalType(pLimit);
                  }
                  else if (constrs.LocalName == "INTERNAL-CONSTRS")
                  {
                    coding.GetParameter("CodedMaxValue").Value = pLimit.InnerText.Trim();
                    coding.GetParameter("CodedMaxValueIntervalType").Value = ConvertXmlLimitIntervalType(pLimit);
                  }
                }
              }
              // Set after the loop, so an item with no limit children still counts as the first
              // VALID item and makes any later VALID item a duplicate.
              bMinMaxSet = true;
            }
          }
        }
      }
    }
  }
}
