/*
 * Reads FlexRay settings from a FIBEX topology document into model elements by plugging handlers
 * into a shared topology parser. RegisterEvents installs a cluster selector that picks clusters by
 * their xsi:type and subscribes handlers for the cluster list, each cluster, the channel list,
 * each channel and each communication controller. The list handlers allow at most one cluster and
 * at most one channel. The node handlers copy known child elements into named parameters,
 * converting text with the shared m_FormatProvider. Each rejection first reports through
 * m_SendMessage and then throws InvalidDataException, which ends the handler.
 */
using System;
using System.Xml;
using System.IO;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader.FIBEX.FlexRay
{
  /// <summary>
  /// Class that overrides certain operations of the FIBEXTopologyParser in order to react on 
  /// special FlexRay elements, as well as calls to the event registration.
  /// </summary>
  class FIBEXTopologyParserFlexRay : SpecialisedFIBEXParser
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the FIBEXTopologyParserFlexRay class.
    /// </summary>
    public FIBEXTopologyParserFlexRay()
      : base()
    {
    }

    #endregion

    ///<summary>
    /// Registers the events used for this FIBEX-File.
    ///</summary>
    ///<param name="parserInfo">Information for the parsers.</param>
    protected override void RegisterEvents(ParserInformation parserInfo)
    {
      // The cluster list request is assigned with =, so it replaces any selector set before it;
      // the handlers below are added with += and so run alongside any other subscribers of the
      // same events.
      parserInfo.m_FIBEXTopologyParser.GetClusterListRequest = GetFlexRayClusterList;
      parserInfo.m_FIBEXTopologyParser.ClusterListLoadedEvent += ClusterListLoaded;
      parserInfo.m_FIBEXTopologyParser.ClusterLoadedEvent += ClusterLoaded;
      parserInfo.m_FIBEXTopologyParser.ChannelListLoadedEvent += ChannelListLoaded;
      parserInfo.m_FIBEXTopologyParser.ChannelLoadedEvent += ChannelLoaded;
      parserInfo.m_FIBEXTopologyParser.CCLoadedEvent += CCLoaded;
    }

    ///<summary>
    /// Retrieves a list of all clusters that contain FlexRay-CCs.
    ///</summary>
    ///<returns>The list.</returns>
    private XmlNodeList GetFlexRayClusterList()
    {
      // Matches CLUSTER elements at any depth by the value of their xsi:type attribute, so both
      // the fx and xsi prefixes must be bound in m_XmlNamespaceManager for the query to work.
      return m_XmlRoot.SelectNodes("//fx:CLUSTER[@xsi:type = 'flexray:CLUSTER-TYPE']", m_XmlNamespaceManager);
    }

    /// <summary>
    /// Checks for wrong cluster parameters in the FIBEX-file.
    /// </summary>
    public void ClusterListLoaded(XmlNodeList XmlClusterList)
    {
      // Only a single FlexRay cluster is accepted; an empty list and a list of one both pass
      // without any message.
      if (XmlClusterList.Count > 1)
      {
        // The reason is reported through the message channel before the exception is thrown, and
        // the exception itself carries no text.
        m_SendMessage(MessageManager.Interfaces.MessageIDList.TooManyFlexRayClusters, MessageManager.Interfaces.MessagePriority.MP_Error, this, null);
        throw new InvalidDataException();
      }
    }

    ///<summary>
    /// Parses an XmlNode for its FlexRay-Cluster specific features.
    ///</summary>
    ///<param name="XmlCluster">Reference to the XmlNode.</param>
    ///<param name="Cluster">Reference to the object that represents some model object in 
    /// the data storage.</param>
    public void ClusterLoaded(XmlNode XmlCluster, InternalData.Interfaces.IElementSuperUser Cluster)
    {
      // Only direct children are examined, matched by local name so that the namespace prefix
      // plays no part; elements with unknown names fall through the switch and are ignored.
      foreach (XmlNode xmlChild in XmlCluster.ChildNodes)
      {
        // Children whose text is empty or only whitespace are skipped and leave their parameter
        // unchanged. InnerText includes the text of nested elements, so WAKE-UP is skipped only
        // when all of its children are empty.
        if (xmlChild.InnerText.Trim().Length == 0)
          continue;
        switch (xmlChild.LocalName)
        {
          // Bit duration is stored first and then checked, so gdBit keeps the read value even when
          // the check below rejects the file.
          case "BIT":
            Double d;
            d = Convert.ToDouble(xmlChild.InnerText.Trim(), m_FormatProvider);
            Cluster.GetParameter("gdBit").Value = d;
            if(d != (1d/Convert.ToDouble(Cluster.GetParameter("Speed").Value, m_FormatProvider))) {
              m_SendMessage(MessageManager.Interfaces.MessageIDList.InconsistentBitDuration, MessageManager.Interfaces.MessagePriority.MP_Error, this, null);
              throw new InvalidDataException();
            }
            break;
          case "MACROTICK":
            Cluster.GetParameter("gdMacrotick").Value = Convert.ToDouble(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          // Most entries from here on are parsed as UInt32: a negative text such as -1 raises
          // OverflowException and a decimal such as 2.5 raises FormatException, and either one
          // ends the handler without a message being sent.
          case "N-I-T":
            Cluster.GetParameter("gdNIT").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "COLD-START-ATTEMPTS":
            Cluster.GetParameter("gColdStartAttempts").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "ACTION-POINT-OFFSET":
            Cluster.GetParameter("gdActionPointOffset").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "DYNAMIC-SLOT-IDLE-PHASE":
            Cluster.GetParameter("gdDynamicSlotIdlePhase").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "MINISLOT":
            Cluster.GetParameter("gdMinislot").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "NUMBER-OF-MINISLOTS":
            Cluster.GetParameter("gNumberOfMinislots").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "MINISLOT-ACTION-POINT-OFFSET":
            Cluster.GetParameter("gdMinislotActionPointOffset").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "STATIC-SLOT":
            Cluster.GetParameter("gdStaticSlot").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "SYMBOL-WINDOW":
            Cluster.GetParameter("gdSymbolWindow").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "T-S-S-TRANSMITTER":
            Cluster.GetParameter("gdTSSTransmitter").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "WAKE-UP":
            // WAKE-UP holds its values one level deeper. Its children are read without the
            // empty-text check, so an empty child makes Convert.ToUInt32 throw FormatException
            // instead of being skipped.
            foreach (XmlNode xmlWakeUpChild in xmlChild.ChildNodes) 
            {
              switch (xmlWakeUpChild.LocalName)
              {
                case "WAKE-UP-SYMBOL-RX-IDLE":
                  Cluster.GetParameter("gdWakeupSymbolRxIdle").Value = Convert.ToUInt32(xmlWakeUpChild.InnerText.Trim(), m_FormatProvider);
                  break;
                case "WAKE-UP-SYMBOL-RX-LOW":
                  Cluster.GetParameter("gdWakeupSymbolRxLow").Value = Convert.ToUInt32(xmlWakeUpChild.InnerText.Trim(), m_FormatProvider);
                  break;
                case "WAKE-UP-SYMBOL-RX-WINDOW":
                  Cluster.GetParameter("gdWakeupSymbolRxWindow").Value = Convert.ToUInt32(xmlWakeUpChild.InnerText.Trim(), m_FormatProvider);
                  break;
                case "WAKE-UP-SYMBOL-TX-IDLE":
                  Cluster.GetParameter("gdWakeupSymbolTxIdle").Value = Convert.ToUInt32(xmlWakeUpChild.InnerText.Trim(), m_FormatProvider);
                  break;
                case "WAKE-UP-SYMBOL-TX-LOW":
                  Cluster.GetParameter("gdWakeupSymbolTxLow").Value = Convert.ToUInt32(xmlWakeUpChild.InnerText.Trim(), m_FormatProvider);
                  break;
              }
            }
            // This break leaves the outer switch after all the wake-up children have been read.
            break;
          case "CAS-RX-LOW-MAX":
            Cluster.GetParameter("gdCASRxLowMax").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "MACRO-PER-CYCLE":
            Cluster.GetParameter("gMacroPerCycle").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "MAX-WITHOUT-CLOCK-CORRECTION-PASSIVE":
            Cluster.GetParameter("gMaxWithoutClockCorrectionPassive").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "MAX-WITHOUT-CLOCK-CORRECTION-FATAL":
            Cluster.GetParameter("gMaxWithoutClockCorrectionFatal").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "NETWORK-MANAGEMENT-VECTOR-LENGTH":
            Cluster.GetParameter("gNetworkManagementVectorLength").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "NUMBER-OF-STATIC-SLOTS":
            Cluster.GetParameter("gNumberOfStaticSlots").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "OFFSET-CORRECTION-START":
            Cluster.GetParameter("gOffsetCorrectionStart").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "PAYLOAD-LENGTH-STATIC":
            Cluster.GetParameter("gPayloadLengthStatic").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "SYNC-NODE-MAX":
            Cluster.GetParameter("gSyncNodeMax").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "CYCLE":
            // Like MACROTICK and SAMPLE-CLOCK-PERIOD, the cycle length is read as a Double, so
            // fractional values are kept.
            Cluster.GetParameter("gdCycle").Value = Convert.ToDouble(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "LISTEN-NOISE":
            Cluster.GetParameter("gListenNoise").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "MACRO-INITIAL-OFFSET":
            Cluster.GetParameter("gMacroInitialOffset").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "SAMPLE-CLOCK-PERIOD":
            Cluster.GetParameter("gdSampleClockPeriod").Value = Convert.ToDouble(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
        }
      }
    }

    /// <summary>
    /// Checks for wrong channel parameters in the FIBEX-file.
    /// </summary>
    public void ChannelListLoaded(XmlNodeList XmlChannelList)
    {
      // Applies the same single-item rule used for clusters to the channel list: zero or one
      // channel passes, and two or more channels abort the import.
      if (XmlChannelList.Count > 1)
      {
        m_SendMessage(MessageManager.Interfaces.MessageIDList.TooManyFlexRayChannels, MessageManager.Interfaces.MessagePriority.MP_Error, this, null);
        throw new InvalidDataException();
      }
    }

    /// <summary>
    /// Checks certain channel parameters in the FIBEX-file.
    /// </summary>
    public void ChannelLoaded(XmlNode XmlChannel, InternalData.Interfaces.IElementSuperUser Channel)
    {
      // The xsi:type attribute is looked up by local name and namespace URI, so any prefix bound
      // to the XML Schema instance namespace will match it.
      if (XmlChannel.Attributes.GetNamedItem("type", "http://www.w3.org/2001/XMLSchema-instance") != null)
      {
        // The attribute value is compared as trimmed literal text, so the same type written with a
        // different prefix, such as fr:CHANNEL-TYPE, is rejected.
        if (XmlChannel.Attributes.GetNamedItem("type", "http://www.w3.org/2001/XMLSchema-instance").InnerText.Trim() != "flexray:CHANNEL-TYPE")
        {
          // The channel Id is passed as the message detail, which tells the user which channel
          // failed the check.
          m_SendMessage(MessageManager.Interfaces.MessageIDList.InvalidChannelType, MessageManager.Interfaces.MessagePriority.MP_Error, this, Channel.Id.ToString());
          throw new InvalidDataException();
        }
        // The channel name is taken from the text of the last child node and must trim to exactly
        // one character: "A" becomes 'A', while "AB" or empty text makes Convert.ToChar throw
        // FormatException.
        Channel.GetParameter("FlexRayChannelName").Value = Convert.ToChar(XmlChannel.LastChild.InnerText.Trim(), m_FormatProvider);
      }
      else
      {
        // A channel without any xsi:type attribute is reported and rejected in the same way as a
        // channel with the wrong type.
        m_SendMessage(MessageManager.Interfaces.MessageIDList.InvalidChannelType, MessageManager.Interfaces.MessagePriority.MP_Error, this, Channel.Id.ToString());
        throw new InvalidDataException();
      }
    }



    /// <summary>
    /// Parses an XmlNode for its FlexRay-CC specific features.
    /// </summary>
    /// <param name="XmlCC">Reference to the XmlNode.</param>
    /// <param name="CC">Reference to the object that represents some model object in 
    /// the data storage.</param>
    public void CCLoaded(XmlNode XmlCC, InternalData.Interfaces.IElementSuperUser CC)
    {
      // Like ClusterLoaded, this reads only the direct children of the controller node and ignores
      // any names it does not know.
      foreach (XmlNode xmlChild in XmlCC.ChildNodes)
      {
        if (xmlChild.InnerText.Trim().Length == 0)
          continue;
        switch (xmlChild.LocalName)
        {
          // The local name of the first child selects the key slot mode. STARTUP-SYNC and SYNC
          // take the slot id from that child's text, and any other name leaves all three
          // parameters unchanged.
          case "KEY-SLOT-USAGE":
            switch (xmlChild.FirstChild.LocalName)
            {
              case "STARTUP-SYNC":
                CC.GetParameter("pKeySlotId").Value = Convert.ToUInt32(xmlChild.FirstChild.InnerText.Trim(), m_FormatProvider);
                // STARTUP-SYNC marks the key slot for both startup and sync, while SYNC below sets
                // startup to false and sync to true.
                CC.GetParameter("pKeySlotUsedForStartup").Value = true;
                CC.GetParameter("pKeySlotUsedForSync").Value = true;
                break;
              case "NONE":
                // NONE clears both flags but leaves pKeySlotId at whatever value it held before.
                CC.GetParameter("pKeySlotUsedForStartup").Value = false;
                CC.GetParameter("pKeySlotUsedForSync").Value = false;
                break;
              case "SYNC":
                CC.GetParameter("pKeySlotId").Value = Convert.ToUInt32(xmlChild.FirstChild.InnerText.Trim(), m_FormatProvider);
                CC.GetParameter("pKeySlotUsedForStartup").Value = false;
                CC.GetParameter("pKeySlotUsedForSync").Value = true;
                break;
            }
            break;
          case "MAX-DYNAMIC-PAYLOAD-LENGTH":
            CC.GetParameter("pPayloadLengthDynMax").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "CLUSTER-DRIFT-DAMPING":
            CC.GetParameter("pClusterDriftDamping").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "MAX-DRIFT":
            CC.GetParameter("pdMaxDrift").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "EXTERN-OFFSET-CORRECTION":
            CC.GetParameter("pExternOffsetCorrection").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "EXTERN-RATE-CORRECTION":
            CC.GetParameter("pExternRateCorrection").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "LATEST-TX":
            CC.GetParameter("pLatestTx").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "MICRO-PER-CYCLE":
            CC.GetParameter("pMicroPerCycle").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "OFFSET-CORRECTION-OUT":
            CC.GetParameter("pOffsetCorrectionOut").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "RATE-CORRECTION-OUT":
            CC.GetParameter("pRateCorrectionOut").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "DELAY-COMPENSATION-A":
            CC.GetParameter("pDelayCompensationA").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "DELAY-COMPENSATION-B":
            CC.GetParameter("pDelayCompensationB").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "WAKE-UP-PATTERN":
            CC.GetParameter("pWakeupPattern").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "MICRO-PER-MACRO-NOM":
            CC.GetParameter("pMicroPerMacroNom").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "MICROTICK":
            // The microtick is the only controller value read as a Double; all the other
            // controller entries go through Convert.ToUInt32, with the same exceptions on negative
            // or decimal text.
            CC.GetParameter("pdMicrotick").Value = Convert.ToDouble(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "LISTEN-TIMEOUT":
            CC.GetParameter("pdListenTimeout").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "MACRO-INITIAL-OFFSET-A":
            CC.GetParameter("pMacroInitialOffsetA").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "MACRO-INITIAL-OFFSET-B":
            CC.GetParameter("pMacroInitialOffsetB").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "MICRO-INITIAL-OFFSET-A":
            CC.GetParameter("pMicroInitialOffsetA").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "MICRO-INITIAL-OFFSET-B":
            CC.GetParameter("pMicroInitialOffsetB").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "ACCEPTED-STARTUP-RANGE":
            CC.GetParameter("pdAcceptedStartupRange").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "DECODING-CORRECTION":
            CC.GetParameter("pDecodingCorrection").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
          case "SAMPLES-PER-MICROTICK":
            CC.GetParameter("pSamplesPerMicrotick").Value = Convert.ToUInt32(xmlChild.InnerText.Trim(), m_FormatProvider);
            break;
        }
      }
    }
  }
}
