using System;
using System.Text;

using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
  partial class ECUNetworkFIBEX1_2Importer : ECUNetworkFileReaderWorker
  {
    #region Calculation of missign parameters and post-checks of imported data

    /// <summary>
    /// Fills only parameters that are null and leaves imported values alone. The exceptions are
    /// IsSyncFrame, IsStartUpFrame and Offset, which are always written. pdMicrotick is also
    /// replaced when pMicroPerMacroNom is given, and the initial macro offsets are replaced when
    /// gMacroInitialOffset exists. Order matters here. gdBit comes first, and the Tx wakeup symbols
    /// precede the Rx ones. gdSampleClockPeriod precedes pSamplesPerMicrotick. pMicroPerMacroNom,
    /// pdMicrotick and pDecodingCorrection precede the initial micro offsets.
    /// </summary>
    protected override void CalculateMissingParameter()
    {
      // Holds the running maximum of pPayloadLengthDynMax over all communication controllers and
      // is stored as gMaxPayloadLengthDynamic. It stays 0 when there are no controllers, since a
      // null value converts to 0.
      UInt32 precievedShutdownTime = 0;

      #region Calculation of cluster specific parameter

      // Get the cluster element
      IElement clusterElement = m_ECUNetworkData.GetRootElement().GetChilds(EElementType.Cluster)[0];

      // Prepare calculation of static and dynamic part length
      double macrotick = Convert.ToDouble(clusterElement.GetParameter("gdMacrotick").Value, formatProvider);
      // These are direct unboxing casts, so the stored values must be UInt32. Any other boxed type
      // throws InvalidCastException.
      UInt32 staticslot = (UInt32)clusterElement.GetParameter("gdStaticSlot").Value;
      UInt32 numberofstaticslots = (UInt32)clusterElement.GetParameter("gNumberOfStaticSlots").Value;

      // Calculate static part length
      double staticpartlength = Convert.ToDouble(numberofstaticslots * staticslot * macrotick, formatProvider);
      UInt32 minislot = (UInt32)clusterElement.GetParameter("gdMinislot").Value;
      UInt32 numberofminislots = (UInt32)clusterElement.GetParameter("gNumberOfMinislots").Value;
      // Both lengths are in the unit of gdMacrotick. For example, 60 static slots of 40 at
      // gdMacrotick 1.0 give 2400, and 200 minislots of 8 give 1600.
      double dynamicpartlength = Convert.ToDouble(numberofminislots * minislot * macrotick, formatProvider);

      // StaticPartLength is reused below as the Offset of every frame in the dynamic segment.
      clusterElement.GetParameter("StaticPartLength").Value = staticpartlength;
      clusterElement.GetParameter("DynamicPartLength").Value = dynamicpartlength;

      // Calculate gdBit (if parameter doesn't exist) according to protocol spec: gdBit = 1 / ClusterSpeed
      if (clusterElement.GetParameter("gdBit").Value == null)
      {
        double clusterspeed = Convert.ToDouble(clusterElement.GetParameter("Speed").Value, formatProvider);
        // Speed 10 gives gdBit 0.1. A Speed of 0 or null yields positive infinity rather than an
        // exception.
        clusterElement.GetParameter("gdBit").Value = (double)(1 / clusterspeed);
      }



      // Calculate gdCASRxLowMax (if parameter doesn't exist) according to FractionalLogicalTimePrecisionεTable in
      // FIBEX specification: gdCASRxLowMax = Ceil(2 * (gdTSSTransmitter+ ΔtStaticMax) * (1 + εDrift_max) / (1 - εDrift_max) + 2 * εsync / ((1 - εDrift_max) * gdBit))
      // (where Max drift rate of a node clock εDrift_max = 0.15%, Max static offset correction ΔtStaticMax = 30µs,
      // Max sync offset εsync = 0.4, gdTSSTransmitter = Attribut "Tsstransmitter")
      if (clusterElement.GetParameter("gdCASRxLowMax").Value == null)
      {
        Double gdTSSTransmitter = Convert.ToDouble(clusterElement.GetParameter("gdTSSTransmitter").Value, formatProvider);
        Double dtStaticMax = 30.0;
        Double epsilonDriftMax = 0.0015;
        Double epsilonSync = 0.4;
        Double gdBit = Convert.ToDouble(clusterElement.GetParameter("gdBit").Value, formatProvider);
        Double digit1 = gdBit * (1.0 - epsilonDriftMax);
        // digit1 is the gdBit * (1 - εDrift_max) denominator of the sync term. For example, with
        // gdTSSTransmitter 9 and gdBit 0.1: 2 * 39 * 1.0015 / 0.9985 ≈ 78.234, plus 0.8 / 0.09985
        // ≈ 8.012, gives a ceiling of 87.
        UInt32 result = Convert.ToUInt32(Math.Ceiling((2 * (gdTSSTransmitter + dtStaticMax) * (1.0 + epsilonDriftMax) / (1.0 - epsilonDriftMax) + 2 * epsilonSync / (digit1))), formatProvider);
        clusterElement.GetParameter("gdCASRxLowMax").Value = result;
      }



      // Calculate gdWakeupSymbolTxIdle (if parameter doesn't exist) according to cluster spec: 
      // gdWakeupSymbolTxIdle  = Ceil(gdWakeupSymbolRxIdle / gdBit)
      // (where TSS_mod = 18 * Bit Time => gdWakeupSymbolRxIdle = 18 * Bit Time )
      if (clusterElement.GetParameter("gdWakeupSymbolTxIdle").Value == null)
      {
        Double digit18 = 18;
        Double gdBit = Convert.ToDouble(clusterElement.GetParameter("gdBit").Value, formatProvider);
        // The 18 is divided by gdBit directly. For example, gdBit 0.5 gives 36.
        UInt32 result = Convert.ToUInt32(Math.Ceiling((digit18 / (gdBit))), formatProvider);
        clusterElement.GetParameter("gdWakeupSymbolTxIdle").Value = result;
      }



      // Calculate gdWakeupSymbolTxLow (if parameter doesn't exist) according to cluster spec:
      // gdWakeupSymbolTxLow = Ceil(gdWakeupSymbolRxLow / gdBit)
      // (where TSS_mod = 6 * Bit Time => gdWakeupSymbolRxLow = 6 * Bit Time)
      if (clusterElement.GetParameter("gdWakeupSymbolTxLow").Value == null)
      {
        Double digit6 = 6;
        Double gdBit = Convert.ToDouble(clusterElement.GetParameter("gdBit").Value, formatProvider);
        // For example, gdBit 0.5 gives 12.
        UInt32 result = Convert.ToUInt32(Math.Ceiling(digit6 / (gdBit)), formatProvider);
        clusterElement.GetParameter("gdWakeupSymbolTxLow").Value = result;
      }



      // Calculate gdWakeupSymbolRxIdle (if parameter doesn't exist) acoording cluster spec:
      // gdWakeupSymbolRxIdle = floor((((gdWakeupSymbolTxIdle*(1-epsilon)) - (gdWakeupSymbolTxLow * (1 + epsilon))) / (2 * (1 + epsilon))))
      // (where the maximum timing deviation of two symbols delta_mod = epsilon = RT_mod = 0.0015)
      if (clusterElement.GetParameter("gdWakeupSymbolRxIdle").Value == null)
      {
        Double deltamod = 0.0015;
        Double gdWakeupSymbolTxIdle = Convert.ToDouble(clusterElement.GetParameter("gdWakeupSymbolTxIdle").Value, formatProvider);
        Double gdWakeupSymbolTxLow = Convert.ToDouble(clusterElement.GetParameter("gdWakeupSymbolTxLow").Value, formatProvider);
        // For example, TxIdle 180 and TxLow 60 give (179.73 - 60.09) / 2.003 ≈ 59.73, floor 59. A
        // negative floor, reached once TxLow roughly exceeds TxIdle, makes Convert.ToUInt32 throw
        // OverflowException.
        UInt32 result = Convert.ToUInt32(Math.Floor(((gdWakeupSymbolTxIdle * (1.0 - deltamod) - (gdWakeupSymbolTxLow * (1.0 + deltamod))) / (2 * (1.0 + deltamod)))), formatProvider);
        clusterElement.GetParameter("gdWakeupSymbolRxIdle").Value = result;
      }



      // Calculate gdWakeupSymbolRxLow (if parameter doesn't exist) acoording cluster spec: 
      // gdWakeupSymbolRxLow = floor(gdWakeupSymbolTxLow - ceil(((RAT_mod * gdBit) + epsilonDrift * (2 * gdBit)) / (gdBit * (1 - epsilonDrift))) * ((1-epsilonDrift) / (1+epsilonDrift)))
      // (where the maximum timing deviation of two symbols delta_mod = epsilon = RT_mod = 0.0015,
      // Rx acceptance time for latched wakeup signal RAT_mod = 0.45*gdBit)
      if (clusterElement.GetParameter("gdWakeupSymbolRxLow").Value == null)
      {
        Double deltamod = 0.0015;
        Double gdWakeupSymbolTxLow = Convert.ToDouble(clusterElement.GetParameter("gdWakeupSymbolTxLow").Value, formatProvider);
        Double pwmLow = 2;
        Double RATmod = 0.45;
        Double epsilonDrift = 0.45;
        Double gdBit = Convert.ToDouble(clusterElement.GetParameter("gdBit").Value, formatProvider);
        Double digit1 = gdBit * (1.0 - deltamod);
        // The code uses 0.45 for both RATmod and epsilonDrift, so the inner term is ceil(1.35 /
        // (gdBit * 0.9985)). That ceiling is then scaled by 0.9985 / 1.0015 before the
        // subtraction. For example, with gdBit 0.5 and TxLow 12: ceil(2.704) = 3, then 3 * 0.997 ≈
        // 2.991, and floor(9.009) = 9.
        UInt32 result = Convert.ToUInt32(Math.Floor(gdWakeupSymbolTxLow - Math.Ceiling((pwmLow * RATmod + epsilonDrift) / digit1) * (1.0 - deltamod) / (1.0 + deltamod)), formatProvider);
        clusterElement.GetParameter("gdWakeupSymbolRxLow").Value = result;
      }



      // Calculate gdWakeupSymbolRxWindow (if parameter doesn't exist) acoording cluster spec: 
      // gdWakeupSymbolRxWindow = ceil(((2 * gdWakeupSymbolTxLow + gdWakeupSymbolTxIdle) * (1 + deltamod)) / (1 - deltamod))
      // (where the maximum timing deviation of two symbols delta_mod = epsilon = RT_mod = 0.0015)
      if (clusterElement.GetParameter("gdWakeupSymbolRxWindow").Value == null)
      {
        Double deltamod = 0.0015;
        Double gdWakeupSymbolTxIdle = Convert.ToDouble(clusterElement.GetParameter("gdWakeupSymbolTxIdle").Value, formatProvider);
        Double gdWakeupSymbolTxLow = Convert.ToDouble(clusterElement.GetParameter("gdWakeupSymbolTxLow").Value, formatProvider);
        // For example, TxLow 60 and TxIdle 180 give 300 * 1.0015 / 0.9985 ≈ 300.90, ceiling 301.
        UInt32 result = Convert.ToUInt32(Math.Ceiling(((2 * gdWakeupSymbolTxLow + (gdWakeupSymbolTxIdle)) * (1.0 + deltamod)) / (1.0 - deltamod)), formatProvider);
        clusterElement.GetParameter("gdWakeupSymbolRxWindow").Value = result;
      }



      // Calculate gdSampleClockPeriod (if parameter doesn't exist) according to cluster spec: 
      // gdSampleClockPeriod = gdBit/8
      if (clusterElement.GetParameter("gdSampleClockPeriod").Value == null)
      {
        double gdBit = Convert.ToDouble(clusterElement.GetParameter("gdBit").Value, formatProvider);
        Double number8 = 8;
        // gdBit 0.1 gives 0.0125. pDecodingCorrection below recomputes gdBit / 8 itself, while
        // pSamplesPerMicrotick reads this stored value.
        double gdSampleClockPeriod = (gdBit / number8);
        clusterElement.GetParameter("gdSampleClockPeriod").Value = gdSampleClockPeriod;
      }
      #endregion

      #region Calculatoin of frame triggering specific parameter

      // Check and calculate FrameTriggeringExtensions
      foreach (IElementSuperUser frameTriggeringModelElement in m_ECUNetworkData.GetElements(EElementType.ECUFrame))
      {
        if (frameTriggeringModelElement.GetParameter("FrameTriggeringType").Value == null)
        {
          // initialize with NoTransmission
          EFrameTriggeringType resultFrameTriggeringType = EFrameTriggeringType.Undefined;

          // Sub-frame types combine across all multiplexers. DynamicTriggered alone yields
          // Pull_Triggered, and CyclicMultipleTriggered alone yields Undefined_Dynamic. Both
          // together in either order, or any Cyclic_and_Dynamic_Multiple_Triggered, yield
          // Push_Pull_Triggered. Any other type resets the result to Undefined, so a later entry
          // restarts the combination. For example, Cyclic then Dynamic gives Push_Pull_Triggered,
          // but Dynamic then another type gives Undefined.
          foreach (IElement transmissionModeListingElement in frameTriggeringModelElement.GetChilds(EElementType.ECUFrameMultiplexer))
          {
            foreach (IElement conditionalTransmissionModeElement in transmissionModeListingElement.GetChilds(EElementType.ECUSubFrame))
            {
              switch ((EFrameTriggeringType)conditionalTransmissionModeElement.GetParameter("FrameTriggeringType").Value)
              {
                case EFrameTriggeringType.DynamicTriggered:
                  if (resultFrameTriggeringType == EFrameTriggeringType.Undefined_Dynamic)
                    resultFrameTriggeringType = EFrameTriggeringType.Push_Pull_Triggered;
                  else if (resultFrameTriggeringType == EFrameTriggeringType.Undefined)
                    resultFrameTriggeringType = EFrameTriggeringType.Pull_Triggered;
                  break;
                case EFrameTriggeringType.CyclicMultipleTriggered:
                  if (resultFrameTriggeringType == EFrameTriggeringType.Pull_Triggered)
                    resultFrameTriggeringType = EFrameTriggeringType.Push_Pull_Triggered;
                  else if (resultFrameTriggeringType == EFrameTriggeringType.Undefined)
                    resultFrameTriggeringType = EFrameTriggeringType.Undefined_Dynamic;
                  break;
                case EFrameTriggeringType.Cyclic_and_Dynamic_Multiple_Triggered:
                  resultFrameTriggeringType = EFrameTriggeringType.Push_Pull_Triggered;
                  break;
                default:
                  resultFrameTriggeringType = EFrameTriggeringType.Undefined;
                  break;
              }
            }
          }
          // Also reached when there is no multiplexer or sub-frame. Undefined_Dynamic is accepted
          // as a final result.
          if (resultFrameTriggeringType == EFrameTriggeringType.Undefined)
          {
            this.m_SendMessage(MessageIDList.FrameTriggeringTypeNotDetermined, MessagePriority.Error, this,
            frameTriggeringModelElement.GetParameter("FibexId").Value.ToString());
            throw new System.IO.InvalidDataException();
          }
          frameTriggeringModelElement.GetParameter("FrameTriggeringType").Value = resultFrameTriggeringType;
        }

        // Calculate isSyncFrmae, isStartupFrame and offset
        int SlotID = Convert.ToInt32(frameTriggeringModelElement.GetParameter("SlotId").Value, formatProvider);
        // Imported sync and startup flags are discarded here. Only the key slot settings of the
        // sending controller can set them again below.
        frameTriggeringModelElement.GetParameter("IsSyncFrame").Value = false;
        frameTriggeringModelElement.GetParameter("IsStartUpFrame").Value = false;
        // The static offset counts (SlotID - 1) slots. For example, slot 3 with gdStaticSlot 40
        // and gdMacrotick 1.0 gives 80, and slot 1 gives 0. Convert.ToUInt32 rounds to nearest
        // with ties to even, and throws OverflowException on a negative value such as one from
        // slot 0.
        if (SlotID <= numberofstaticslots)
          frameTriggeringModelElement.GetParameter("Offset").Value = Convert.ToUInt32((SlotID - 1) * macrotick * staticslot, formatProvider);
        else
          // then frame triggering is beneath of start of dynamic segment
          // to fit check routine we have to set offset to static part length
          frameTriggeringModelElement.GetParameter("Offset").Value = Convert.ToUInt32(staticpartlength, formatProvider);

        if (frameTriggeringModelElement.GetParents(EElementType.OutPort).Count > 0)
        {
          // Only the first OutPort and its first CommunicationController decide the sync and
          // startup flags.
          IElementSuperUser activeCommunicationControllerElement =
            (IElementSuperUser)(frameTriggeringModelElement.GetParents(EElementType.OutPort)[0]).GetParents(EElementType.CommunicationController)[0];

          if (activeCommunicationControllerElement.GetParameter("pKeySlotId").Value != null)
          {
            int keySlotID = Convert.ToInt32(activeCommunicationControllerElement.GetParameter("pKeySlotId").Value, formatProvider);
            if (keySlotID == SlotID)
            {
              // A key slot beyond gNumberOfStaticSlots only triggers a warning and leaves both
              // flags false.
              if (keySlotID <= numberofstaticslots)
              {
                if (Convert.ToBoolean(activeCommunicationControllerElement.GetParameter("pKeySlotUsedForSync").Value, formatProvider))
                  frameTriggeringModelElement.GetParameter("IsSyncFrame").Value = true;
                if (Convert.ToBoolean(activeCommunicationControllerElement.GetParameter("pKeySlotUsedForStartup").Value, formatProvider))
                  frameTriggeringModelElement.GetParameter("IsStartUpFrame").Value = true;
              }
              else
                this.m_SendMessage(MessageIDList.KeySlotInDynamicSegment, MessagePriority.Warning,
              this, activeCommunicationControllerElement.Id.ToString());
            }
          }
        }
        else
        {
          this.m_SendMessage(MessageIDList.FrameTriggeringWithoutFrame, MessagePriority.Warning,
           this, frameTriggeringModelElement.GetParameter("FibexId").Value.ToString());
        }
      }
      #endregion

      #region Calculation of node specific parameter

      // Shared buffer that is cleared before every use, so nothing carries over between
      // controllers.
      StringBuilder wakeupChannel = new StringBuilder();

      // Check and calculate specific node parameters
      foreach (IElementSuperUser activeCommunicationControllerElement in m_ECUNetworkData.GetElements(EElementType.CommunicationController))
      {
        // Restore old behaviour from Version 1.5.24.1 -> set values if not provided by configuration
        if (clusterElement.GetParameter("gMacroInitialOffset").Value != null)
        {
          // When gMacroInitialOffset exists, it overwrites both controller values, including
          // imported ones.
          activeCommunicationControllerElement.GetParameter("pMacroInitialOffsetA").Value = clusterElement.GetParameter("gMacroInitialOffset").Value;
          activeCommunicationControllerElement.GetParameter("pMacroInitialOffsetB").Value = clusterElement.GetParameter("gMacroInitialOffset").Value;
        }

        // Generate WakeupChannel String
        if (activeCommunicationControllerElement.GetParameter("pWakeupChannel").Value == null)
        {
          foreach (IElementSuperUser commController in activeCommunicationControllerElement.GetParents(EElementType.Channel))
          {
            string FlexRayChannelName = commController.GetParameter("FlexRayChannelName").Value.ToString();
            // The builder is refilled from the current parameter value for each channel, so names
            // accumulate. For example, channels A then B give "AB". Contains is a substring test,
            // so a name already present in the string is not appended again.
            wakeupChannel.Length = 0;
            wakeupChannel.Append(activeCommunicationControllerElement.GetParameter("pWakeupChannel").Value);
            if (!wakeupChannel.ToString().Contains(FlexRayChannelName))
            {
              wakeupChannel.Append(FlexRayChannelName);
              activeCommunicationControllerElement.GetParameter("pWakeupChannel").Value = wakeupChannel.ToString();
            }

          }
        }

        // Calculate max pPayloadLengthDynMax
        if (Convert.ToUInt32(activeCommunicationControllerElement.GetParameter("pPayloadLengthDynMax").Value, formatProvider) > precievedShutdownTime)
          precievedShutdownTime = Convert.ToUInt32(activeCommunicationControllerElement.GetParameter("pPayloadLengthDynMax").Value, formatProvider);

        // Calculate pMicroPerMacroNom if pdMicrotick exists
        if (activeCommunicationControllerElement.GetParameter("pMicroPerMacroNom").Value == null)
        {
          double pdMicrotick = Convert.ToDouble(activeCommunicationControllerElement.GetParameter("pdMicrotick").Value, formatProvider);
          // Convert.ToInt32 rounds to nearest with ties to even. For example, gdMacrotick 1.0 and
          // pdMicrotick 0.025 give 40. A missing pdMicrotick converts to 0, and the infinite
          // quotient makes Convert.ToInt32 throw OverflowException.
          int pMicroperMacroNom = Convert.ToInt32(macrotick / pdMicrotick, formatProvider);
          activeCommunicationControllerElement.GetParameter("pMicroPerMacroNom").Value = pMicroperMacroNom;
        }
        // Calculate pdMicrotick if pdMicroPerMacroNom exists
        else
        {
          int pMicroperMacroNom = Convert.ToInt32(activeCommunicationControllerElement.GetParameter("pMicroPerMacroNom").Value, formatProvider);
          // This branch runs whenever pMicroPerMacroNom is present, so an imported pdMicrotick is
          // replaced. For example, 1.0 / 40 = 0.025.
          double pdMicrotick = Convert.ToDouble(macrotick / pMicroperMacroNom, formatProvider);
          activeCommunicationControllerElement.GetParameter("pdMicrotick").Value = pdMicrotick;
        }

        // Check number of attributes pExternOffsetCorrection, pExternRateCorrection, pdListenTimeout, pDecodingCorrection, pMicroInitialOffsetA, pMicroInitialOffsetB, pSamplesPerMicrotick are set
        #region Check number of optional Attributes

        // Check number of attributes pExternOffsetCorrection, pExternRateCorrection if not set, add them and set them to 0
        if (activeCommunicationControllerElement.GetParameter("pExternOffsetCorrection").Value == null)
          activeCommunicationControllerElement.GetParameter("pExternOffsetCorrection").Value = 0;
        if (activeCommunicationControllerElement.GetParameter("pExternRateCorrection").Value == null)
          activeCommunicationControllerElement.GetParameter("pExternRateCorrection").Value = 0;

        // Chech number of attribute pdListenTimeout if not set, add it and calculate it accoording to cluster spec
        if (activeCommunicationControllerElement.GetParameter("pdListenTimeout").Value == null)
        {
          Double pMicroPerCycle = Convert.ToDouble(activeCommunicationControllerElement.GetParameter("pMicroPerCycle").Value, formatProvider);
          Double pdMaxDrift = Convert.ToDouble(activeCommunicationControllerElement.GetParameter("pdMaxDrift").Value, formatProvider);
          // For example, pMicroPerCycle 200000 and pdMaxDrift 601 give 401202.
          UInt32 result = Convert.ToUInt32(2 * (pMicroPerCycle + pdMaxDrift), formatProvider);
          activeCommunicationControllerElement.GetParameter("pdListenTimeout").Value = result;
        }

        // Check number of attribute pDecodingCorrection if not set, add it and calculate it accoring to cluster spec
        // pDecodingCorrection = round(((gdTSSTransmitter + 1 + 2/2) * 8 + 5 + 2) / (pdMicrotick / gSampleClockPeriod))
        // (where gSampleClockPeriod = gdBit / 8)
        if (activeCommunicationControllerElement.GetParameter("pDecodingCorrection").Value == null)
        {
          Double gdTSSTransmitter = Convert.ToDouble(clusterElement.GetParameter("gdTSSTransmitter").Value, formatProvider);
          Double digit1 = 1;
          Double digit2 = 2;
          Double digit8 = 8;
          Double digit5 = 5;
          Double digit2_2 = 2;
          Double gdBit = Convert.ToDouble(clusterElement.GetParameter("gdBit").Value, formatProvider);
          Double gSampleClockPeriod = Convert.ToDouble((gdBit) / digit8, formatProvider);
          Double pdMicrotick = Convert.ToDouble(activeCommunicationControllerElement.GetParameter("pdMicrotick").Value, formatProvider);
          Double delta_sync = Convert.ToDouble(pdMicrotick / gSampleClockPeriod, formatProvider);
          // 0.5 * digit2 is the "2/2" of the formula, so the numerator is (gdTSSTransmitter + 2) *
          // 8 + 7. For example, with gdTSSTransmitter 9, gdBit 0.1 and pdMicrotick 0.025:
          // delta_sync = 0.025 / 0.0125 = 2, and 95 / 2 = 47.5. Math.Round takes that to 48
          // because ties go to the even value.
          UInt32 result = Convert.ToUInt32(Math.Round(((gdTSSTransmitter + digit1 + 0.5 * digit2) * digit8 + digit5 + digit2_2) / delta_sync), formatProvider);
          activeCommunicationControllerElement.GetParameter("pDecodingCorrection").Value = result;
        }

        // Check number of attribute pMicroInitialOffsetA if not set, add it and calculate it according cluster spec
        // microInitialOffset_1 = pMicroPerMacroNom - ((pDecodingCorrection + pDelayCompensation_1) mod pMicroPerMacroNom)
        if (activeCommunicationControllerElement.GetParameter("pMicroInitialOffsetA").Value == null)
        {
          Double localpMicroPerCycle = Convert.ToDouble(activeCommunicationControllerElement.GetParameter("pMicroPerMacroNom").Value, formatProvider);
          Double localpDecodingCorrection = Convert.ToDouble(activeCommunicationControllerElement.GetParameter("pDecodingCorrection").Value, formatProvider);
          Double localpDelayCompensationA = Convert.ToDouble(activeCommunicationControllerElement.GetParameter("pDelayCompensationA").Value, formatProvider);
          // The local holds pMicroPerMacroNom, so for a non-negative sum the result lies in
          // 1..pMicroPerMacroNom and is never 0. For example, 40 with pDecodingCorrection 48 and
          // pDelayCompensationA 3 gives 40 - (51 mod 40) = 29. A zero pMicroPerMacroNom yields
          // NaN, which Convert.ToUInt32 rejects with OverflowException.
          UInt32 result = Convert.ToUInt32(localpMicroPerCycle - ((localpDecodingCorrection + localpDelayCompensationA) % localpMicroPerCycle), formatProvider);
          activeCommunicationControllerElement.GetParameter("pMicroInitialOffsetA").Value = result;
        }

        // Check number of attributes pMicroInitialOffsetB is set, if not add them and calculate them ccording cluster spec
        // microInitialOffset_2 = pMicroPerMacroNom - ((pDecodingCorrection + pDelayCompensation_2) mod pMicroPerMacroNom)
        if (activeCommunicationControllerElement.GetParameter("pMicroInitialOffsetB").Value == null)
        {
          Double localpMicroPerCycle = Convert.ToDouble(activeCommunicationControllerElement.GetParameter("pMicroPerMacroNom").Value, formatProvider);
          Double localpDecodingCorrection = Convert.ToDouble(activeCommunicationControllerElement.GetParameter("pDecodingCorrection").Value, formatProvider);
          Double localpDelayCompensationB = Convert.ToDouble(activeCommunicationControllerElement.GetParameter("pDelayCompensationB").Value, formatProvider);
          // Same as channel A but with pDelayCompensationB. Both depend on the pDecodingCorrection
          // filled in just above.
          UInt32 result = Convert.ToUInt32(localpMicroPerCycle - ((localpDecodingCorrection + localpDelayCompensationB) % localpMicroPerCycle), formatProvider);
          activeCommunicationControllerElement.GetParameter("pMicroInitialOffsetB").Value = result;
        }

        // Check number of attribute pSamplesPerMicrotick if not set, add it and calculate it accoring to cluster spec
        // pSamplesPerMicrotick = κ = round(pdMicrotick / gSampleClockPeriod)
        if (activeCommunicationControllerElement.GetParameter("pSamplesPerMicrotick").Value == null)
        {
          // Unlike the other conversions here, no formatProvider is passed, so strings are parsed
          // with the current culture. For example, pdMicrotick 0.025 and gdSampleClockPeriod
          // 0.0125 give 2.
          Double localpdMicrotick = Convert.ToDouble(activeCommunicationControllerElement.GetParameter("pdMicrotick").Value);
          Double localgSampleClockPeriod = Convert.ToDouble(clusterElement.GetParameter("gdSampleClockPeriod").Value);
          UInt32 result = Convert.ToUInt32(Math.Round(localpdMicrotick / localgSampleClockPeriod));
          activeCommunicationControllerElement.GetParameter("pSamplesPerMicrotick").Value = result;
        }

        // Check number of attribute gNetworkManagementVectorLength if not set, add it and set it to 0
        if (clusterElement.GetParameter("gNetworkManagementVectorLength").Value == null)
          clusterElement.GetParameter("gNetworkManagementVectorLength").Value = 0;

        #endregion


      }

      // Calculate gMaxPayloadLenghtDynamic
      clusterElement.GetParameter("gMaxPayloadLengthDynamic").Value = precievedShutdownTime;
      #endregion
    }

    /// <summary>
    /// Records the largest CycleRepetition among LPDUs in static slots and among those in dynamic
    /// slots, split at gNumberOfStaticSlots. Each stays 0 when its segment has no LPDU. For
    /// example, static repetitions 1, 4 and 2 give 4.
    /// </summary>
    private void CalculateNumberOfCycles()
    {
      IElement clusterElement = m_ECUNetworkData.GetRootElement().GetChilds(EElementType.Cluster)[0];
      UInt32 numberofstaticslots = (UInt32)clusterElement.GetParameter("gNumberOfStaticSlots").Value;

      int static_cycles = 0;
      int dynamic_cycles = 0;

      foreach (IElementSuperUser ForceSubStateElement in m_ECUNetworkData.GetElements(EElementType.ECULPDU))
      {
        // Parsed without formatProvider, unlike CycleRepetition.
        var slotID = Convert.ToInt32(ForceSubStateElement.GetParameter("SlotId").Value);

        if (slotID <= numberofstaticslots)
        {
          var cycleRepetition = Convert.ToInt32(ForceSubStateElement.GetParameter("CycleRepetition").Value, formatProvider);
          if (static_cycles < cycleRepetition)
            static_cycles = cycleRepetition;
        }
        else
        {
          var cycleRepetition = Convert.ToInt32(ForceSubStateElement.GetParameter("CycleRepetition").Value, formatProvider);
          if (dynamic_cycles < cycleRepetition)
            dynamic_cycles = cycleRepetition;
        }
      }
      clusterElement.GetParameter("NumberOfStaticCycles").Value = Convert.ToInt32(static_cycles, formatProvider);
      clusterElement.GetParameter("NumberOfDynamicCycles").Value = Convert.ToInt32(dynamic_cycles, formatProvider);
    }
    #endregion
  }
}
