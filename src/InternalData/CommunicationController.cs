/*
 * Models a communication controller as one element in a graph of linked elements. It holds a set
 * of typed IParameter values, each registered in the inherited parameter collection under its Id.
 * It also holds five lists that link it to parent ECU and Channel elements and to child InPort,
 * OutPort and HILCCBuffer elements. A new instance builds empty lists and then the parameters. A
 * deserialized instance restores the lists from SerializationInfo, builds the parameters the same
 * way, then copies in stored values from the inherited m_DeserializedParametes dictionary.
 * GetObjectData writes the keys that constructor reads, RebuildInterconnections hands the restored
 * lists to the inherited linking helpers, and the Register/Unregister overrides update the local
 * lists before calling the base class.
 */
using System;
using System.Collections.Generic;
using torneTec.FlexRayMM.ProjectManager.Interfaces;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace torneTec.FlexRayMM.DataManager.InternalData
{
    /// <summary>
    /// The custom GetObjectData and the (SerializationInfo, StreamingContext) constructor are a
    /// matched pair: each key string one of them writes, the other looks up by the same string, so
    /// they must be changed together.
    /// </summary>
    [Serializable]
    class CommunicationController : Element
    {
          /// <summary>
          /// define parameters to store current values
          /// </summary>
        #region Members


          protected IParameter m_LongNameEn;
          /// <summary>
          /// These name and description fields, with m_LongNameEn above, are protected and typed
          /// String; the deserialization constructor restores them with Convert.ToString, so a
          /// stored number would come back as its en-US text.
          /// </summary>
          protected IParameter m_LongNameDe;
          protected IParameter m_DescriptionEn;
          protected IParameter m_DescriptionDe;
          /// <summary>
          /// From here on the fields are private; each holds one typed value created in
          /// CreateParameters and stays null until that method runs, so no member may read them
          /// earlier.
          /// </summary>
          private IParameter m_pClusterDriftDamping;
          private IParameter m_pDelayCompensationA;
          private IParameter m_pDelayCompensationB;
          private IParameter m_pdListenTimeout;
          private IParameter m_pdMaxDrift;
          private IParameter m_pExternOffsetCorrection;
          private IParameter m_pExternRateCorrection;
          private IParameter m_pKeySlotId;
          private IParameter m_pKeySlotUsedForStartup;
          private IParameter m_pKeySlotUsedForSync;
          private IParameter m_pLatestTx;
          private IParameter m_pMicroPerCycle;
          private IParameter m_pMicroPerMacroNom;
          private IParameter m_pdMicrotick;
          private IParameter m_pOffsetCorrectionOut;
          private IParameter m_pPayloadLengthDynMax;
          private IParameter m_pRateCorrectionOut;
          private IParameter m_pWakeupChannel;
          private IParameter m_pWakeupPattern;
          private IParameter m_pMacroInitialOffsetA;
          private IParameter m_pMacroInitialOffsetB;
          private IParameter m_pMicroInitialOffsetA;
          private IParameter m_pMicroInitialOffsetB;
          private IParameter m_pdAcceptedStartupRange;
          private IParameter m_pDecodingCorrection;
          private IParameter m_pSamplesPerMicrotick;
          private IParameter m_ControllerNo;
          private IParameter m_BoardNo;
          private IParameter m_CCType;
          private IParameter m_MessageBuffer1DataSize;
          private IParameter m_MessageBuffer2DataSize;
          private IParameter m_LastMessageBufferInSegment1;
          private IParameter m_BuffersNumber;
          private IParameter m_TerminationMode;
          private IParameter m_CCMembership;
          private IParameter m_IsLeadingColdStarter;
          private IParameter m_Protocol;
          private IParameter m_TIME_SEG0;
          private IParameter m_TIME_SEG1;
          private IParameter m_SYNC_JUMP_WIDTH;
          private IParameter m_NUMBER_OF_SAMPLES;
          /// <summary>
          /// Relationship lists: ECU and Channel hold parents, while InPort, OutPort and
          /// HILCCBuffer hold children; they are plain lists, so the same element can appear twice,
          /// and GetChilds/GetParents hand out these very instances.
          /// </summary>
          private IList<IElement> m_ECU;
          private IList<IElement> m_Channel;
          private IList<IElement> m_InPort;
          private IList<IElement> m_OutPort;
          private IList<IElement> m_HILCCBuffer;

        #endregion Members

        /// <summary> 
        /// Constructor for new Obj.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="sendMessage"></param>
        public CommunicationController(String id, SendMessage sendMessage)
            : base(id, sendMessage)
        {
            /// initial Type
            this.m_Type = EElementType.CommunicationController;

            // initial list members
            this.m_ECU = new List<IElement>(1);
            // Both parent lists start with room for one entry, but List grows on demand, so a
            // second ECU or Channel is still accepted.
            this.m_Channel = new List<IElement>(1);
            m_InPort = new List<IElement>();
            m_OutPort = new List<IElement>();
            this.m_HILCCBuffer = new List<IElement>();
            // CreateParameters runs last; it passes the inherited m_SendMessage to each Parameter
            // and fills the fields that every other member dereferences.
            this.CreateParameters();
        }
        /// <summary> 
        /// Constructor for Deserialization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public CommunicationController(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Any exception in this block, whether from a missing list key, a failed cast or an
            // overflowing conversion, is caught below and replaced by a plain
            // SerializationException.
            try
            {
                /// deserialize list members
                m_ECU = (IList<IElement>)info.GetValue("m_ECU", typeof(IList<IElement>));
                // Like m_ECU above, each list is read with info.GetValue, which throws if its key
                // is absent; the elements it holds are passed to the linking helpers only later,
                // in RebuildInterconnections.
                m_Channel = (IList<IElement>)info.GetValue("m_Channel", typeof(IList<IElement>));
                m_InPort = (IList<IElement>)info.GetValue("m_InPort", typeof(IList<IElement>)); 
                m_OutPort = (IList<IElement>)info.GetValue("m_OutPort", typeof(IList<IElement>)); 
                m_HILCCBuffer = (IList<IElement>)info.GetValue("m_HILCCBuffer", typeof(IList<IElement>));  
                           
                // CreateParameters must run before any Value assignment below, because until then
                // every parameter field is null; each parameter starts from the arguments
                // CreateParameters gives it and is overwritten only where a stored value exists.
                this.CreateParameters();
                object parameter;
                // Conversions use the en-US culture so that stored text parses the same on any
                // machine: the string "12.5" for pdMicrotick becomes 12.5, whereas under a culture
                // that uses '.' as its group separator it would parse as 125.
                IFormatProvider En = System.Globalization.CultureInfo.GetCultureInfo("en-US");

                // Each block below follows one rule: a key that is absent, or present with a null
                // value, leaves the parameter as CreateParameters made it; otherwise the stored
                // object is converted to the parameter's declared type and assigned. The keys
                // carry the m_ prefix used by GetObjectData, not the parameter Ids.
                if ((m_DeserializedParametes.TryGetValue("m_LongNameEn", out parameter)) && (parameter != null))
                {
                    this.m_LongNameEn.Value = Convert.ToString(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_LongNameDe", out parameter)) && (parameter != null))
                {
                    this.m_LongNameDe.Value = Convert.ToString(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_DescriptionEn", out parameter)) && (parameter != null))
                {
                    this.m_DescriptionEn.Value = Convert.ToString(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_DescriptionDe", out parameter)) && (parameter != null))
                {
                    this.m_DescriptionDe.Value = Convert.ToString(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pClusterDriftDamping", out parameter)) && (parameter != null))
                {
                    // Convert.ToUInt32 accepts the boxed UInt32 that GetObjectData wrote as it is;
                    // a negative or too-large number throws OverflowException, and a fractional
                    // double is rounded to the nearest even value, so 2.5 becomes 2 and 3.5
                    // becomes 4.
                    this.m_pClusterDriftDamping.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pDelayCompensationA", out parameter)) && (parameter != null))
                {
                    this.m_pDelayCompensationA.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pDelayCompensationB", out parameter)) && (parameter != null))
                {
                    this.m_pDelayCompensationB.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pdListenTimeout", out parameter)) && (parameter != null))
                {
                    this.m_pdListenTimeout.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pdMaxDrift", out parameter)) && (parameter != null))
                {
                    this.m_pdMaxDrift.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pExternOffsetCorrection", out parameter)) && (parameter != null))
                {
                    this.m_pExternOffsetCorrection.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pExternRateCorrection", out parameter)) && (parameter != null))
                {
                    this.m_pExternRateCorrection.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pKeySlotId", out parameter)) && (parameter != null))
                {
                    this.m_pKeySlotId.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pKeySlotUsedForStartup", out parameter)) && (parameter != null))
                {
                    // Convert.ToBoolean accepts a boxed bool or the text "True"/"False" in any
                    // case; other text throws FormatException, which ends up as
                    // SerializationException.
                    this.m_pKeySlotUsedForStartup.Value = Convert.ToBoolean(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pKeySlotUsedForSync", out parameter)) && (parameter != null))
                {
                    this.m_pKeySlotUsedForSync.Value = Convert.ToBoolean(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pLatestTx", out parameter)) && (parameter != null))
                {
                    this.m_pLatestTx.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pMicroPerCycle", out parameter)) && (parameter != null))
                {
                    this.m_pMicroPerCycle.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pMicroPerMacroNom", out parameter)) && (parameter != null))
                {
                    this.m_pMicroPerMacroNom.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pdMicrotick", out parameter)) && (parameter != null))
                {
                    this.m_pdMicrotick.Value = Convert.ToDouble(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pOffsetCorrectionOut", out parameter)) && (parameter != null))
                {
                    this.m_pOffsetCorrectionOut.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pPayloadLengthDynMax", out parameter)) && (parameter != null))
                {
                    this.m_pPayloadLengthDynMax.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pRateCorrectionOut", out parameter)) && (parameter != null))
                {
                    this.m_pRateCorrectionOut.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pWakeupChannel", out parameter)) && (parameter != null))
                {
                    // pWakeupChannel is declared as String in CreateParameters, so it is read back
                    // with Convert.ToString rather than as a number.
                    this.m_pWakeupChannel.Value = Convert.ToString(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pWakeupPattern", out parameter)) && (parameter != null))
                {
                    this.m_pWakeupPattern.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_TerminationMode", out parameter)) && (parameter != null))
                {
                    // TerminationMode is restored here among the p-prefixed values; the order of
                    // these blocks does not matter, since each touches only its own field and key.
                    this.m_TerminationMode.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pMacroInitialOffsetA", out parameter)) && (parameter != null))
                {
                    this.m_pMacroInitialOffsetA.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pMacroInitialOffsetB", out parameter)) && (parameter != null))
                {
                    this.m_pMacroInitialOffsetB.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pMicroInitialOffsetA", out parameter)) && (parameter != null))
                {
                    this.m_pMicroInitialOffsetA.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pMicroInitialOffsetB", out parameter)) && (parameter != null))
                {
                    this.m_pMicroInitialOffsetB.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pdAcceptedStartupRange", out parameter)) && (parameter != null))
                {
                    this.m_pdAcceptedStartupRange.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pDecodingCorrection", out parameter)) && (parameter != null))
                {
                    this.m_pDecodingCorrection.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_pSamplesPerMicrotick", out parameter)) && (parameter != null))
                {
                    this.m_pSamplesPerMicrotick.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_ControllerNo", out parameter)) && (parameter != null))
                {
                    this.m_ControllerNo.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_BoardNo", out parameter)) && (parameter != null))
                {
                    this.m_BoardNo.Value = Convert.ToUInt32(parameter, En);
                }
              
                if ((m_DeserializedParametes.TryGetValue("m_CCType", out parameter)) && (parameter != null))
                {
                    // CCType is unboxed with a direct cast instead of Convert, so it relies on the
                    // stored object being the ESupportedCCType value that GetObjectData wrote; a
                    // stored string, for example, makes the cast throw InvalidCastException, which
                    // the catch turns into SerializationException.
                    this.m_CCType.Value = (ESupportedCCType)parameter;
                }

                if ((m_DeserializedParametes.TryGetValue("m_MessageBuffer1DataSize", out parameter)) && (parameter != null))
                {
                    this.m_MessageBuffer1DataSize.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_MessageBuffer2DataSize", out parameter)) && (parameter != null))
                {
                    this.m_MessageBuffer2DataSize.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_LastMessageBufferInSegment1", out parameter)) && (parameter != null))
                {
                    this.m_LastMessageBufferInSegment1.Value = Convert.ToUInt32(parameter, En);
                }

                if ((m_DeserializedParametes.TryGetValue("m_BuffersNumber", out parameter)) && (parameter != null))
                {
                    this.m_BuffersNumber.Value = Convert.ToUInt32(parameter, En);
                }

               // parameter might be not contained in the deserialized file
               // default value provided for this case
                if (m_DeserializedParametes.TryGetValue("m_CCMembership", out parameter))
                {
                    // CCMembership differs from the others: a key that is present with a null
                    // value explicitly sets 1, while an absent key leaves the parameter as
                    // CreateParameters built it, where 1 is passed as the third constructor
                    // argument.
                    if (parameter != null)
                    {
                        // Converted to Int32, not UInt32, to match the Int32 type declared for
                        // this parameter in CreateParameters.
                        this.m_CCMembership.Value = Convert.ToInt32(parameter, En);
                    }
                    else
                    {
                        this.m_CCMembership.Value = 1;
                    }
                }
                
                // parameter might be not contained in the deserialized file
                if ((m_DeserializedParametes.TryGetValue("m_IsLeadingColdStarter", out parameter)) && (parameter != null))
                {
                    // If this key is missing or null, the flag keeps whatever CreateParameters
                    // gave it; that method builds this parameter with null as the third argument.
                    this.m_IsLeadingColdStarter.Value = Convert.ToBoolean(parameter, En);
                }



            }
            catch
            {
                // The caught exception is not attached, so the caller sees a
                // SerializationException that names neither the key nor the underlying error.
                throw new SerializationException();
            }

        }

        /// <summary>
        /// Rebuild interconnections between elements after deserialization process.
        /// Add child and parent to their members List.
        /// </summary>
        /// <param name="sendMessage"></param>
        public override void RebuildInterconnections(SendMessage sendMessage)
        {
            // The base class runs first with the message delegate; then the parent lists restored
            // in the deserialization constructor go to AddListToParents and the child lists to
            // AddListToChilds.
            base.RebuildInterconnections(sendMessage);
            
            AddListToParents(this.m_ECU);
            AddListToParents(this.m_Channel);
            // InPort, OutPort and HILCCBuffer are all child lists and share AddListToChilds; a new
            // relationship list must be added here as well as to GetObjectData, the
            // deserialization constructor and the matching Get, Register and Unregister switches.
            AddListToChilds(this.m_InPort);
            AddListToChilds(this.m_OutPort);
            AddListToChilds(this.m_HILCCBuffer);
        }

        /// <summary>
        /// Create all parameters of element, and add it to parameter hashtable
        /// </summary>
        protected void CreateParameters()
        {
            // Every parameter is built the same way: an Id string, its value type, a third
            // argument that is null for all but CCMembership, false, and the shared m_SendMessage.
            // It is then added to m_ParametersCollection under that Id.
            this.m_LongNameEn = new Parameter("LongNameEn", typeof(String), null, false, m_SendMessage);
            // The collection key is the parameter's own Id, such as "LongNameEn", which differs
            // from the "m_LongNameEn" key used during serialization.
            this.m_ParametersCollection.Add(this.m_LongNameEn.Id, this.m_LongNameEn);

            this.m_LongNameDe = new Parameter("LongNameDe", typeof(String), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_LongNameDe.Id, this.m_LongNameDe);

            this.m_DescriptionEn = new Parameter("DescriptionEn", typeof(String), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_DescriptionEn.Id, this.m_DescriptionEn);

            this.m_DescriptionDe = new Parameter("DescriptionDe", typeof(String), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_DescriptionDe.Id, this.m_DescriptionDe);

            this.m_pClusterDriftDamping = new Parameter("pClusterDriftDamping", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pClusterDriftDamping.Id, this.m_pClusterDriftDamping);

            this.m_pDelayCompensationA = new Parameter("pDelayCompensationA", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pDelayCompensationA.Id, this.m_pDelayCompensationA);

            this.m_pDelayCompensationB = new Parameter("pDelayCompensationB", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pDelayCompensationB.Id, this.m_pDelayCompensationB);

            this.m_pdListenTimeout = new Parameter("pdListenTimeout", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pdListenTimeout.Id, this.m_pdListenTimeout);

            this.m_pdMaxDrift = new Parameter("pdMaxDrift", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pdMaxDrift.Id, this.m_pdMaxDrift);

            this.m_pExternOffsetCorrection = new Parameter("pExternOffsetCorrection", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pExternOffsetCorrection.Id, this.m_pExternOffsetCorrection);

            this.m_pExternRateCorrection = new Parameter("pExternRateCorrection", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pExternRateCorrection.Id, this.m_pExternRateCorrection);

            this.m_pKeySlotId = new Parameter("pKeySlotId", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pKeySlotId.Id, this.m_pKeySlotId);

            this.m_pKeySlotUsedForStartup = new Parameter("pKeySlotUsedForStartup", typeof(Boolean), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pKeySlotUsedForStartup.Id, this.m_pKeySlotUsedForStartup);

            this.m_pKeySlotUsedForSync = new Parameter("pKeySlotUsedForSync", typeof(Boolean), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pKeySlotUsedForSync.Id, this.m_pKeySlotUsedForSync);

            this.m_pLatestTx = new Parameter("pLatestTx", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pLatestTx.Id, this.m_pLatestTx);

            this.m_pMicroPerCycle = new Parameter("pMicroPerCycle", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pMicroPerCycle.Id, this.m_pMicroPerCycle);

            this.m_pMicroPerMacroNom = new Parameter("pMicroPerMacroNom", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pMicroPerMacroNom.Id, this.m_pMicroPerMacroNom);

            this.m_pdMicrotick = new Parameter("pdMicrotick", typeof(Double), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pdMicrotick.Id, this.m_pdMicrotick);

            this.m_pOffsetCorrectionOut = new Parameter("pOffsetCorrectionOut", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pOffsetCorrectionOut.Id, this.m_pOffsetCorrectionOut);

            this.m_pPayloadLengthDynMax = new Parameter("pPayloadLengthDynMax", typeof(UInt32), null, false, this.m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pPayloadLengthDynMax.Id, this.m_pPayloadLengthDynMax);

            this.m_pRateCorrectionOut = new Parameter("pRateCorrectionOut", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pRateCorrectionOut.Id, this.m_pRateCorrectionOut);

            this.m_pWakeupChannel = new Parameter("pWakeupChannel", typeof(String), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pWakeupChannel.Id, this.m_pWakeupChannel);

            this.m_pWakeupPattern = new Parameter("pWakeupPattern", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pWakeupPattern.Id, this.m_pWakeupPattern);

            this.m_pMacroInitialOffsetA = new Parameter("pMacroInitialOffsetA", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pMacroInitialOffsetA.Id, this.m_pMacroInitialOffsetA);

            this.m_pMacroInitialOffsetB = new Parameter("pMacroInitialOffsetB", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pMacroInitialOffsetB.Id, this.m_pMacroInitialOffsetB);

            this.m_pMicroInitialOffsetA = new Parameter("pMicroInitialOffsetA", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pMicroInitialOffsetA.Id, this.m_pMicroInitialOffsetA);

            this.m_pMicroInitialOffsetB = new Parameter("pMicroInitialOffsetB", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pMicroInitialOffsetB.Id, this.m_pMicroInitialOffsetB);

            this.m_pdAcceptedStartupRange = new Parameter("pdAcceptedStartupRange", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pdAcceptedStartupRange.Id, this.m_pdAcceptedStartupRange);

            this.m_pDecodingCorrection = new Parameter("pDecodingCorrection", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pDecodingCorrection.Id, this.m_pDecodingCorrection);

            this.m_pSamplesPerMicrotick = new Parameter("pSamplesPerMicrotick", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_pSamplesPerMicrotick.Id, this.m_pSamplesPerMicrotick);

            this.m_ControllerNo = new Parameter("ControllerNo", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_ControllerNo.Id, this.m_ControllerNo);

            this.m_BoardNo = new Parameter("BoardNo", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_BoardNo.Id, this.m_BoardNo);
            
            // ESupportedCCType, the declared type here, is the type the deserialization
            // constructor casts the stored CCType object to.
            this.m_CCType = new Parameter("CCType", typeof(ESupportedCCType), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_CCType.Id, this.m_CCType);
            
            // BuffersNumber is created before the two buffer data sizes here but written after
            // CCType in GetObjectData; the order does not matter in either place, because every
            // value is found by key.
            this.m_BuffersNumber = new Parameter("BuffersNumber", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_BuffersNumber.Id, this.m_BuffersNumber);

            this.m_MessageBuffer1DataSize = new Parameter("MessageBuffer1DataSize", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_MessageBuffer1DataSize.Id, this.m_MessageBuffer1DataSize);

            this.m_MessageBuffer2DataSize = new Parameter("MessageBuffer2DataSize", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_MessageBuffer2DataSize.Id, this.m_MessageBuffer2DataSize);

            this.m_LastMessageBufferInSegment1 = new Parameter("LastMessageBufferInSegment1", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_LastMessageBufferInSegment1.Id, this.m_LastMessageBufferInSegment1);

            this.m_TerminationMode = new Parameter("TerminationMode", typeof(UInt32), null, false, this.m_SendMessage);
            this.m_ParametersCollection.Add(this.m_TerminationMode.Id, this.m_TerminationMode);

            // CCMembership is the only parameter given a non-null third argument, 1, and the only
            // one typed Int32; the deserialization constructor also assigns 1 when the stored
            // value is null.
            this.m_CCMembership = new Parameter("CCMembership", typeof(Int32), 1, false, this.m_SendMessage);
            this.m_ParametersCollection.Add(this.m_CCMembership.Id, this.m_CCMembership);

            this.m_IsLeadingColdStarter = new Parameter("IsLeadingColdStarter", typeof(Boolean), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_IsLeadingColdStarter.Id, this.m_IsLeadingColdStarter);

            // bus type of the imported network and the bit timing of a CAN controller
            this.m_Protocol = new Parameter("Protocol", typeof(EProtocolType), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_Protocol.Id, this.m_Protocol);
            this.m_TIME_SEG0 = new Parameter("TIME_SEG0", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_TIME_SEG0.Id, this.m_TIME_SEG0);
            this.m_TIME_SEG1 = new Parameter("TIME_SEG1", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_TIME_SEG1.Id, this.m_TIME_SEG1);
            this.m_SYNC_JUMP_WIDTH = new Parameter("SYNC_JUMP_WIDTH", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_SYNC_JUMP_WIDTH.Id, this.m_SYNC_JUMP_WIDTH);
            this.m_NUMBER_OF_SAMPLES = new Parameter("NUMBER_OF_SAMPLES", typeof(UInt32), null, false, m_SendMessage);
            this.m_ParametersCollection.Add(this.m_NUMBER_OF_SAMPLES.Id, this.m_NUMBER_OF_SAMPLES);
        }

        /// <summary> 
        /// GetObjectData for serialization process.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Keys written here must match the strings the deserialization constructor reads; for
            // the five lists, a renamed key makes info.GetValue fail on load, and the constructor
            // looks up the parameter keys by these same strings in m_DeserializedParametes.
            info.AddValue("m_ECU", this.m_ECU);
            info.AddValue("m_Channel", this.m_Channel);
            info.AddValue("m_InPort", this.m_InPort);
            info.AddValue("m_OutPort", this.m_OutPort);
            info.AddValue("m_HILCCBuffer", this.m_HILCCBuffer);

            // Each parameter is stored as its Value object as it stands, so an unset parameter may
            // be written as null, which is why every restore step checks for null before
            // converting.
            info.AddValue("m_LongNameEn", this.m_LongNameEn.Value);
            info.AddValue("m_LongNameDe", this.m_LongNameDe.Value);
            info.AddValue("m_DescriptionEn", this.m_DescriptionEn.Value);
            info.AddValue("m_DescriptionDe", this.m_DescriptionDe.Value);
            info.AddValue("m_pClusterDriftDamping", this.m_pClusterDriftDamping.Value);
            info.AddValue("m_pDelayCompensationA", this.m_pDelayCompensationA.Value);
            info.AddValue("m_pDelayCompensationB", this.m_pDelayCompensationB.Value);
            info.AddValue("m_pdListenTimeout", this.m_pdListenTimeout.Value);
            info.AddValue("m_pdMaxDrift", this.m_pdMaxDrift.Value);
            info.AddValue("m_pExternOffsetCorrection", this.m_pExternOffsetCorrection.Value);
            info.AddValue("m_pExternRateCorrection", this.m_pExternRateCorrection.Value);
            info.AddValue("m_pKeySlotId", this.m_pKeySlotId.Value);
            info.AddValue("m_pKeySlotUsedForStartup", this.m_pKeySlotUsedForStartup.Value);
            info.AddValue("m_pKeySlotUsedForSync", this.m_pKeySlotUsedForSync.Value);
            info.AddValue("m_pLatestTx", this.m_pLatestTx.Value);
            info.AddValue("m_pMicroPerCycle", this.m_pMicroPerCycle.Value);
            info.AddValue("m_pMicroPerMacroNom", this.m_pMicroPerMacroNom.Value);
            info.AddValue("m_pdMicrotick", this.m_pdMicrotick.Value);
            info.AddValue("m_pOffsetCorrectionOut", this.m_pOffsetCorrectionOut.Value);
            info.AddValue("m_pPayloadLengthDynMax", this.m_pPayloadLengthDynMax.Value);
            info.AddValue("m_pRateCorrectionOut", this.m_pRateCorrectionOut.Value);
            info.AddValue("m_pWakeupChannel", this.m_pWakeupChannel.Value);
            info.AddValue("m_pWakeupPattern", this.m_pWakeupPattern.Value);
            info.AddValue("m_TerminationMode", this.m_TerminationMode.Value);
            info.AddValue("m_ControllerNo", this.m_ControllerNo.Value);
            info.AddValue("m_BoardNo", this.m_BoardNo.Value);
            // CCType's Value is written as it is; on load it is cast straight to ESupportedCCType
            // rather than converted.
            info.AddValue("m_CCType", this.m_CCType.Value);
            info.AddValue("m_BuffersNumber", this.m_BuffersNumber.Value);

            info.AddValue("m_pMacroInitialOffsetA", this.m_pMacroInitialOffsetA.Value);
            info.AddValue("m_pMacroInitialOffsetB", this.m_pMacroInitialOffsetB.Value);
            info.AddValue("m_pMicroInitialOffsetA", this.m_pMicroInitialOffsetA.Value);
            info.AddValue("m_pMicroInitialOffsetB", this.m_pMicroInitialOffsetB.Value);
            info.AddValue("m_pdAcceptedStartupRange", this.m_pdAcceptedStartupRange.Value);
            info.AddValue("m_pDecodingCorrection", this.m_pDecodingCorrection.Value);
            info.AddValue("m_pSamplesPerMicrotick", this.m_pSamplesPerMicrotick.Value);
            info.AddValue("m_MessageBuffer1DataSize", this.m_MessageBuffer1DataSize.Value);
            info.AddValue("m_MessageBuffer2DataSize", this.m_MessageBuffer2DataSize.Value);
            info.AddValue("m_LastMessageBufferInSegment1", this.m_LastMessageBufferInSegment1.Value);

            info.AddValue("m_CCMembership", this.m_CCMembership.Value);
            info.AddValue("m_IsLeadingColdStarter", this.m_IsLeadingColdStarter.Value);


            // base.GetObjectData then adds the inherited element data to the same
            // SerializationInfo, where a key name repeated from above would make AddValue throw.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// get IList of child
        /// </summary>
        /// <param name="childType"></param>
        /// <returns></returns>
        public override IList<IElement> GetChilds(EElementType childType)
        {
            // Returns the field itself, not a copy, so a caller that adds to or removes from the
            // result changes this controller's child list directly, bypassing RegisterChild and
            // its base call.
            switch (childType)
            {
                case EElementType.InPort:
                    return this.m_InPort;
                case EElementType.OutPort:
                    return this.m_OutPort;
                case EElementType.HILCCBuffer:
                    return this.m_HILCCBuffer;
                default:
                    // Any type other than the three child kinds, ECU and Channel included, throws
                    // IncorrectElementTypeException rather than returning an empty list.
                    throw new IncorrectElementTypeException(childType);
            }
        }
        /// <summary>
        /// get IList of parent
        /// </summary>
        /// <param name="parentType"></param>
        /// <returns></returns>
        public override IList<IElement> GetParents(EElementType parentType)
        {
            // Like GetChilds, this returns the ECU or Channel list that the controller itself
            // uses, so the caller and the controller share it.
            switch (parentType)
            {
                case EElementType.ECU:
                    return this.m_ECU;
                case EElementType.Channel:
                    return this.m_Channel;
                default:
                    throw new IncorrectElementTypeException(parentType);
            }
        }
        /// <summary>
        /// register child 
        /// </summary>
        /// <param name="childElement"></param>
        public override void RegisterChild(IElementSuperUser childElement)
        {
            // childElement must also be an IElement, because the switch reads Type through this
            // cast; UnregisterChild and both parent methods switch on the argument's own Type
            // instead.
            IElement element = childElement as IElement;
            switch (element.Type)
            {
                case EElementType.InPort:
                    // List.Add performs no duplicate check, so registering the same InPort twice
                    // stores it twice, and a single UnregisterChild then removes only one entry.
                    m_InPort.Add(element);
                    break;
                case EElementType.OutPort:
                    m_OutPort.Add(element);
                    break;
                case EElementType.HILCCBuffer:
                    this.m_HILCCBuffer.Add(element);
                    break;
                default:
                    {
                        // The throw happens before base.RegisterChild, so this method changes no
                        // list and makes no base call for an unsupported child type.
                        throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
                    }

            }
            // The local list is updated before the base call; if the base throws, the element
            // remains in the local list.
            base.RegisterChild(childElement);
        }
        /// <summary>
        /// unregister child
        /// </summary>
        /// <param name="childElement"></param>
        public override void UnregisterChild(IElementSuperUser childElement)
        {
            IElement element = childElement as IElement;
            switch (childElement.Type)
            {
                case EElementType.InPort:
                    // List.Remove returns false for an element that is not in the list, and that
                    // result is ignored, so unregistering an unknown port still reaches
                    // base.UnregisterChild.
                    m_InPort.Remove(element);
                    break;
                case EElementType.OutPort:
                    m_OutPort.Remove(element);
                    break;
                case EElementType.HILCCBuffer:
                    this.m_HILCCBuffer.Remove(element);
                    break;
                default:
                    {
                        // Only the three child types are accepted, mirroring RegisterChild; any
                        // other type throws before base.UnregisterChild runs.
                        throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
                    }
            }
            base.UnregisterChild(childElement);
        }

        /// <summary>
        /// register parent
        /// </summary>
        /// <param name="parentElement"></param>
        public override void RegisterParent(IElementSuperUser parentElement)
        {
            // ECU and Channel are the only parent kinds; the cast result is what goes into the
            // list, while the switch reads parentElement.Type directly.
            IElement element = parentElement as IElement;
            switch (parentElement.Type)
            {
                case EElementType.ECU:
                    // As with children, there is no duplicate check, and the initial capacity of 1
                    // given to m_ECU does not limit how many ECUs can be added.
                    m_ECU.Add(element);
                    break;
                case EElementType.Channel:
                    m_Channel.Add(element);
                    break;

                default:
                    {
                        throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
                    }

            }
            // Base registration follows the local Add, in the same order as the child methods, and
            // is skipped when the default case throws.
            base.RegisterParent(parentElement);
        }
        /// <summary>
        /// unregister parent
        /// </summary>
        /// <param name="parentElement"></param>
        public override void UnregisterParent(IElementSuperUser parentElement)
        {
            IElement element = parentElement as IElement;
            switch (parentElement.Type)
            {
                case EElementType.ECU:
                    // Removes only the first matching entry; an ECU that is not present is
                    // ignored, and the base call still runs.
                    m_ECU.Remove(element);
                    break;
                case EElementType.Channel:
                    m_Channel.Remove(element);
                    break;

                default:
                    {
                        throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
                    }

            }
            // The base class is called last, after the local list has dropped the element.
            base.UnregisterParent(parentElement);
        }
    }
}
