/*
 * Fills in derived cluster and controller timing parameters and then validates the loaded FlexRay
 * network model. It works by hooking into a shared DataModelChecker. RegisterAt subscribes
 * CalculateMissingParameterFlexRay and PostCheckFlexRay to that checker's events and installs
 * GetMaxPayloadLength as its payload-limit delegate, so the common checker decides when each one
 * runs. Both handlers read and write parameters in place on the ECUNetworkData model, report
 * problems through the SendMessage delegate, and parse values with FormatProvider. ECUNetworkData
 * and SendMessage must be assigned before the events fire, because the handlers use them without
 * null checks. The two private value helpers at the end turn coded and physical values into typed
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;


using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader.FIBEX.FlexRay
{
  /// <summary>
  /// Its only state is the injected collaborators and the registered common checker, so one
  /// instance can serve one checker at a time.
  /// </summary>
  internal class DataModelCheckerFlexRay
  {
    #region Properties
    /// <summary>
    /// Receives every error and warning as a message id, a priority, this instance as sender, and
    /// an optional argument array. Fatal messages are always followed by an InvalidDataException,
    /// while High ones let processing continue.
    /// </summary>
    private SendMessage m_SendMessage;
    internal SendMessage SendMessage
    {
      get { return m_SendMessage; }
      set { m_SendMessage = value; }
    }
    /// <summary>
    /// The network model that both handlers query by element type and change in place, including
    /// deleting elements.
    /// </summary>
    private IDataStructureSuperUser m_ECUNetworkData;
    internal IDataStructureSuperUser ECUNetworkData
    {
      get { return m_ECUNetworkData; }
      set { m_ECUNetworkData = value; }
    }
    /// <summary>
    /// Passed to most Convert and TryParse calls so that numbers stored as text are read with one
    /// culture.
    /// </summary>
    private IFormatProvider m_FormatProvider;
    public IFormatProvider FormatProvider
    {
      get { return m_FormatProvider; }
      set { m_FormatProvider = value; }
    }

    #endregion Properties

    #region Ctor

    /// <summary>
    /// Does no setup; the properties and RegisterAt must be called afterwards.
    /// </summary>
    public DataModelCheckerFlexRay()
    {
    }
    #endregion Ctor

    #region Methods
    /// <summary>
    /// Kept so that PostCheckFlexRay can ask the shared checker to remove frames.
    /// </summary>
    private DataModelChecker m_CommonChecker;
    /// <summary>
    /// The handlers are added with +=, so calling this twice on the same checker would run each
    /// handler twice per event. The payload delegate is assigned with =, so it replaces any earlier
    /// one.
    /// </summary>
    public void RegisterAt(DataModelChecker commonChecker)
    {
      m_CommonChecker = commonChecker;
      m_CommonChecker.CalculateMissingParameterEvent += new DataModelChecker.CalculateMissingParameterDelegate(CalculateMissingParameterFlexRay);
      m_CommonChecker.PostCheckEvent += new DataModelChecker.PostCheckDelegate(PostCheckFlexRay);
      m_CommonChecker.GetMaxPayloadLengthRequest = new DataModelChecker.GetMaxPayloadLengthDelegate(GetMaxPayloadLength);
    }

    /// <summary>
    /// Returns a fixed 254 whatever the loaded cluster says. The common checker reaches it through
    /// GetMaxPayloadLengthRequest.
    /// </summary>
    public int GetMaxPayloadLength()
    {
      return 254;
    }

    /// <summary>
    /// Uses only the first cluster and does nothing when the model has none. Most derived values
    /// are written only when the parameter is still null, so values from the input win. The blocks
    /// must keep their order: gdBit is filled first because later formulas read it, and the wake-up
    /// Tx values are stored before the Rx values that read them back.
    /// </summary>
    private void CalculateMissingParameterFlexRay()
    {
      if(m_ECUNetworkData.GetRootElement().GetChilds(EElementType.Cluster).Count> 0)
        {
        // Running maximum of pPayloadLengthDynMax over all controllers, stored on the cluster
        // after the controller loop.
        uint lMaxPayloadLengthDynamic = 0;

        IElement cluster = m_ECUNetworkData.GetRootElement().GetChilds(EElementType.Cluster)[0];

        // Only gdMacrotick goes through Convert. The slot and minislot counts are unboxed with
        // (uint), so they must already be stored as uint; a boxed int or a string would throw
        // InvalidCastException.
        double gdMacrotick = Convert.ToDouble(cluster.GetParameter("gdMacrotick").Value, m_FormatProvider);
        uint gdStaticSlot = (uint)cluster.GetParameter("gdStaticSlot").Value;
        uint gNumberOfStaticSlots = (uint)cluster.GetParameter("gNumberOfStaticSlots").Value;
        // The uint product is formed first and then scaled by the macrotick length. For example,
        // 60 slots × 24 macroticks × 1.0 gives 1440.
        double StaticPartLength = Convert.ToDouble((gNumberOfStaticSlots * gdStaticSlot * gdMacrotick), m_FormatProvider);
        uint gdMinislot = (uint)cluster.GetParameter("gdMinislot").Value;
        uint gNumberOfMinislots = (uint)cluster.GetParameter("gNumberOfMinislots").Value;
        double DynamicPartLength = Convert.ToDouble((gNumberOfMinislots * gdMinislot * gdMacrotick), m_FormatProvider);

        // Stored for later consumers; PostCheckFlexRay recomputes both lengths itself instead of
        // reading these back.
        cluster.GetParameter("StaticPartLength").Value = StaticPartLength;
        cluster.GetParameter("DynamicPartLength").Value = DynamicPartLength;

        int lResultStatic = 0;
        int lResultDynamic = 0;

        // gdBit is derived as the reciprocal of Speed, so a Speed of 10 gives 0.1. A Speed of 0
        // gives positive infinity, because double division does not throw.
        if(cluster.GetParameter("gdBit").Value == null)
          {
          double Speed =
            Convert.ToDouble(cluster.GetParameter("Speed").Value, m_FormatProvider);
          cluster.GetParameter("gdBit").Value =
            (double)(1 /
            Speed);
          }

        // With gdTSSTransmitter 9 and gdBit 0.1, the result is 2·39·(1.0015/0.9985) ≈ 78.23, plus
        // 0.8/0.09985 ≈ 8.01, which is 86.25 and rounds up to 87.
        if(cluster.GetParameter("gdCASRxLowMax").Value == null)
          {
          double pdTSSTransmitter = Convert.ToDouble(cluster.GetParameter("gdTSSTransmitter").Value, m_FormatProvider);
          double channelIdleDelimiterLength = 30;
          double channelIdleDelimiterTolerance = 0.0015;
          double rxCASTolerance = 0.4;
          double gdBit = Convert.ToDouble(cluster.GetParameter("gdBit").Value, m_FormatProvider);
          double gdBitMin = gdBit * (1 - channelIdleDelimiterTolerance);
          uint gdCASRxLowMax = Convert.ToUInt32(Math.Ceiling(
              2 * (pdTSSTransmitter + channelIdleDelimiterLength) *
              (1 + channelIdleDelimiterTolerance) /
              (1 - channelIdleDelimiterTolerance) +
              2 * rxCASTolerance / gdBitMin),
              m_FormatProvider);
          cluster.GetParameter("gdCASRxLowMax").Value = gdCASRxLowMax;
          }
        // Rounds up, so any fractional bit count costs a whole bit. With gdBit 0.1 this gives 180.
        if(cluster.GetParameter("gdWakeupSymbolTxIdle").Value == null)
          {
          double pdWakeupSymbol = 18;
          double gdBit = Convert.ToDouble(cluster.GetParameter("gdBit").Value, m_FormatProvider);
          uint gdWakeupSymbolTxIdle = Convert.ToUInt32(Math.Ceiling(pdWakeupSymbol / gdBit),
              m_FormatProvider);
          cluster.GetParameter("gdWakeupSymbolTxIdle").Value = gdWakeupSymbolTxIdle;
          }

        // Same rounding as the idle value; gdBit 0.1 gives 60.
        if(cluster.GetParameter("gdWakeupSymbolTxLow").Value == null)
          {
          double pdWakeupSymbol = 6;
          double gdBit = Convert.ToDouble(cluster.GetParameter("gdBit").Value, m_FormatProvider);
          uint gdWakeupSymbolTxLow = Convert.ToUInt32(Math.Ceiling(pdWakeupSymbol / gdBit),
              m_FormatProvider);
          cluster.GetParameter("gdWakeupSymbolTxLow").Value = gdWakeupSymbolTxLow;
          }

        // Reads back the Tx idle and Tx low values stored just above. With 180 and 60: (179.73 −
        // 60.09) / 2.003 ≈ 59.73, which floors to 59.
        if(cluster.GetParameter("gdWakeupSymbolRxIdle").Value == null)
          {
          double channelIdleDelimiterTolerance = 0.0015;
          double gdWakeupSymbolTxIdle = Convert.ToDouble(cluster.GetParameter("gdWakeupSymbolTxIdle").Value, m_FormatProvider);
          double gdWakeupSymbolTxLow = Convert.ToDouble(cluster.GetParameter("gdWakeupSymbolTxLow").Value, m_FormatProvider);
          uint gdWakeupSymbolRxIdle = Convert.ToUInt32(Math.Floor(
              (gdWakeupSymbolTxIdle * (1 - channelIdleDelimiterTolerance) - gdWakeupSymbolTxLow * (1 + channelIdleDelimiterTolerance)) /
              (2 * (1 + channelIdleDelimiterTolerance))),
              m_FormatProvider);
          cluster.GetParameter("gdWakeupSymbolRxIdle").Value = gdWakeupSymbolRxIdle;
          }

        // The inner Ceiling is applied before scaling and the outer Floor applies to the whole
        // difference. With gdBit 0.1: 1.35 / 0.09985 ≈ 13.52, which rounds up to 14. Then
        // 14·0.9985/1.0015 ≈ 13.96, and 60 − 13.96 floors to 46.
        if(cluster.GetParameter("gdWakeupSymbolRxLow").Value == null)
          {
          double channelIdleDelimiterTolerance = 0.0015;
          double gdWakeupSymbolTxLow = Convert.ToDouble(cluster.GetParameter("gdWakeupSymbolTxLow").Value, m_FormatProvider);
          double channelIdleDelimiterLength = 2;
          double rxMaxLookForIdleDetectionLength = 0.45;

          double rxScheduleFrameIdleDelimiterWindow = 0.45;
          double dataBitMin = Convert.ToDouble(cluster.GetParameter("gdBit").Value, m_FormatProvider);

          double rxMinWakeupSymbolLowSequenceLength = dataBitMin * (1 - channelIdleDelimiterTolerance);

          uint gdWakeupSymbolRxLow = Convert.ToUInt32(Math.Floor(gdWakeupSymbolTxLow -
              (Math.Ceiling((channelIdleDelimiterLength * rxMaxLookForIdleDetectionLength + rxScheduleFrameIdleDelimiterWindow) /
              rxMinWakeupSymbolLowSequenceLength)) *
              (1 - channelIdleDelimiterTolerance) / ((1 + channelIdleDelimiterTolerance))
              ), m_FormatProvider);
          cluster.GetParameter("gdWakeupSymbolRxLow").Value = gdWakeupSymbolRxLow;
          }


        // With Tx low 60 and Tx idle 180: 300·1.0015/0.9985 ≈ 300.9, which rounds up to 301.
        if(cluster.GetParameter("gdWakeupSymbolRxWindow").Value == null)
          {
          double channelIdleDelimiterTolerance = 0.0015;
          double gdWakeupSymbolTxIdle = Convert.ToDouble(cluster.GetParameter("gdWakeupSymbolTxIdle").Value, m_FormatProvider);
          double gdWakeupSymbolTxLow = Convert.ToDouble(cluster.GetParameter("gdWakeupSymbolTxLow").Value, m_FormatProvider);
          uint gdWakeupSymbolRxWindow = Convert.ToUInt32(Math.Ceiling(
              (2 * gdWakeupSymbolTxLow + gdWakeupSymbolTxIdle) *
              (1 + channelIdleDelimiterTolerance) /
              (1 - channelIdleDelimiterTolerance)),
              m_FormatProvider);
          cluster.GetParameter("gdWakeupSymbolRxWindow").Value = gdWakeupSymbolRxWindow;
          }

        // gdBit is divided by a fixed 8, so gdBit 0.1 gives 0.0125. pSamplesPerMicrotick is later
        // derived from this value.
        if(cluster.GetParameter("gdSampleClockPeriod").Value == null)
          {
          double gdBit = Convert.ToDouble(cluster.GetParameter("gdBit").Value, m_FormatProvider);
          double cChSampleClockTolerance = 8;
          double gdSampleClockPeriod = gdBit / cChSampleClockTolerance;
          cluster.GetParameter("gdSampleClockPeriod").Value = gdSampleClockPeriod;
          }

        // Both frame counters start at 0, so a cluster without static or without dynamic frames
        // stores 0 cycles for that segment.
        int lSlotId;
        int lRepetition;
        int lNumberOfStaticCycles = 0;
        int lNumberOfDynamicCycles = 0;
        // Each ECUFrame element has its sync and startup flags reset to false, so only a key-slot
        // match below can set them to true.
        foreach(IElementSuperUser lFrameTriggering in m_ECUNetworkData.GetElements(EElementType.ECUFrame))
          {
          lSlotId = Convert.ToInt32(lFrameTriggering.GetParameter("SlotId").Value, m_FormatProvider);
          lFrameTriggering.GetParameter("IsSyncFrame").Value = false;
          lFrameTriggering.GetParameter("IsStartUpFrame").Value = false;
          // A slot id up to gNumberOfStaticSlots counts as static. Its Offset is the start time of
          // that slot: slot 3 with 24 macroticks of 1.0 gives 48. Convert.ToUInt32 rounds the
          // double to the nearest integer, and slot 0 gives a negative value that throws
          // OverflowException.
          if(lSlotId <= gNumberOfStaticSlots)
            {
            lFrameTriggering.GetParameter("Offset").Value =
              Convert.ToUInt32(((lSlotId - 1) * gdMacrotick * gdStaticSlot), m_FormatProvider);
            lRepetition = Convert.ToInt32(lFrameTriggering.GetParameter("CycleRepetition").Value, m_FormatProvider);
            // Keeps the largest CycleRepetition seen among static frames.
            if(lNumberOfStaticCycles < lRepetition)
              {
              lNumberOfStaticCycles = lRepetition;
              }
            }
          else
            {
            // Every dynamic frame gets the same Offset, the end of the static part, because its
            // exact start inside the dynamic segment is not fixed here.
            lFrameTriggering.GetParameter("Offset").Value = Convert.ToUInt32(StaticPartLength, m_FormatProvider);
            lRepetition = Convert.ToInt32(lFrameTriggering.GetParameter("CycleRepetition").Value, m_FormatProvider);
            if(lNumberOfDynamicCycles < lRepetition)
              {
              lNumberOfDynamicCycles = lRepetition;
              }
            }


          // Walks from the frame to its first OutPort parent and then to that port's first
          // CommunicationController parent. Despite its name, lECUFrame holds that controller. The
          // second [0] expects the port to have a controller parent.
          if(lFrameTriggering.GetParents(EElementType.OutPort).Count > 0)
            {
            IElementSuperUser lECUFrame = (IElementSuperUser)(lFrameTriggering.GetParents(EElementType.OutPort)[0].GetParents(EElementType.CommunicationController)[0]);
            if(lECUFrame.GetParameter("pKeySlotId").Value != null)
              {
              int lKeySlotId = Convert.ToInt32(lECUFrame.GetParameter("pKeySlotId").Value, m_FormatProvider);
              // A matching key slot in the static segment copies the controller's sync and startup
              // flags onto the frame. In the dynamic segment it only reports
              // Error_KeySlotIDForDynamicPartFound and processing goes on.
              if(lKeySlotId == lSlotId)
                {
                if(lKeySlotId <= gNumberOfStaticSlots)
                  {
                  if(Convert.ToBoolean(lECUFrame.GetParameter("pKeySlotUsedForSync").Value, m_FormatProvider))
                    {
                    lFrameTriggering.GetParameter("IsSyncFrame").Value = true;
                    }
                  if(Convert.ToBoolean(lECUFrame.GetParameter("pKeySlotUsedForStartup").Value, m_FormatProvider))
                    {
                    lFrameTriggering.GetParameter("IsStartUpFrame").Value = true;
                    }
                  }
                else
                  {
                  m_SendMessage.Invoke(MessageIDList.Error_KeySlotIDForDynamicPartFound, MessagePriority.High,this, new object[] { lECUFrame.Id.ToString() });
                  }
                }
              }
            }
          }

        // Each value is the largest repetition found for that segment; 0 when the segment has no
        // frames.
        cluster.GetParameter("NumberOfStaticCycles").Value = Convert.ToInt32(lNumberOfStaticCycles, m_FormatProvider);
        cluster.GetParameter("NumberOfDynamicCycles").Value = Convert.ToInt32(lNumberOfDynamicCycles, m_FormatProvider);


        // A single builder is reused across controllers and cleared before each append.
        StringBuilder builder = new StringBuilder();
        foreach(IElementSuperUser controller in m_ECUNetworkData.GetElements(EElementType.CommunicationController))
          {
          // A cluster-wide gMacroInitialOffset overwrites both per-channel controller values, even
          // ones that were already set.
          if(cluster.GetParameter("gMacroInitialOffset").Value != null)
            {
            controller.GetParameter("pMacroInitialOffsetA").Value = cluster.GetParameter("gMacroInitialOffset").Value;
            controller.GetParameter("pMacroInitialOffsetB").Value = cluster.GetParameter("gMacroInitialOffset").Value;
            }
          // Built only when absent. It concatenates the FlexRayChannelName of every Channel
          // parent: channels "A" and "B" give "AB". On the first pass the null value appends
          // nothing. The Contains test is a substring match, so a name already present inside the
          // string is skipped.
          if(controller.GetParameter("pWakeupChannel").Value == null)
            {
            foreach(IElementSuperUser channel in controller.GetParents(EElementType.Channel))
              {
              string channelString = channel.GetParameter("FlexRayChannelName").Value.ToString();
              builder.Length = 0;
              builder.Append(controller.GetParameter("pWakeupChannel").Value);
              if(!builder.ToString().Contains(channelString))//if it doesn't contain this entitie
                {
                builder.Append(channelString);
                controller.GetParameter("pWakeupChannel").Value =
                  builder.ToString();
                }
              }
            }
          // A null pPayloadLengthDynMax converts to 0 and so never raises the maximum.
          if(Convert.ToUInt32(controller.GetParameter("pPayloadLengthDynMax").Value, m_FormatProvider) > lMaxPayloadLengthDynamic)
            {
            lMaxPayloadLengthDynamic = Convert.ToUInt32(controller.GetParameter("pPayloadLengthDynMax").Value, m_FormatProvider);
            }
          // Exactly one of the pair is derived from the other. With no nominal value it becomes
          // gdMacrotick / pdMicrotick, for example 1.0 / 0.025 = 40, rounded to the nearest int.
          // Otherwise pdMicrotick is always recomputed from the nominal value, replacing any
          // stored one.
          if(controller.GetParameter("pMicroPerMacroNom").Value == null)
            {
            double pdMicrotick = Convert.ToDouble(controller.GetParameter("pdMicrotick").Value, m_FormatProvider);
            int pMicroPerMacroNom = Convert.ToInt32((gdMacrotick / pdMicrotick), m_FormatProvider);
            controller.GetParameter("pMicroPerMacroNom").Value = pMicroPerMacroNom;
            }
          else
            {
            int lpMicroPerMacroNom = Convert.ToInt32(controller.GetParameter("pMicroPerMacroNom").Value, m_FormatProvider);
            double lpdMicrotick = Convert.ToDouble((gdMacrotick / lpMicroPerMacroNom), m_FormatProvider);
            controller.GetParameter("pdMicrotick").Value = lpdMicrotick;
            }

          // Missing external corrections default to a boxed int 0.
          if(controller.GetParameter("pExternOffsetCorrection").Value == null)
            {
            controller.GetParameter("pExternOffsetCorrection").Value = 0;
            }
          if(controller.GetParameter("pExternRateCorrection").Value == null)
            {
            controller.GetParameter("pExternRateCorrection").Value = 0;
            }
          // Twice the sum of micro per cycle and max drift: 40000 and 600 give 81200.
          if(controller.GetParameter("pdListenTimeout").Value == null)
            {
            double pMicroPerCycle = Convert.ToDouble(controller.GetParameter("pMicroPerCycle").Value, m_FormatProvider);
            double pdMaxDrift = Convert.ToDouble(controller.GetParameter("pdMaxDrift").Value, m_FormatProvider);
            uint pdListenTimeout = Convert.ToUInt32(2 * (pMicroPerCycle + pdMaxDrift), m_FormatProvider);
            controller.GetParameter("pdListenTimeout").Value = pdListenTimeout;
            }
          // Uses its own constants, which differ from the same-named ones in the cluster block. It
          // must come after the microtick block because it reads pdMicrotick. With TSS 9, gdBit
          // 0.1 and microtick 0.025, the ratio is 0.025/0.0125 = 2. The numerator (9+1+1)·8+5+2 is
          // 95, and 95 / 2 = 47.5, which Math.Round takes to the even value 48.
          if(controller.GetParameter("pDecodingCorrection").Value == null)
            {
            double pdTSSTransmitter = Convert.ToDouble(cluster.GetParameter("gdTSSTransmitter").Value, m_FormatProvider);
            double channelIdleDelimiterLength = 1;
            double gdSymbol_EdgeToEdge1Qual_EdgeToEdge2Qual = 2;
            double cChSampleClockTolerance = 8;
            double channelIdleDelimiterTolerance = 5;
            double rxCASTolerance = 2;
            double dataBit = Convert.ToDouble(cluster.GetParameter("gdBit").Value, m_FormatProvider);
            double gdSampleClockPeriodMax = Convert.ToDouble(dataBit / cChSampleClockTolerance, m_FormatProvider);
            double micro = Convert.ToDouble(controller.GetParameter("pdMicrotick").Value, m_FormatProvider);
            double SampleClockTolerance = Convert.ToDouble(micro / gdSampleClockPeriodMax, m_FormatProvider);
            uint pDecodingCorrection = Convert.ToUInt32(Math.Round(((
              pdTSSTransmitter +
              channelIdleDelimiterLength + (0.5 * gdSymbol_EdgeToEdge1Qual_EdgeToEdge2Qual)) * cChSampleClockTolerance +
              channelIdleDelimiterTolerance +
              rxCASTolerance) / SampleClockTolerance),
              m_FormatProvider);
            controller.GetParameter("pDecodingCorrection").Value = pDecodingCorrection;
            }
          // The result is the distance to the next microtick boundary. With 40 microticks per
          // macrotick, a decoding correction of 48 and a delay of 10, the result is 40 − (58 % 40)
          // = 22. A sum that is an exact multiple gives 40, not 0, and a null delay counts as 0.
          if(controller.GetParameter("pMicroInitialOffsetA").Value == null)
            {
            double gdMicroPerMacroNom = Convert.ToDouble(controller.GetParameter("pMicroPerMacroNom").Value, m_FormatProvider);
            double pDecodingCorrection = Convert.ToDouble(controller.GetParameter("pDecodingCorrection").Value, m_FormatProvider);
            double delay = Convert.ToDouble(controller.GetParameter("pDelayCompensationA").Value, m_FormatProvider);
            uint lpMicroInitialOffset = Convert.ToUInt32((gdMicroPerMacroNom - ((pDecodingCorrection + delay) % gdMicroPerMacroNom)), m_FormatProvider);
            controller.GetParameter("pMicroInitialOffsetA").Value = lpMicroInitialOffset;
            }
          // Same calculation as channel A, using pDelayCompensationB.
          if(controller.GetParameter("pMicroInitialOffsetB").Value == null)
            {
            double gdMicroPerMacroNom = Convert.ToDouble(controller.GetParameter("pMicroPerMacroNom").Value, m_FormatProvider);
            double pDecodingCorrection = Convert.ToDouble(controller.GetParameter("pDecodingCorrection").Value, m_FormatProvider);
            double delay = Convert.ToDouble(controller.GetParameter("pDelayCompensationB").Value, m_FormatProvider);
            uint lpMicroInitialOffset = Convert.ToUInt32((gdMicroPerMacroNom - ((pDecodingCorrection + delay) % gdMicroPerMacroNom)), m_FormatProvider);
            controller.GetParameter("pMicroInitialOffsetB").Value = lpMicroInitialOffset;
            }




          // Microtick divided by the sample clock period and rounded: 0.025 / 0.0125 gives 2.
          // These conversions use the current culture rather than FormatProvider.
          if(controller.GetParameter("pSamplesPerMicrotick").Value == null)
            {
            double pdMicroTick = Convert.ToDouble(controller.GetParameter("pdMicrotick").Value);
            double gdSampleClockPeriod = Convert.ToDouble(cluster.GetParameter("gdSampleClockPeriod").Value);
            uint pSamplesPerMicrotick = Convert.ToUInt32(Math.Round(pdMicroTick / gdSampleClockPeriod));
            controller.GetParameter("pSamplesPerMicrotick").Value = pSamplesPerMicrotick;
            }
          // Cluster-level default placed inside the controller loop, so it is set only when at
          // least one controller exists.
          if(cluster.GetParameter("gNetworkManagementVectorLength").Value == null)
            {
            cluster.GetParameter("gNetworkManagementVectorLength").Value = 0;
            }

          }
        // Stored as uint; 0 when there are no controllers or none defines the value.
        cluster.GetParameter("gMaxPayloadLengthDynamic").Value = lMaxPayloadLengthDynamic;
        }
    }

    #region PostCheck
    /// <summary>
    /// Validates the model after parameters are complete, and expects at least one cluster. Each
    /// Fatal message is followed by an InvalidDataException that ends the whole check. High
    /// messages only report, and the frame may be removed.
    /// </summary>
    private void PostCheckFlexRay()
    {
      IList<IElementSuperUser> CommunicationCycles;

      // Despite the variable name, the list holds the ECUFrame elements.
      CommunicationCycles = m_ECUNetworkData.GetElements(EElementType.ECUFrame);

      IElement cluster = m_ECUNetworkData.GetRootElement().GetChilds(EElementType.Cluster)[0];


      double gdMacrotick = Convert.ToDouble(cluster.GetParameter("gdMacrotick").Value, m_FormatProvider);
      uint gdStaticSlot = (uint)cluster.GetParameter("gdStaticSlot").Value;
      uint gNumberOfStaticSlots = (uint)cluster.GetParameter("gNumberOfStaticSlots").Value;
      double StaticPartLength = Convert.ToDouble((gNumberOfStaticSlots * gdStaticSlot * gdMacrotick), m_FormatProvider);
      uint gdMinislot = (uint)cluster.GetParameter("gdMinislot").Value;
      uint gNumberOfMinislots = (uint)cluster.GetParameter("gNumberOfMinislots").Value;
      double DynamicPartLength = Convert.ToDouble((gNumberOfMinislots * gdMinislot * gdMacrotick), m_FormatProvider);


      // gdNIT and gdSymbolWindow are converted from macroticks to time by multiplying by
      // gdMacrotick. gdCycle is unboxed directly, so it must already be stored as a double.
      double gdNIT = Convert.ToDouble((uint)cluster.GetParameter("gdNIT").Value * gdMacrotick, m_FormatProvider);
      double gdSymbolWindow = Convert.ToDouble((uint)cluster.GetParameter("gdSymbolWindow").Value * gdMacrotick, m_FormatProvider);
      double gdCycle = (double)cluster.GetParameter("gdCycle").Value;
      uint gdActionPointOffset = (uint)cluster.GetParameter("gdActionPointOffset").Value;
      uint gdMinislotActionPointOffset = (uint)cluster.GetParameter("gdMinislotActionPointOffset").Value;

      // Extra time added only when there is a dynamic segment and the action point offset is
      // larger than the minislot one. Otherwise it stays 0, which also keeps the uint subtraction
      // from wrapping around.
      uint MinislotApplicationTime = 0;
      if(gNumberOfMinislots > 0 && gdActionPointOffset > gdMinislotActionPointOffset)
      {
        MinislotApplicationTime = gdActionPointOffset - gdMinislotActionPointOffset;
      }

      // gdCycle must equal the floor or the ceiling of the segment sum. For example, 1440 + 3000 +
      // 40 + 13 + 0 gives 4493, so only 4493 passes.
      if(gdCycle != Math.Floor(StaticPartLength + DynamicPartLength + gdNIT + gdSymbolWindow + MinislotApplicationTime * gdMacrotick) && gdCycle != Math.Ceiling(StaticPartLength + DynamicPartLength + gdNIT + gdSymbolWindow + MinislotApplicationTime * gdMacrotick))
        {
          m_SendMessage.Invoke(MessageIDList.Error_pdCycleMismatch, MessagePriority.Fatal, this, null);
          throw new InvalidDataException();
        }

      //Check FrameTriggerings for valid values
      for(int i = 0; i < CommunicationCycles.Count; i++)
        {
        IElementSuperUser CommunicationCycle = CommunicationCycles[i];
        #region new CHECK NULL FRAMES

        // Frames of any of the three null-frame content types are reported and handed to the
        // common checker for removal. The checks below still run on the same element afterwards.
        if ((EFrameContentType)CommunicationCycle.GetParameter("FrameContentType").Value == EFrameContentType.NULLframeAlways
            || (EFrameContentType)CommunicationCycle.GetParameter("FrameContentType").Value == EFrameContentType.NullFrameIfSync
              || (EFrameContentType)CommunicationCycle.GetParameter("FrameContentType").Value == EFrameContentType.NullFrameIfNoSync)
        {
          m_SendMessage.Invoke(MessageIDList.Error_NullFrameRemoved, MessagePriority.High, this, new object[] { CommunicationCycle.GetParameter("FibexId").Value.ToString() });
          m_CommonChecker.RemoveFrame(CommunicationCycle);
        }
        #endregion

        int lRepetition = Convert.ToInt32(CommunicationCycles[i].GetParameter("CycleRepetition").Value, m_FormatProvider);
        int lBase = Convert.ToInt32(CommunicationCycles[i].GetParameter("BaseCycle").Value, m_FormatProvider);
        int lSlotId = Convert.ToInt32(CommunicationCycles[i].GetParameter("SlotId").Value, m_FormatProvider);
        EFrameTriggeringType triggeringType = (EFrameTriggeringType)CommunicationCycles[i].GetParameter("FrameTriggeringType").Value;

        //check for valid cycle repetitions
        if(lRepetition != 1 && lRepetition != 2 && lRepetition != 4 && lRepetition != 8 && lRepetition != 16 && lRepetition != 32 && lRepetition != 64)
        {
          m_SendMessage.Invoke(MessageIDList.Error_InvalidCycleRepetition, MessagePriority.Fatal, this, new object[] { CommunicationCycles[i].GetParameter("FibexId").Value.ToString() });
          throw new InvalidDataException();
        }
        //check base cycles for invalid values
        //base cycle must be smaller than the cycle repetition
        if(lBase >= lRepetition)
        {
          m_SendMessage.Invoke(MessageIDList.Error_InvalidCycleRepetition, MessagePriority.Fatal, this, new object[] { CommunicationCycles[i].GetParameter("FibexId").Value.ToString() });
          throw new InvalidDataException();
        }

        //check for overlapping of cycle repetition
        for(int j = i + 1; j < CommunicationCycles.Count; j++)
        {
          if(lSlotId == Convert.ToInt32(CommunicationCycles[j].GetParameter("SlotId").Value, m_FormatProvider))
          {
            int lRepetition1 = Convert.ToInt32(CommunicationCycles[i].GetParameter("CycleRepetition").Value, m_FormatProvider);
            int lBase1 = Convert.ToInt32(CommunicationCycles[i].GetParameter("BaseCycle").Value, m_FormatProvider);
            int lRepetition2 = Convert.ToInt32(CommunicationCycles[j].GetParameter("CycleRepetition").Value, m_FormatProvider);
            int lBase2 = Convert.ToInt32(CommunicationCycles[j].GetParameter("BaseCycle").Value, m_FormatProvider);
            int delta;
            if(lRepetition1 > lRepetition2)
            {
              delta = Math.Abs(lBase1 - lBase2) % lRepetition2;
            }
            else
            {
              delta = Math.Abs(lBase1 - lBase2) % lRepetition1;
            }
            if(delta == 0)
            {
              m_SendMessage.Invoke(MessageIDList.Error_CycleRepetitionOverlapping,
                MessagePriority.Fatal, this, new object[] { CommunicationCycles[i].GetParameter("FibexId").Value.ToString(),
                    CommunicationCycles[j].GetParameter("FibexId").Value.ToString()});
              throw new InvalidDataException();
            }
          }
        }


        // Static ids must lie between 1 and gNumberOfStaticSlots. Dynamic ids only have an upper
        // bound, the static slots plus the minislots: 60 and 200 allow up to 260.
        if(triggeringType == EFrameTriggeringType.Static)
        {
          if(lSlotId > gNumberOfStaticSlots || lSlotId < 1)
          {
            m_SendMessage.Invoke(MessageIDList.Error_InvalidSlotID,
                  MessagePriority.Fatal, this, new object[] { CommunicationCycles[i].GetParameter("FibexId").Value.ToString() });
            throw new InvalidDataException();
          }
        }
        else//must be dynamic
        {
          if(lSlotId > gNumberOfStaticSlots + gNumberOfMinislots)
          {
            m_SendMessage.Invoke(MessageIDList.Error_InvalidSlotID,
                  MessagePriority.Fatal, this, new object[] { CommunicationCycles[i].GetParameter("FibexId").Value.ToString() });
            throw new InvalidDataException();
          }
        }
        }
      //Check ControllerConfigs for duplacted KeySlots
      IList<IElementSuperUser> controllerConfigs = m_ECUNetworkData.GetElements(EElementType.CommunicationController);
      // Only controllers that have a key slot used for startup or sync take part. Two of them
      // sharing the same pKeySlotId is fatal.
      for(int i = 0; i < controllerConfigs.Count; i++)
        {
        if(controllerConfigs[i].GetParameter("pKeySlotId").Value != null)
          {
          if(Convert.ToBoolean(controllerConfigs[i].GetParameter("pKeySlotUsedForStartup").Value, m_FormatProvider) ||
            Convert.ToBoolean(controllerConfigs[i].GetParameter("pKeySlotUsedForSync").Value, m_FormatProvider))
            {
            for(int j = i + 1; j < controllerConfigs.Count; j++)
              {
              if(Convert.ToBoolean(controllerConfigs[j].GetParameter("pKeySlotUsedForStartup").Value, m_FormatProvider) ||
                Convert.ToBoolean(controllerConfigs[j].GetParameter("pKeySlotUsedForSync").Value, m_FormatProvider))
                {
                if(Convert.ToUInt32(controllerConfigs[i].GetParameter("pKeySlotId").Value, m_FormatProvider) ==
                  Convert.ToUInt32(controllerConfigs[j].GetParameter("pKeySlotId").Value, m_FormatProvider))
                  {
                  m_SendMessage.Invoke(MessageIDList.Error_MultipleKeySlotIDsFound, MessagePriority.Fatal, this, new object[] { controllerConfigs[i].Id.ToString(), controllerConfigs[j].Id.ToString() });
                  throw new InvalidDataException();
                  }
                }
              }
            }
          //check if the KeySlotID lies within any frame
          bool found = false;
          // This walks the same controller, OutPort and frame relation as
          // CalculateMissingParameterFlexRay, but downward. Not finding the key slot among the
          // controller's own frames is only reported with High priority.
          foreach(IElement pduTriggering in controllerConfigs[i].GetChilds(EElementType.OutPort))
            {
            foreach(IElement frameTriggering in pduTriggering.GetChilds(EElementType.ECUFrame))
              {
              if(Convert.ToInt32(frameTriggering.GetParameter("SlotId").Value, null) ==
                Convert.ToInt32(controllerConfigs[i].GetParameter("pKeySlotId").Value, m_FormatProvider))
                {
                found = true;
                }
              }
            }
          if(!found)
            {
            m_SendMessage.Invoke(MessageIDList.Error_KeySlotIDIsNotAFrame, MessagePriority.High, this, new object[] { controllerConfigs[i].Id.ToString() });
            }
          }
        }
      //for all signals check if we have a null signal and remove it if yes
      foreach(IElementSuperUser signal in m_ECUNetworkData.GetElements(EElementType.ECUSignal))
        {
        // Each signal's type is taken from its first ECUCoding child; an Undefined type marks it
        // for removal.
        if((EDataTypes)signal.GetChilds(EElementType.ECUCoding)[0].GetParameter("CodedDataType").Value == EDataTypes.Undefined)
          {
          RemoveSignal(signal);
          }
        }
      }


    #region remove null signal
    /// <summary>
    /// Deletes the signal, its instances, and its coding when no other signal still uses that
    /// coding.
    /// </summary>
    private void RemoveSignal(IElement ECUSignal)
    {

      IElement codedsignal = ECUSignal.GetChilds(EElementType.ECUCoding)[0];

      List<IElement> lToDelete = new List<IElement>();

      // The warning id depends only on whether the coded bit length is at most 64.
      if(Convert.ToInt32(codedsignal.GetParameter("CodedBitLength").Value, m_FormatProvider) <= 64)
        {
        m_SendMessage.Invoke(MessageIDList.Warning_NullSignalCodingDeleted, MessagePriority.High, this, new object[] { codedsignal.Id.ToString(), ECUSignal.ShortName.ToString() });
        }
      else
        {
        m_SendMessage.Invoke(MessageIDList.Warning_NullSignalDeleted, MessagePriority.High, this, new object[] { codedsignal.Id.ToString(), ECUSignal.ShortName.ToString() });
        }
      // The instances are copied to a separate list first, so the child collection is not walked
      // while elements are being deleted.
      foreach(IElement signalInstance in ECUSignal.GetChilds(EElementType.ECUSignalInstance))
        {
        lToDelete.Add(signalInstance);
        }
      {
        for(int i = 0; i < lToDelete.Count; i++)
        {
          RemoveSignalInstance(lToDelete[i]);
        }
        m_ECUNetworkData.DeleteElement(ECUSignal.Id);
        // A coding shared with another ECUSignal is kept; it is deleted only when it has no signal
        // parent left.
        if(codedsignal.GetParents(EElementType.ECUSignal).Count == 0)
          {
          m_ECUNetworkData.DeleteElement(codedsignal.Id);
          }
      }
      }
    /// <summary>
    /// Needs both an ECUFrame and an ECUSignal parent, since each is indexed with [0] before the
    /// instance is deleted.
    /// </summary>
    private void RemoveSignalInstance(IElement SignalInstance)
    {
      SignalInstance.GetParents(EElementType.OutPort);
      SignalInstance.GetParents(EElementType.ECUSubFrame);
      IElement frame = SignalInstance.GetParents(EElementType.ECUFrame)[0];
      IElement signal = SignalInstance.GetParents(EElementType.ECUSignal)[0];
      if(SignalInstance.GetParents(EElementType.ECUSubFrame).Count > 0)
        {
        IElement pduTriggering = SignalInstance.GetParents(EElementType.ECUSubFrame)[0];
        }
      m_ECUNetworkData.DeleteElement(SignalInstance.Id);
    }
    #endregion
    #endregion PostCheck

    #region CheckUperValueCorrectness
    /// <summary>
    /// Parses the handed string as the given dataType and checks that it fits into the coded bit length
    /// </summary>
    /// <param name="value">string which is checked.</param>
    /// <param name="dataType">dataType to which the string is compared</param>
    /// <param name="codedBitLength">number of bits available for the value</param>
    /// <returns>the parsed value if it is valid, otherwise null</returns>
    private object CheckValueCorrectness(string value, EDataTypes dataType, uint codedBitLength)
    {
      bool bresult;
      object lResult = null;
      switch(dataType)
        {
        case EDataTypes.Float:
          float lSingleresult;
          // NumberStyles.Float also accepts exponent text. A float is only accepted when exactly
          // 32 bits are coded.
          bresult = Single.TryParse(value, System.Globalization.NumberStyles.Float, m_FormatProvider, out lSingleresult);
          if(codedBitLength != 32)
            {
            bresult = false;
            }
          if(bresult == true)
            {
            lResult = lSingleresult;
            }

          break;
        case EDataTypes.Double:
          double lDoublresult;
          // A double is only accepted when exactly 64 bits are coded.
          bresult = Double.TryParse(value, System.Globalization.NumberStyles.Float, m_FormatProvider, out lDoublresult);
          if(codedBitLength != 64)
            {
            bresult = false;
            }
          if(bresult == true)
            {
            lResult = lDoublresult;
            }
          break;
        case EDataTypes.SInt16:
          Int16 lint161 = 0;
          bresult = Int16.TryParse(value, System.Globalization.NumberStyles.Float, m_FormatProvider, out lint161);
          if(codedBitLength > 16 || codedBitLength < 1)
            {
            bresult = false;
            }
          if(bresult == true)
            {
            // The mask covers the n−1 value bits below the sign bit. A positive value must fit
            // inside it, and a negative one must have every bit above the mask set. For n = 8 the
            // mask is 127: −100 keeps 0x1C, OR −128 gives back −100 and passes. −200 becomes −72
            // and 200 becomes 72, so both fail.
            ushort mask1 = Convert.ToUInt16(Math.Pow(2, codedBitLength - 1) - 1, m_FormatProvider);
            if(lint161 < 0)
              {
              if(lint161 != Convert.ToDecimal(lint161 & mask1 | ~mask1, m_FormatProvider))
                {
                bresult = false;
                }
              }
            else
              {
              if(lint161 != Convert.ToDecimal(lint161 & mask1, m_FormatProvider))
                {
                bresult = false;
                }
              }
            }
          if(bresult == true)
            {
            lResult = lint161;
            }
          break;
        case EDataTypes.SInt32:
          int lint32 = 0;
          bresult = Int32.TryParse(value, System.Globalization.NumberStyles.Float, m_FormatProvider, out lint32);
          if(codedBitLength > 32 || codedBitLength < 1)
            {
            bresult = false;
            }
          if(bresult == true)
            {
            // Same sign-extension test as SInt16, with the mask widened to 32 bits.
            uint mask = Convert.ToUInt32(Math.Pow(2, codedBitLength - 1) - 1, m_FormatProvider);
            if(lint32 < 0)
              {
              if(lint32 != Convert.ToDecimal(lint32 & (int)mask | ~(int)mask, m_FormatProvider))
                {
                bresult = false;
                }
              }
            else
              {
              if(lint32 != Convert.ToDecimal(lint32 & (int)mask, m_FormatProvider))
                {
                bresult = false;
                }
              }
            }
          if(bresult == true)
            {
            lResult = lint32;
            }
          break;
        case EDataTypes.SInt64:
          Int64 lint64 = 0;
          bresult = Int64.TryParse(value, System.Globalization.NumberStyles.Float, m_FormatProvider, out lint64);
          if(codedBitLength > 64 || codedBitLength < 1)
            {
            bresult = false;
            }
          if(bresult == true)
            {
            // The mask is built bit by bit because Math.Pow returns a double, which cannot hold
            // every 64-bit mask exactly. For n = 64 the mask has 63 bits set.
            ulong lmask = 0;
            for(int i = 0; i < codedBitLength - 1; i++)
              {
              lmask = lmask | (ulong)((ulong)1 << i);
              }
            if(lint64 < 0)
              {
              if(lint64 != Convert.ToDecimal(lint64 & (long)lmask | ~(long)lmask, m_FormatProvider))
                {
                bresult = false;
                }
              }
            else
              {
              if(lint64 != Convert.ToDecimal(lint64 & (long)lmask, m_FormatProvider))
                {
                bresult = false;
                }
              }
            }

          if(bresult == true)
            {
            lResult = lint64;
            }
          break;
        case EDataTypes.SInt8:
          SByte lsbyte = 0;
          bresult = SByte.TryParse(value, System.Globalization.NumberStyles.Float, m_FormatProvider, out lsbyte);
          if(codedBitLength > 8 || codedBitLength < 1)
            {
            bresult = false;
            }
          if(bresult == true)
            {
            // Same signed test for 8 bits. Here the result is assigned inside the range check
            // instead of after it, with the same outcome.
            byte mask = Convert.ToByte(Math.Pow(2, codedBitLength - 1) - 1, m_FormatProvider);
            if(lsbyte < 0)
              {
              if(lsbyte != Convert.ToDecimal(lsbyte & (sbyte)mask | ~mask, m_FormatProvider))
                {
                bresult = false;
                }
              }
            else
              {
              if(lsbyte != Convert.ToDecimal(lsbyte & (sbyte)mask, m_FormatProvider))
                {
                bresult = false;
                }
              }
            if(bresult == true)
              {
              lResult = lsbyte;
              }
            }
          break;
        case EDataTypes.UInt16:
          ushort luint161 = 0;
          bresult = UInt16.TryParse(value, System.Globalization.NumberStyles.Float, m_FormatProvider, out luint161);

          if(codedBitLength > 16 || codedBitLength < 1)
            {
            bresult = false;
            }
          if(bresult == true)
            {
            // Unsigned types need all bits above the lowest n to be zero. For n = 4 the mask is
            // 15, so 20 & 15 = 4, which differs from 20 and fails.
            ushort lmask = Convert.ToUInt16(Math.Pow(2, codedBitLength) - 1, m_FormatProvider);
            if(luint161 != Convert.ToDecimal(luint161 & lmask, m_FormatProvider))
              {
              bresult = false;
              }
            }
          if(bresult == true)
            {
            lResult = luint161;
            }
          break;
        case EDataTypes.UInt32:
          uint luint = 0;
          bresult = UInt32.TryParse(value, System.Globalization.NumberStyles.Float, m_FormatProvider, out luint);
          if(codedBitLength > 32 || codedBitLength < 1)
            {
            bresult = false;
            }
          if(bresult == true)
            {
            // Same unsigned fit test with a 32-bit mask from Math.Pow.
            uint lmask = Convert.ToUInt32(Math.Pow(2, codedBitLength) - 1, m_FormatProvider);
            if(luint != Convert.ToDecimal(luint & lmask, m_FormatProvider))
              {
              bresult = false;
              }
            }
          if(bresult == true)
            {
            lResult = luint;
            }

          break;
        case EDataTypes.UInt64:
          ulong lulong;
          bresult = UInt64.TryParse(value, System.Globalization.NumberStyles.Float, m_FormatProvider, out lulong);
          if(codedBitLength > 64 || codedBitLength < 1)
            {
            bresult = false;
            }
          if(bresult == true)
            {
            // The mask sets the lowest n bits one by one; n = 64 sets all of them.
            ulong lmask = 0;
            for(int i = 0; i < codedBitLength; i++)
              {
              lmask = lmask | (ulong)((ulong)1 << i);
              }
            if(lulong != Convert.ToDecimal(lulong & lmask, m_FormatProvider))
              {
              bresult = false;
              }
            }
          if(bresult == true)
            {
            lResult = lulong;
            }

          break;
        case EDataTypes.UInt8:
          byte lbyte = 0;
          bresult = Byte.TryParse(value, System.Globalization.NumberStyles.Float, m_FormatProvider, out lbyte);
          if(codedBitLength > 8 || codedBitLength < 1)
            {
            bresult = false;
            }
          if(bresult == true)
            {
            // Same unsigned fit test for 8 bits.
            byte lmask = Convert.ToByte(Math.Pow(2, codedBitLength) - 1, m_FormatProvider);
            if(lbyte != Convert.ToDecimal(lbyte & lmask, m_FormatProvider))
              {
              bresult = false;
              }
            }
          if(bresult == true)
            {
            lResult = lbyte;
            }
          break;
        case EDataTypes.Unicode2String://ulong
          // This type is checked exactly like a UInt64, reusing the lulong variable declared in
          // that case.
          bresult = UInt64.TryParse(value, System.Globalization.NumberStyles.Float, m_FormatProvider, out lulong);
          if(codedBitLength > 64 || codedBitLength < 1)
            {
            bresult = false;
            }
          if(bresult == true)
            {
            ulong lmask = 0;
            for(int i = 0; i < codedBitLength; i++)
              {
              lmask = lmask | (ulong)((ulong)1 << i);
              }
            if(lulong != Convert.ToDecimal(lulong & lmask, m_FormatProvider))
              {
              bresult = false;
              }
            }
          if(bresult == true)
            {
            lResult = lulong;
            }
          break;
        case EDataTypes.ByteField:
          // Also checked as a UInt64 of at most 64 coded bits.
          bresult = UInt64.TryParse(value, System.Globalization.NumberStyles.Float, m_FormatProvider, out lulong);
          if(codedBitLength > 64 || codedBitLength < 1)
            {
            bresult = false;
            }
          if(bresult == true)
            {
            ulong lmask = 0;
            for(int i = 0; i < codedBitLength; i++)
              {
              lmask = lmask | (ulong)((ulong)1 << i);
              }
            if(lulong != Convert.ToDecimal(lulong & lmask, m_FormatProvider))
              {
              bresult = false;
              }
            }
          if(bresult == true)
            {
            lResult = lulong;
            }
          break;
        // Any data type not listed gives null.
        default:
          bresult = false;
          lResult = null;
          break;
        }
      return lResult;
      }
    /// <summary>
    /// Calculates the coded invalid value from the physical invalid value of a coding
    /// </summary>
    /// <param name="coding">coding whose invalid value is converted</param>
    /// <returns>the coded invalid value or null</returns>
    private object CalculateCodedInvalidValueFromPhysicalInvalidValue(IElement coding)
    {
      // Converts a physical value to a coded one by inverting the linear rule physical = N0 +
      // N1·coded, so coded = (phys − N0) / N1. With N0 −40, N1 0.5 and a physical value of 215,
      // the result is 510.
      double d1;
      double d2;
      double d3;

      object lResult = null;

      EDataTypes dataType = (EDataTypes)coding.GetParameter("CodedDataType").Value;
      ECodedToPhysConversionType conversion = (ECodedToPhysConversionType)coding.GetParameter("CodedToPhysConversionType").Value;
      uint CodedBitLength = Convert.ToUInt32(coding.GetParameter("CodedBitLength").Value, m_FormatProvider);

      //conversion either linear or rational
      if(conversion == ECodedToPhysConversionType.Linear)
        {
        // Any of the three values failing to parse leaves the result null.
        bool b1 = Double.TryParse(coding.GetParameter("N0").Value.ToString(), System.Globalization.NumberStyles.Float, m_FormatProvider, out d1);
        if(b1 == true)
          {
          b1 = Double.TryParse(coding.GetParameter("N1").Value.ToString(), System.Globalization.NumberStyles.Float, m_FormatProvider, out d2);
          if(b1 == true)
            {
            b1 = Double.TryParse(coding.GetParameter("PhysInvalidValue").Value.ToString(), System.Globalization.NumberStyles.Float, m_FormatProvider, out d3);
            if(b1 == true)
              {
              // Float and double codings keep the unrounded quotient as a double.
              if(dataType == EDataTypes.Float || dataType == EDataTypes.Double)
                {
                try
                  {
                  double v = (d3 - d1) / d2;
                  lResult = v;
                  }
                catch
                  {
                  lResult = null;
                  }
                }
              else
                {
                try
                  {
                  // Integer codings are rounded with Math.Round, which takes halves to even, and
                  // returned as decimal. If N1 is 0 the quotient is infinite or NaN,
                  // Convert.ToDecimal throws, and the catch returns null.
                  decimal v = Convert.ToDecimal(Math.Round((d3 - d1) / d2), m_FormatProvider);
                  lResult = v;
                  }
                catch
                  {
                  lResult = null;
                  }
                }
              }

            }

          }
        }
      else
        {
        // Any conversion other than linear returns the physical invalid value unchanged as text.
        lResult = coding.GetParameter("PhysInvalidValue").Value.ToString();
        }
      return lResult;
      }

    #endregion CheckUperValueCorrectness

    #endregion Methods
    }
}
