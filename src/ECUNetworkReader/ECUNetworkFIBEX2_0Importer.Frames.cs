/*
 * Turns FIBEX frame triggerings into frame, timing and signal-instance elements of the ECU network
 * model. CreateFramesWithTheTiming looks up the XML frame and makes one frame element per distinct
 * id built from each absolutely scheduled timing. For each new frame it runs ExploreFrame, which
 * reads the frame type and length and adds the timing element. The Get variants rebuild the same
 * ids to find elements made earlier, without creating any. Whether the FIBEX-plus importer is set
 * changes both the id formats and which timing fields are stored, so frames and signal instances
 * must be made and looked up with the same importer state.
 */
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
  internal partial class ECUNetworkFIBEX2_0Importer : ECUNetworkFileReaderWorker
  {
    /// <summary>
    /// Reads the frame definition into an already created frame element whose FibexId is set. The
    /// timing element is always added, which also fills the frame's SlotId; triggering timing is
    /// explored only when exploreTiming is true. A BYTE-LENGTH above 254 reports the frame's
    /// FibexId and aborts the import with InvalidDataException.
    /// </summary>
    private void ExploreFrame(
      XmlNode XmlFrame,
      XmlNode XmlFrameTriggering,
      XmlNode XmlAbsolutelyScheduledTiming,
      IElementSuperUser frame,
      bool exploreTiming)
    {
      this.ExploreXmlCommonElementDetails(XmlFrame.FirstChild, frame);
      // Any FRAME-TYPE text outside the seven known values becomes Undefined instead of failing. A
      // missing FRAME-TYPE node leaves singleNode1 null, so InnerText throws.
      XmlNode singleNode1 = XmlFrame.SelectSingleNode("./fx:FRAME-TYPE", (IXmlNamespaceResolver) this.m_XmlNamespaceManager);
      switch (singleNode1.InnerText.Trim())
      {
        case "APPLICATION":
          frame.GetParameter("FrameContentType").Value = (object) EFrameContentType.Application;
          break;
        case "TPL":
          frame.GetParameter("FrameContentType").Value = (object) EFrameContentType.TPL;
          break;
        case "NM":
          frame.GetParameter("FrameContentType").Value = (object) EFrameContentType.NM;
          break;
        case "XCP_PRE_CONFIGURED":
          frame.GetParameter("FrameContentType").Value = (object) EFrameContentType.XCPPreConfigured;
          break;
        case "XCP_RUNTIME_CONFIGURED":
          frame.GetParameter("FrameContentType").Value = (object) EFrameContentType.XCPRuntimeConfigured;
          break;
        case "OTHER":
          frame.GetParameter("FrameContentType").Value = (object) EFrameContentType.Other;
          break;
        case "SERVICE":
          frame.GetParameter("FrameContentType").Value = (object) EFrameContentType.Service;
          break;
        default:
          frame.GetParameter("FrameContentType").Value = (object) EFrameContentType.Undefined;
          break;
      }
      XmlNode singleNode2 = XmlFrame.SelectSingleNode("./fx:BYTE-LENGTH", (IXmlNamespaceResolver) this.m_XmlNamespaceManager);
      frame.GetParameter("PayloadLength").Value = (object) Convert.ToInt32(singleNode2.InnerText.Trim(), this.formatProvider);
      // The limit check reads the stored parameter back rather than the parsed text, so it sees
      // the converted integer, for example "255" is rejected and "254" passes.
      if (Convert.ToInt32(frame.GetParameter("PayloadLength").Value, this.formatProvider) > 254)
      {
        this.m_SendMessage(MessageIDList.FIBEXImporterFrameLengthExceeded, MessagePriority.High, (object) this, new object[] { frame.GetParameter("FibexId").Value.ToString() });
        throw new InvalidDataException();
      }
      int FrameSlotId;
      // FrameSlotId comes from the parsed timing even when the timing element already exists and
      // no new one is made, so ExploreTriggeringTiming still gets a slot id.
      this.ExploreAbsolutelyScheduledTiming(XmlAbsolutelyScheduledTiming, frame, out FrameSlotId);
      if (!exploreTiming)
        return;
      this.ExploreTriggeringTiming(XmlFrameTriggering, frame, FrameSlotId);
    }

    /// <summary>
    /// Adds one AbsolutelyScheduledTiming child under the frame, keyed by the id from
    /// AbsolutelySchedulingTimingIdBuilder. If that id already exists the method returns at once
    /// and the frame's SlotId is not written. The PDU position fields are stored only when the
    /// FIBEX-plus importer is present.
    /// </summary>
    private void ExploreAbsolutelyScheduledTiming(
      XmlNode xmlAbsolutelyScheduledTiming,
      IElementSuperUser frame,
      out int FrameSlotId)
    {
      int FrameBC;
      int FrameCR;
      ushort PDUPosition = 0;
      short PDUUpdateBitPosition = 0;
      // The frame's FibexId must be set before this call, because it forms part of the timing
      // element's id.
      string xmlFrameId = frame.GetParameter("FibexId").Value.ToString();
      this.ParseAbsolutelyScheduledTimingParameters(xmlAbsolutelyScheduledTiming, out FrameSlotId, out FrameBC, out FrameCR, out PDUPosition, out PDUUpdateBitPosition);
      string str = this.AbsolutelySchedulingTimingIdBuilder(xmlFrameId, FrameSlotId, FrameBC, FrameCR, PDUPosition);
      if (this.m_ECUNetworkData.ContainsElement(str))
        return;
      IElementSuperUser element = this.m_ECUNetworkData.CreateElement(str, EElementType.AbsolutelyScheduledTiming);
      this.m_ECUNetworkData.ConnectElements(frame.Id, element.Id);
      frame.GetParameter("SlotId").Value = (object) Convert.ToInt32((object) FrameSlotId, this.formatProvider);
      element.GetParameter("BaseCycle").Value = (object) FrameBC;
      element.GetParameter("CycleRepetition").Value = (object) FrameCR;
      if (this.m_FIBEXPlusImporter == null)
        return;
      element.GetParameter("PDUPosition").Value = (object) PDUPosition;
      element.GetParameter("PDUUpdateBitPosition").Value = (object) PDUUpdateBitPosition;
    }

    /// <summary>
    /// Fills slot id, base cycle and cycle repetition from the child elements, leaving 0 for any
    /// that are absent. Children are handled in document order, so a later element overwrites an
    /// earlier one.
    /// </summary>
    private void ParseAbsolutelyScheduledTimingParameters(
      XmlNode XmlAbsolutelyScheduledTiming,
      out int ID,
      out int BC,
      out int CR,
      out ushort PDUPosition,
      out short PDUUpdateBitPosition)
    {
      ID = 0;
      BC = 0;
      CR = 0;
      PDUPosition = (ushort) 0;
      PDUUpdateBitPosition = (short) 0;
      foreach (XmlNode childNode in XmlAbsolutelyScheduledTiming.ChildNodes)
      {
        switch (childNode.LocalName)
        {
          case "BASE-CYCLE":
            BC = Convert.ToInt32(childNode.InnerText.Trim(), this.formatProvider);
            continue;
          // A CYCLE-COUNTER means the frame is sent in one cycle of the whole cycle set. BC
          // becomes that cycle and, after the switch, CR becomes the first cluster's
          // NumberOfCycles. For example, a counter of 5 with 64 cycles gives BC 5 and CR 64. The
          // cluster must already hold NumberOfCycles, or the import stops.
          case "CYCLE-COUNTER":
            BC = Convert.ToInt32(childNode.InnerText.Trim(), this.formatProvider);
            if (this.m_ECUNetworkData.GetElements(EElementType.Cluster)[0].GetParameter("NumberOfCycles").Value == null)
            {
              this.m_SendMessage(MessageIDList.FIBEXImporterNumberOfCyclesMissing, MessagePriority.High, (object) this, (object[]) null);
              throw new InvalidDataException();
            }
            // Only this case uses break and so falls through to the line after the switch. Every
            // other case uses continue and skips it.
            break;
          case "CYCLE-REPETITION":
            CR = Convert.ToInt32(childNode.InnerText.Trim(), this.formatProvider);
            continue;
          case "SLOT-ID":
            ID = Convert.ToInt32(childNode.InnerText.Trim(), this.formatProvider);
            continue;
          case "MANUFACTURER-EXTENSION":
            // Without the plus importer the extension is ignored. With it, a failed parse reports
            // the ID of the timing's grandparent node, which is the enclosing triggering, and
            // aborts.
            if (this.m_FIBEXPlusImporter == null || this.m_FIBEXPlusImporter.ParseAbsolutelyScheduledTimingExtension(childNode, out PDUPosition, out PDUUpdateBitPosition))
              continue;
            this.m_SendMessage(MessageIDList.FIBEXImporterInvalidManufacturerExtension, MessagePriority.High, (object) this, new object[] { XmlAbsolutelyScheduledTiming.ParentNode.ParentNode.Attributes["ID"].InnerText.Trim() });
            throw new InvalidDataException();
          default:
            continue;
        }
        int int32 = Convert.ToInt32(this.m_ECUNetworkData.GetElements(EElementType.Cluster)[0].GetParameter("NumberOfCycles").Value, this.formatProvider);
        CR = int32;
      }
    }

    /// <summary>
    /// With the plus importer the id leaves out base cycle and repetition, for example "SI1_12_S7"
    /// instead of "SI1_12_0_4_S7". This matches frames that are merged across timings of one slot.
    /// </summary>
    private string ElementSignalInstanceIdBuilder(
      string XmlSignalInstanceId,
      int FrameSlotId,
      int FrameBC,
      int FrameCR,
      string SignalRefId)
    {
      return this.m_FIBEXPlusImporter == null ? XmlSignalInstanceId + "_" + (object) FrameSlotId + "_" + (object) FrameBC + "_" + (object) FrameCR + "_" + SignalRefId : XmlSignalInstanceId + "_" + (object) FrameSlotId + "_" + SignalRefId;
    }

    /// <summary>
    /// Without the plus importer the slot, base cycle and repetition make the id unique per timing.
    /// With it, only the slot is used.
    /// </summary>
    private string ElementFrameMultiplexerIdBuilder(
      string XmlFrameMultiplexerId,
      int FrameBC,
      int FrameCR,
      int FrameSlotId)
    {
      return this.m_FIBEXPlusImporter == null ? XmlFrameMultiplexerId + "_" + (object) FrameSlotId + "_" + (object) FrameBC + "_" + (object) FrameCR : XmlFrameMultiplexerId + "_" + (object) FrameSlotId;
    }

    private string ElementSubFrameIdBuilder(
      string XmlSubFrameId,
      int FrameBC,
      int FrameCR,
      int FrameSlotId)
    {
      return this.m_FIBEXPlusImporter == null ? XmlSubFrameId + "_" + (object) FrameSlotId + "_" + (object) FrameBC + "_" + (object) FrameCR : XmlSubFrameId + "_" + (object) FrameSlotId;
    }

    /// <summary>
    /// The same frame id gives one element per timing without the plus importer, such as
    /// "F1_12_0_4" for slot 12, base 0 and repetition 4. With the plus importer all timings in slot
    /// 12 share "F1_12".
    /// </summary>
    private string ElementFrameIdBuilder(
      string xmlFrameId,
      int FrameSlotId,
      int FrameBC,
      int FrameCR)
    {
      return this.m_FIBEXPlusImporter == null ? xmlFrameId + "_" + (object) FrameSlotId + "_" + (object) FrameBC + "_" + (object) FrameCR : xmlFrameId + "_" + (object) FrameSlotId;
    }

    /// <summary>
    /// Timing ids always keep base cycle and repetition. With the plus importer they also add the
    /// PDU position, so "AST_F1_12_0_4_8" lets one merged frame hold several timing children.
    /// </summary>
    private string AbsolutelySchedulingTimingIdBuilder(
      string xmlFrameId,
      int FrameSlotId,
      int FrameBC,
      int FrameCR,
      ushort PDUPosition)
    {
      return this.m_FIBEXPlusImporter == null ? "AST_" + xmlFrameId + "_" + (object) FrameSlotId + "_" + (object) FrameBC + "_" + (object) FrameCR : "AST_" + xmlFrameId + "_" + (object) FrameSlotId + "_" + (object) FrameBC + "_" + (object) FrameCR + "_" + (object) PDUPosition;
    }

    /// <summary>
    /// Finds frame elements that earlier code already made for this triggering's timings. Timings
    /// whose frame id is unknown are skipped silently. slotIdsCount returns the number of timing
    /// nodes, not the number of frames found.
    /// </summary>
    private IList<IElementSuperUser> GetFramesWithTheTiming(
      XmlNode XmlFrameTriggering,
      ref int slotIdsCount,
      string xmlFrameId)
    {
      IList<IElementSuperUser> framesWithTheTiming = (IList<IElementSuperUser>) new List<IElementSuperUser>();
      XmlNodeList xmlNodeList = XmlFrameTriggering.SelectNodes("./fx:TIMINGS/fx:ABSOLUTELY-SCHEDULED-TIMING", (IXmlNamespaceResolver) this.m_XmlNamespaceManager);
      slotIdsCount = xmlNodeList.Count;
      // A triggering without any absolutely scheduled timing cannot be placed in a slot, so it is
      // reported by its ID and the import aborts.
      if (xmlNodeList.Count == 0)
      {
        this.m_SendMessage(MessageIDList.FIBEXImporterNoAbsolutelyScheduledTiming, MessagePriority.High, (object) this, new object[] { XmlFrameTriggering.Attributes["ID"].InnerText.Trim() });
        throw new InvalidDataException();
      }
      foreach (XmlNode xmlNode in xmlNodeList)
      {
        int ID;
        int BC;
        int CR;
        ushort PDUPosition;
        short PDUUpdateBitPosition;
        this.ParseAbsolutelyScheduledTimingParameters(xmlNode, out ID, out BC, out CR, out PDUPosition, out PDUUpdateBitPosition);
        string ElementId = this.ElementFrameIdBuilder(xmlFrameId, ID, BC, CR);
        if (this.m_ECUNetworkData.ContainsElement(ElementId))
        {
          IElementSuperUser element = this.m_ECUNetworkData.GetElement(ElementId);
          // With the plus importer a reused frame may lack a child for this PDU position, so the
          // missing timing element is added here.
          if (this.m_FIBEXPlusImporter != null)
          {
            string str = this.AbsolutelySchedulingTimingIdBuilder(xmlFrameId, ID, BC, CR, PDUPosition);
            if (!this.m_ECUNetworkData.ContainsElement(str))
              this.ExploreAbsolutelyScheduledTiming(xmlNode, element, out ID);
          }
          // The Contains check keeps the list distinct, because under the plus importer several
          // timings resolve to the same frame element.
          if (!framesWithTheTiming.Contains(element))
            framesWithTheTiming.Add(element);
        }
      }
      return framesWithTheTiming;
    }

    /// <summary>
    /// Resolves the referenced XML frame and returns the frame elements for each timing of the
    /// triggering, creating and connecting to channelId those not yet present. Frames that already
    /// exist are reused as they are and are not linked to this channel again.
    /// </summary>
    private IList<IElementSuperUser> CreateFramesWithTheTiming(
      XmlNode XmlFrameTriggering,
      string XmlFrameId,
      string channelId,
      bool exploreTiming)
    {
      IList<IElementSuperUser> instancesWithTheTiming = (IList<IElementSuperUser>) new List<IElementSuperUser>();
      string str1 = XmlFrameTriggering.Attributes["ID"].InnerText.Trim();
      XmlNode xmlNode1 = (XmlNode) null;
      // A missing key and a null entry are both treated as an unresolved reference.
      if (!this.FrameDictionary.TryGetValue(XmlFrameId, out xmlNode1))
      {
        this.m_SendMessage(MessageIDList.FIBEXImporterReferenceNotFound, MessagePriority.High, (object) this, (object[]) null);
        throw new InvalidDataException();
      }
      if (xmlNode1 == null)
      {
        this.m_SendMessage(MessageIDList.FIBEXImporterReferenceNotFound, MessagePriority.High, (object) this, (object[]) null);
        throw new InvalidDataException();
      }
      XmlNodeList xmlNodeList = XmlFrameTriggering.SelectNodes("./fx:TIMINGS/fx:ABSOLUTELY-SCHEDULED-TIMING", (IXmlNamespaceResolver) this.m_XmlNamespaceManager);
      if (xmlNodeList.Count == 0)
      {
        this.m_SendMessage(MessageIDList.FIBEXImporterNoAbsolutelyScheduledTiming, MessagePriority.High, (object) this, new object[] { XmlFrameTriggering.Attributes["ID"].InnerText.Trim() });
        throw new InvalidDataException();
      }
      foreach (XmlNode absolutelyScheduledTiming in xmlNodeList)
      {
        int ID;
        int BC;
        int CR;
        ushort PDUPosition;
        short PDUUpdateBitPosition;
        this.ParseAbsolutelyScheduledTimingParameters(absolutelyScheduledTiming, out ID, out BC, out CR, out PDUPosition, out PDUUpdateBitPosition);
        string str2 = this.ElementFrameIdBuilder(XmlFrameId, ID, BC, CR);
        IElementSuperUser element;
        if (this.m_ECUNetworkData.ContainsElement(str2))
        {
          element = this.m_ECUNetworkData.GetElement(str2);
        }
        else
        {
          element = this.m_ECUNetworkData.CreateElement(str2, EElementType.ClusterFrame);
          // FibexId is set before ExploreFrame because ExploreFrame and the timing code read it to
          // build ids and error messages.
          element.GetParameter("FibexId").Value = (object) XmlFrameId;
          this.m_ECUNetworkData.ConnectElements(channelId, element.Id);
          // ExploreFrame is only run for a new element, so shared frames keep the type and length
          // read the first time.
          this.ExploreFrame(xmlNode1, XmlFrameTriggering, absolutelyScheduledTiming, element, exploreTiming);
        }
        // A frame that was reused gets no timing from ExploreFrame. This adds the PDU-specific
        // timing element for the current timing node when it is still missing.
        if (this.m_FIBEXPlusImporter != null)
        {
          string ElementId = this.AbsolutelySchedulingTimingIdBuilder(XmlFrameId, ID, BC, CR, PDUPosition);
          if (!this.m_ECUNetworkData.ContainsElement(ElementId))
            this.ExploreAbsolutelyScheduledTiming(absolutelyScheduledTiming, element, out ID);
        }
        if (!instancesWithTheTiming.Contains(element))
          instancesWithTheTiming.Add(element);
      }
      return instancesWithTheTiming;
    }

    /// <summary>
    /// Rebuilds the signal-instance id that CreateSignalInstancesWithTheTiming would give and
    /// returns the existing element, or null if there is none. The signal reference must be known,
    /// or the import aborts.
    /// </summary>
    private IElementSuperUser GetSignalInstanceWithTheTiming(
      XmlNode XmlFrameTriggering,
      string XmlSignalInstanceId,
      IElementSuperUser frame,
      XmlNode XmlSignalRef,
      XmlNode XmlSignalGroup)
    {
      IElementSuperUser signalInstanceWithTheTiming = (IElementSuperUser) null;
      string str1 = XmlFrameTriggering.Attributes["ID"].InnerText.Trim();
      string str2 = XmlSignalRef.Attributes["ID-REF"].Value.Trim();
      if (!this.SignalDictionary.ContainsKey(str2))
      {
        this.m_SendMessage(MessageIDList.FIBEXImporterReferenceNotFound, MessagePriority.High, (object) this, (object[]) null);
        throw new InvalidDataException();
      }
      // The frame must already have SlotId and at least one timing child, as
      // ExploreAbsolutelyScheduledTiming provides. Otherwise indexing [0] throws.
      int FrameSlotId = Convert.ToInt32(frame.GetParameter("SlotId").Value);
      IElement child = frame.GetChilds(EElementType.AbsolutelyScheduledTiming)[0];
      int FrameBC = Convert.ToInt32(child.GetParameter("BaseCycle").Value);
      int FrameCR = Convert.ToInt32(child.GetParameter("CycleRepetition").Value);
      string ElementId1 = this.ElementSignalInstanceIdBuilder(XmlSignalInstanceId, FrameSlotId, FrameBC, FrameCR, str2);
      // Signals inside a signal group get the group ID added, so one signal used in two groups
      // gives two separate instances.
      if (XmlSignalGroup != null)
      {
        string str3 = XmlSignalGroup.Attributes["ID"].Value.Trim();
        ElementId1 = ElementId1 + "_" + str3;
      }
      if (this.m_ECUNetworkData.ContainsElement(ElementId1))
        signalInstanceWithTheTiming = this.m_ECUNetworkData.GetElement(ElementId1);
      return signalInstanceWithTheTiming;
    }

    /// <summary>
    /// Always creates a new signal-instance element under the frame, with no check for an existing
    /// one. Calling GetSignalInstanceWithTheTiming first with the same arguments avoids creating
    /// the same id twice. The signal instance and signal references must both resolve.
    /// </summary>
    private IElementSuperUser CreateSignalInstancesWithTheTiming(
      XmlNode XmlFrameTriggering,
      string XmlSignalInstanceId,
      IElementSuperUser frame,
      XmlNode XmlSignalRef,
      XmlNode XmlSignalGroup,
      string XmlPortId)
    {
      IElementSuperUser signalInstancesWithTheTiming = (IElementSuperUser) null;
      string str1 = XmlFrameTriggering.Attributes["ID"].InnerText.Trim();
      XmlNode xmlNode = (XmlNode) null;
      if (!this.SignalInstanceDictionary.TryGetValue(XmlSignalInstanceId, out xmlNode))
      {
        this.m_SendMessage(MessageIDList.FIBEXImporterReferenceNotFound, MessagePriority.High, (object) this, (object[]) null);
        throw new InvalidDataException();
      }
      if (xmlNode == null)
      {
        this.m_SendMessage(MessageIDList.FIBEXImporterReferenceNotFound, MessagePriority.High, (object) this, (object[]) null);
        throw new InvalidDataException();
      }
      string str2 = XmlSignalRef.Attributes["ID-REF"].Value.Trim();
      if (!this.SignalDictionary.ContainsKey(str2))
      {
        this.m_SendMessage(MessageIDList.FIBEXImporterReferenceNotFound, MessagePriority.High, (object) this, (object[]) null);
        throw new InvalidDataException();
      }
      int FrameSlotId = Convert.ToInt32(frame.GetParameter("SlotId").Value);
      IElement child = frame.GetChilds(EElementType.AbsolutelyScheduledTiming)[0];
      int FrameBC = Convert.ToInt32(child.GetParameter("BaseCycle").Value);
      int FrameCR = Convert.ToInt32(child.GetParameter("CycleRepetition").Value);
      if (this.m_FIBEXPlusImporter != null)
      {
        Convert.ToInt16(child.GetParameter("PDUUpdateBitPosition").Value, this.formatProvider);
        Convert.ToUInt16(child.GetParameter("PDUPosition").Value, this.formatProvider);
      }
      // The id is built in the same way as in GetSignalInstanceWithTheTiming, so the two methods
      // stay in step.
      string ElementId = this.ElementSignalInstanceIdBuilder(XmlSignalInstanceId, FrameSlotId, FrameBC, FrameCR, str2);
      if (XmlSignalGroup != null)
      {
        string str3 = XmlSignalGroup.Attributes["ID"].Value.Trim();
        ElementId = ElementId + "_" + str3;
      }
      IElementSuperUser element = this.m_ECUNetworkData.CreateElement(ElementId, EElementType.ClusterSignalInstance);
      element.GetParameter("FibexId").Value = (object) XmlSignalInstanceId;
      this.m_ECUNetworkData.ConnectElements(frame.Id, element.Id);
      // ExploreSignalInstances then fills the new element from the XML signal instance, using the
      // frame as its parent context.
      this.ExploreSignalInstances(XmlFrameTriggering, xmlNode, (IElement) element, (IElement) frame, XmlSignalRef, XmlSignalGroup, XmlPortId);
      signalInstancesWithTheTiming = element;
      return signalInstancesWithTheTiming;
    }
  }
}
