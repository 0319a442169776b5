/*
 * Holds one cluster node of an element tree: a fixed set of typed parameter objects plus lists
 * linking it to Root parents and to Channel and ECU children. Both constructors call
 * CreateParameters to build the parameters and register them in the inherited
 * m_ParametersCollection. The deserialization constructor then copies stored values into them, and
 * RebuildInterconnections later hands the restored lists back to the base class. GetObjectData
 * writes the lists and every parameter value under the same "m_" keys the deserialization
 * constructor looks up. The Register and Unregister methods keep each list in step by element type
 * and reject any other type before calling the base class.
 */
using System;
using System.Collections.Generic;

using System.Runtime.Serialization;
using System.Globalization;
using System.Xml.Schema;
using System.Security.Permissions;

using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData
{
    /// SDD_Header ##################################################################################\n
    ///
    /// This class known as __Cluster__. Inheritance hierarchy is:\n
    /// \n
    /// __Cluster__ -> Element \n
    ///
    ///
    /// <b> Description </b>\n
    /// Cluster is _part_ of \ref Cluster-Instance-Configuration-Object. It is a <b>_central node_</b> of PART_2.\n
    ///
    ///
    /// \n
    /// <b> Note: See also </b>\n
    /// - \ref Networks-Project-Object-2
    /// - \ref FlexRayMM-OVERVIEW-RUN
    ///
    /// #########################################################################  COMPONENTS Cluster
    [Serializable]
    class Cluster : Element
    {
        /// <summary><b> Description </b></br>
        /// The user defined long name of the cluster in english language.
        /// </summary>
        protected IParameter m_LongNameEn;
        /// <summary><b> Description </b></br>
        /// The user defined long name of the cluster in german language.
        /// </summary>
        protected IParameter m_LongNameDe;
        /// <summary><b> Description </b></br>
        /// The user defined description of the cluster in english language.
        /// </summary>
        protected IParameter m_DescriptionEn;
        /// <summary><b> Description </b></br>
        /// The user defined description of the cluster in german language.
        /// </summary>
        protected IParameter m_DescriptionDe;
        /// <summary><b> Description </b></br>
        /// Specifies how the bit values for the bus objects of the cluster are to be calculated.\n
        /// 
        /// <b><i> Valid-Values </i></b>
        ///   - __AUTOSAR (AUTOSAR)__\n
        ///   - __Basic (BASIC)__\n
        /// </summary>
        protected IParameter m_BitCountingPolicy;
       
        // Parts of cluster
        private IParameter m_gdBit;
        /// <summary>
        /// Like every field from m_gdBit down to m_Protocol, this is created in CreateParameters
        /// with a null default. Only its Value changes afterwards, and the same object can also be
        /// reached through m_ParametersCollection under its Id.
        /// </summary>
        private IParameter m_Speed;
        /// <summary>
        /// m_NumberOfCycles, m_NumberOfStaticCycles and m_NumberOfDynamicCycles are the Int32
        /// parameters, restored with Convert.ToInt32.
        /// </summary>
        private IParameter m_NumberOfCycles;
        private IParameter m_NumberOfStaticCycles;
        private IParameter m_StaticPartLength;
        private IParameter m_NumberOfDynamicCycles;
        private IParameter m_DynamicPartLength;
        private IParameter m_gdMacrotick;
        /// <summary>
        /// The run from here to m_gMaxPayloadLengthDynamic, plus m_gListenNoise and
        /// m_gMacroInitialOffset, is typed UInt32. A negative stored number cannot be restored into
        /// these.
        /// </summary>
        private IParameter m_gColdStartAttempts;
        private IParameter m_gdActionPointOffset;
        private IParameter m_gdDynamicSlotIdlePhase;
        private IParameter m_gdMinislot;
        private IParameter m_gNumberOfMinislots;
        private IParameter m_gdMinislotActionPointOffset;
        private IParameter m_gdNIT;
        private IParameter m_gdStaticSlot;
        private IParameter m_gdSymbolWindow;
        private IParameter m_gdTSSTransmitter;
        private IParameter m_gdWakeupSymbolTxIdle;
        private IParameter m_gdWakeupSymbolTxLow;
        private IParameter m_gdWakeupSymbolRxIdle;
        private IParameter m_gdWakeupSymbolRxLow;
        private IParameter m_gdWakeupSymbolRxWindow;
        private IParameter m_gdCASRxLowMax;
        private IParameter m_gMacroPerCycle;
        private IParameter m_gMaxWithoutClockCorrectionPassive;
        private IParameter m_gMaxWithoutClockCorrectionFatal;
        private IParameter m_gNetworkManagementVectorLength;
        private IParameter m_gNumberOfStaticSlots;
        private IParameter m_gOffsetCorrectionStart;
        private IParameter m_gPayloadLengthStatic;
        private IParameter m_gSyncNodeMax;
        private IParameter m_gMaxPayloadLengthDynamic;
        /// <summary>
        /// m_PhysicalLayer, m_SingleChannelCRCSelection and m_XCPMasterNodeId are plain string
        /// parameters, restored through Convert.ToString.
        /// </summary>
        private IParameter m_PhysicalLayer;
        private IParameter m_SingleChannelCRCSelection;
        private IParameter m_gdCycle; // Superframe Length
        private IParameter m_gListenNoise;
        private IParameter m_gMacroInitialOffset;
        private IParameter m_gdSampleClockPeriod;
        private IParameter m_XCPMasterNodeId;
        /// <summary>
        /// This parameter's type is the enum EProtocolType rather than a number or string, and it
        /// starts with a null value.
        /// </summary>
        private IParameter m_Protocol; // bus type of the imported network

        /// <summary>
        /// Filled only by RegisterParent, and only with elements whose Type is Root;
        /// GetParents(Root) returns this list itself.
        /// </summary>
        private IList<IElement> m_Root;
        /// <summary>
        /// Receives every registered element of type Channel, in registration order;
        /// GetChilds(Channel) hands out this same list object.
        /// </summary>
        private IList<IElement> m_Channel;   // yes child's list for A and B channels
        /// <summary>
        /// Receives every registered element of type ECU; an ECU registered twice appears twice,
        /// because List.Add does not check for duplicates.
        /// </summary>
        private IList<IElement> m_ECU;   // yes childs

        /// Interface IO ##################################################################################\n
        /// <b> IO - Interface </b>\n
        /// \n
        /// <b><i> User </i></b>\n
        /// \n dt_Create Secs \n\n
        /// PARAMETERS for Create: - none -\n
        /// \n
        /// <b><i>SUT</i></b>\n
        /// \n dt_Create Secs \n\n
        /// PARAMETERS for Create: - none -\n
        /// #####################################################################If Interface OUTPUT
        public Cluster(string id, SendMessage sendMessage)
            : base(id, sendMessage)
        {
            // Marks this element as a Cluster for any code that reads m_Type to decide how to
            // treat it.
            m_Type = EElementType.Cluster;
            // The constructor argument only presizes the list; List.Add in RegisterParent and
            // RegisterChild grows it further without any count check.
            m_Root = new List<IElement>(1);   // it may only be one object
            m_Channel = new List<IElement>(1);  // it may only be two objects
            m_ECU = new List<IElement>();
            // Runs after the list setup and after the base constructor, so each new Parameter
            // receives the inherited m_SendMessage; parameters start at their creation defaults.
            CreateParameters();
        }
        #region  De/-SerialisationParts        

        // SerializationException is an as must possible exception
        public Cluster(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Any exception raised while restoring (bad cast, overflow, unparsable text) is caught
            // below and replaced by a plain SerializationException.
            try
            {
                #region  Deserialize - actual values (m_Value)
                // The three link lists come back as whole IList objects from the serialized data;
                // RebuildInterconnections must be called later to hand them to the base class
                // again.
                m_Root = (IList<IElement>)info.GetValue("m_Root", typeof(IList<IElement>));
                m_Channel = (IList<IElement>)info.GetValue("m_Channel", typeof(IList<IElement>));
                m_ECU = (IList<IElement>)info.GetValue("m_ECU", typeof(IList<IElement>));
                // Must run before the lookups below, because it creates the objects whose Value
                // they set. Values not found in the stored data keep the defaults set here: null,
                // or AUTOSAR for the bit counting policy.
                CreateParameters();

                Object value;
                // A fixed en-US provider makes numeric text parse the same on every machine. For
                // example, "0.25" becomes 0.25 even where the thread culture uses a comma for
                // decimals.
                IFormatProvider numberFormat = CultureInfo.GetCultureInfo("en-US");

                // Each block follows one pattern. A missing key or a null stored value leaves the
                // parameter at its default; any other value is converted to the parameter's
                // declared type and assigned.
                if (m_DeserializedParametes.TryGetValue("m_LongNameEn", out value))
                {
                    if (value != null)
                    {
                        m_LongNameEn.Value = Convert.ToString(value, numberFormat);
                    }
                }

                if (m_DeserializedParametes.TryGetValue("m_LongNameDe", out value))
                {
                    if (value != null)
                    {
                        m_LongNameDe.Value = Convert.ToString(value, numberFormat);
                    }
                }

                if (m_DeserializedParametes.TryGetValue("m_DescriptionEn", out value))
                {
                    if (value != null)
                    {
                        m_DescriptionEn.Value = Convert.ToString(value, numberFormat);
                    }
                }

                if (m_DeserializedParametes.TryGetValue("m_DescriptionDe", out value))
                {
                    if (value != null)
                    {
                        m_DescriptionDe.Value = Convert.ToString(value, numberFormat);
                    }
                }

                // This is the one parameter with a non-null fallback. A stored null is replaced by
                // AUTOSAR, and a missing key keeps the AUTOSAR default from CreateParameters.
                if (m_DeserializedParametes.TryGetValue("m_BitCountingPolicy", out value))
                {
                    if (value != null)
                    {
                        // This is an unboxing cast, not a conversion. A stored string such as
                        // "AUTOSAR" throws InvalidCastException, which the catch turns into a
                        // SerializationException.
                        m_BitCountingPolicy.Value = (EBitCountingPolicyType)(value);
                    }
                    else
                    {
                        m_BitCountingPolicy.Value = EBitCountingPolicyType.AUTOSAR;  // default value
                    }
                }

                if (m_DeserializedParametes.TryGetValue("m_gdBit", out value))
                {
                    if (value != null)
                    {
                        m_gdBit.Value = Convert.ToDouble(value, numberFormat);
                    }
                }

                if (m_DeserializedParametes.TryGetValue("m_Speed", out value))
                {
                    if (value != null)
                    {
                        m_Speed.Value = Convert.ToDouble(value, numberFormat);
                    }
                }

                // Convert.ToInt32 rounds a stored double half to even: 4.5 becomes 4 and 5.5
                // becomes 6. The text "4.5", however, throws FormatException.
                if (m_DeserializedParametes.TryGetValue("m_NumberOfStaticCycles", out value))
                {
                    if (value != null)
                    {
                        m_NumberOfStaticCycles.Value = Convert.ToInt32(value, numberFormat);
                    }
                }

                if (m_DeserializedParametes.TryGetValue("m_StaticPartLength", out value))
                {
                    if (value != null)
                    {
                        m_StaticPartLength.Value = Convert.ToDouble(value, numberFormat);
                    }
                }

                if (m_DeserializedParametes.TryGetValue("m_NumberOfDynamicCycles", out value))
                {
                    if (value != null)
                    {
                        m_NumberOfDynamicCycles.Value = Convert.ToInt32(value, numberFormat);
                    }
                }

                if (m_DeserializedParametes.TryGetValue("m_DynamicPartLength", out value))
                {
                    if (value != null)
                    {
                        m_DynamicPartLength.Value = Convert.ToDouble(value, numberFormat);
                    }
                }

                if (m_DeserializedParametes.TryGetValue("m_gdMacrotick", out value))
                {
                    if (value != null)
                    {
                        m_gdMacrotick.Value = Convert.ToDouble(value, numberFormat);
                    }
                }

                if (m_DeserializedParametes.TryGetValue("m_gColdStartAttempts", out value))
                {
                    if (value != null)
                    {
                        // Convert.ToUInt32 throws OverflowException for a stored -1 or for any
                        // value above 4294967295; either aborts the whole restore with
                        // SerializationException.
                        m_gColdStartAttempts.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gdActionPointOffset", out value))
                {
                    if (value != null)
                    {
                        m_gdActionPointOffset.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gdDynamicSlotIdlePhase", out value))
                {
                    if (value != null)
                    {
                        m_gdDynamicSlotIdlePhase.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gdMinislot", out value))
                {
                    if (value != null)
                    {
                        m_gdMinislot.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gNumberOfMinislots", out value))
                {
                    if (value != null)
                    {
                        m_gNumberOfMinislots.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gdMinislotActionPointOffset", out value))
                {
                    if (value != null)
                    {
                        m_gdMinislotActionPointOffset.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                // The lookups are independent of one another. Their order does not matter, and a
                // key absent from older stored data simply leaves that one parameter at its
                // default.
                if (m_DeserializedParametes.TryGetValue("m_gdNIT", out value))
                {
                    if (value != null)
                    {
                        m_gdNIT.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gdStaticSlot", out value))
                {
                    if (value != null)
                    {
                        m_gdStaticSlot.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gdSymbolWindow", out value))
                {
                    if (value != null)
                    {
                        m_gdSymbolWindow.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gdTSSTransmitter", out value))
                {
                    if (value != null)
                    {
                        m_gdTSSTransmitter.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gdWakeupSymbolTxIdle", out value))
                {
                    if (value != null)
                    {
                        m_gdWakeupSymbolTxIdle.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gdWakeupSymbolTxLow", out value))
                {
                    if (value != null)
                    {
                        m_gdWakeupSymbolTxLow.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gdWakeupSymbolRxIdle", out value))
                {
                    if (value != null)
                    {
                        m_gdWakeupSymbolRxIdle.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gdWakeupSymbolRxLow", out value))
                {
                    if (value != null)
                    {
                        m_gdWakeupSymbolRxLow.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gdWakeupSymbolRxWindow", out value))
                {
                    if (value != null)
                    {
                        m_gdWakeupSymbolRxWindow.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                // This key is read here and written by GetObjectData near the end of its list; the
                // mismatch in position does not matter, because keys are matched by name.
                if (m_DeserializedParametes.TryGetValue("m_gdCASRxLowMax", out value))
                {
                    if (value != null)
                    {
                        m_gdCASRxLowMax.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gMacroPerCycle", out value))
                {
                    if (value != null)
                    {
                        m_gMacroPerCycle.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gMaxWithoutClockCorrectionPassive", out value))
                {
                    if (value != null)
                    {
                        m_gMaxWithoutClockCorrectionPassive.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gMaxWithoutClockCorrectionFatal", out value))
                {
                    if (value != null)
                    {
                        m_gMaxWithoutClockCorrectionFatal.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gNetworkManagementVectorLength", out value))
                {
                    if (value != null)
                    {
                        m_gNetworkManagementVectorLength.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gNumberOfStaticSlots", out value))
                {
                    if (value != null)
                    {
                        m_gNumberOfStaticSlots.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gOffsetCorrectionStart", out value))
                {
                    if (value != null)
                    {
                        m_gOffsetCorrectionStart.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gPayloadLengthStatic", out value))
                {
                    if (value != null)
                    {
                        m_gPayloadLengthStatic.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gSyncNodeMax", out value))
                {
                    if (value != null)
                    {
                        m_gSyncNodeMax.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gMaxPayloadLengthDynamic", out value))
                {
                    if (value != null)
                    {
                        m_gMaxPayloadLengthDynamic.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                // For a non-string stored value, Convert.ToString produces its en-US text form;
                // for example, a boxed double 1.5 becomes "1.5".
                if (m_DeserializedParametes.TryGetValue("m_PhysicalLayer", out value))
                {
                    if (value != null)
                    {
                        m_PhysicalLayer.Value = Convert.ToString(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_SingleChannelCRCSelection", out value))
                {
                    if (value != null)
                    {
                        m_SingleChannelCRCSelection.Value = Convert.ToString(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gListenNoise", out value))
                {
                    if (value != null)
                    {
                        m_gListenNoise.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                // This key is read late but is an Int32 parameter, like the static and dynamic
                // cycle counts above.
                if (m_DeserializedParametes.TryGetValue("m_NumberOfCycles", out value))
                {
                    if (value != null)
                    {
                        m_NumberOfCycles.Value = Convert.ToInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gdCycle", out value))
                {
                    if (value != null)
                    {
                        m_gdCycle.Value = Convert.ToDouble(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gMacroInitialOffset", out value))
                {
                    if (value != null)
                    {
                        m_gMacroInitialOffset.Value = Convert.ToUInt32(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_gdSampleClockPeriod", out value))
                {
                    if (value != null)
                    {
                        m_gdSampleClockPeriod.Value = Convert.ToDouble(value, numberFormat);
                    }
                }
                if (m_DeserializedParametes.TryGetValue("m_XCPMasterNodeId", out value))
                {
                    if (value != null)
                    {
                        m_XCPMasterNodeId.Value = Convert.ToString(value, numberFormat);
                    }
                }
                #endregion
            }
            catch
            {
                // The new exception carries no message or inner exception, so the key that failed
                // is not reported to the caller.
                throw new SerializationException();
            }
        }

        /// <summary>
        /// Called after deserialization to reconnect this element. The base class is handled first
        /// with the new sendMessage, then the restored lists are handed over.
        /// </summary>
        public override void RebuildInterconnections(SendMessage sendMessage)
        {
            base.RebuildInterconnections(sendMessage);

            // The Root list is passed as parents and both child lists as children, matching the
            // split used by GetParents and GetChilds.
            AddListToParents(m_Root);
            AddListToChilds(m_Channel);
            AddListToChilds(m_ECU);
        }
        #endregion
        
        #region  Parameters
        #region  Parameters-create        
        /// <summary>
        /// Creates every parameter with its name, value type, default value, a false flag and the
        /// inherited m_SendMessage, then registers each one under its Id.
        /// </summary>
        protected void CreateParameters()
        {
            // Each parameter is registered under its own Id right after it is created, so the
            // fields and the collection always refer to the same objects.
            m_LongNameEn = new Parameter("LongNameEn", typeof(String), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_LongNameEn.Id, m_LongNameEn);
            m_LongNameDe = new Parameter("LongNameDe", typeof(String), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_LongNameDe.Id, m_LongNameDe);

            m_DescriptionEn = new Parameter("DescriptionEn", typeof(String), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_DescriptionEn.Id, m_DescriptionEn);
            m_DescriptionDe = new Parameter("DescriptionDe", typeof(String), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_DescriptionDe.Id, m_DescriptionDe);

            // This is the only parameter created with a non-null default, AUTOSAR; the
            // deserialization constructor relies on it when the key is missing.
            m_BitCountingPolicy = new Parameter("BitCountingPolicy", typeof(EBitCountingPolicyType), EBitCountingPolicyType.AUTOSAR, false, m_SendMessage);
            m_ParametersCollection.Add(m_BitCountingPolicy.Id, m_BitCountingPolicy);

            m_gdBit = new Parameter("gdBit", typeof(double), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gdBit.Id, m_gdBit);

            m_Speed = new Parameter("Speed", typeof(double), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_Speed.Id, m_Speed);

            m_NumberOfStaticCycles = new Parameter("NumberOfStaticCycles", typeof(Int32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_NumberOfStaticCycles.Id, m_NumberOfStaticCycles);

            m_StaticPartLength = new Parameter("StaticPartLength", typeof(double), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_StaticPartLength.Id, m_StaticPartLength);

            m_NumberOfDynamicCycles = new Parameter("NumberOfDynamicCycles", typeof(Int32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_NumberOfDynamicCycles.Id, m_NumberOfDynamicCycles);

            m_DynamicPartLength = new Parameter("DynamicPartLength", typeof(double), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_DynamicPartLength.Id, m_DynamicPartLength);

            m_gdMacrotick = new Parameter("gdMacrotick", typeof(double), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gdMacrotick.Id, m_gdMacrotick);

            m_gColdStartAttempts = new Parameter("gColdStartAttempts", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gColdStartAttempts.Id, m_gColdStartAttempts);
            m_gdActionPointOffset = new Parameter("gdActionPointOffset", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gdActionPointOffset.Id, m_gdActionPointOffset);
            m_gdDynamicSlotIdlePhase = new Parameter("gdDynamicSlotIdlePhase", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gdDynamicSlotIdlePhase.Id, m_gdDynamicSlotIdlePhase);
            m_gdMinislot = new Parameter("gdMinislot", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gdMinislot.Id, m_gdMinislot);
            m_gNumberOfMinislots = new Parameter("gNumberOfMinislots", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gNumberOfMinislots.Id, m_gNumberOfMinislots);
            m_gdMinislotActionPointOffset = new Parameter("gdMinislotActionPointOffset", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gdMinislotActionPointOffset.Id, m_gdMinislotActionPointOffset);
            m_gdNIT = new Parameter("gdNIT", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gdNIT.Id, m_gdNIT);
            m_gdStaticSlot = new Parameter("gdStaticSlot", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gdStaticSlot.Id, m_gdStaticSlot);
            m_gdSymbolWindow = new Parameter("gdSymbolWindow", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gdSymbolWindow.Id, m_gdSymbolWindow);
            m_gdTSSTransmitter = new Parameter("gdTSSTransmitter", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gdTSSTransmitter.Id, m_gdTSSTransmitter);
            m_gdWakeupSymbolTxIdle = new Parameter("gdWakeupSymbolTxIdle", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gdWakeupSymbolTxIdle.Id, m_gdWakeupSymbolTxIdle);
            m_gdWakeupSymbolTxLow = new Parameter("gdWakeupSymbolTxLow", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gdWakeupSymbolTxLow.Id, m_gdWakeupSymbolTxLow);
            m_gdWakeupSymbolRxIdle = new Parameter("gdWakeupSymbolRxIdle", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gdWakeupSymbolRxIdle.Id, m_gdWakeupSymbolRxIdle);
            m_gdWakeupSymbolRxLow = new Parameter("gdWakeupSymbolRxLow", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gdWakeupSymbolRxLow.Id, m_gdWakeupSymbolRxLow);
            m_gdWakeupSymbolRxWindow = new Parameter("gdWakeupSymbolRxWindow", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gdWakeupSymbolRxWindow.Id, m_gdWakeupSymbolRxWindow);
            m_gdCASRxLowMax = new Parameter("gdCASRxLowMax", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gdCASRxLowMax.Id, m_gdCASRxLowMax);
            m_gMacroPerCycle = new Parameter("gMacroPerCycle", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gMacroPerCycle.Id, m_gMacroPerCycle);
            m_gMaxWithoutClockCorrectionPassive = new Parameter("gMaxWithoutClockCorrectionPassive", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gMaxWithoutClockCorrectionPassive.Id, m_gMaxWithoutClockCorrectionPassive);
            m_gMaxWithoutClockCorrectionFatal = new Parameter("gMaxWithoutClockCorrectionFatal", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gMaxWithoutClockCorrectionFatal.Id, m_gMaxWithoutClockCorrectionFatal);
            m_gNetworkManagementVectorLength = new Parameter("gNetworkManagementVectorLength", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gNetworkManagementVectorLength.Id, m_gNetworkManagementVectorLength);
            m_gNumberOfStaticSlots = new Parameter("gNumberOfStaticSlots", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gNumberOfStaticSlots.Id, m_gNumberOfStaticSlots);
            m_gOffsetCorrectionStart = new Parameter("gOffsetCorrectionStart", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gOffsetCorrectionStart.Id, m_gOffsetCorrectionStart);
            m_gPayloadLengthStatic = new Parameter("gPayloadLengthStatic", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gPayloadLengthStatic.Id, m_gPayloadLengthStatic);
            m_gSyncNodeMax = new Parameter("gSyncNodeMax", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gSyncNodeMax.Id, m_gSyncNodeMax);
            m_gMaxPayloadLengthDynamic = new Parameter("gMaxPayloadLengthDynamic", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gMaxPayloadLengthDynamic.Id, m_gMaxPayloadLengthDynamic);
            m_PhysicalLayer = new Parameter("PhysicalLayer", typeof(string), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_PhysicalLayer.Id, m_PhysicalLayer);
            m_SingleChannelCRCSelection = new Parameter("SingleChannelCRCSelection", typeof(string), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_SingleChannelCRCSelection.Id, m_SingleChannelCRCSelection);
            m_NumberOfCycles = new Parameter("NumberOfCycles", typeof(Int32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_NumberOfCycles.Id, m_NumberOfCycles);
            // Only this line marks a unit: the inline note gives microseconds for the cycle value.
            m_gdCycle = new Parameter("gdCycle", typeof(double), null, false, m_SendMessage);    // Superframe Length  // in us
            m_ParametersCollection.Add(m_gdCycle.Id, m_gdCycle);
            m_gListenNoise = new Parameter("gListenNoise", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gListenNoise.Id, m_gListenNoise);
            m_gMacroInitialOffset = new Parameter("gMacroInitialOffset", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gMacroInitialOffset.Id, m_gMacroInitialOffset);
            m_gdSampleClockPeriod = new Parameter("gdSampleClockPeriod", typeof(double), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_gdSampleClockPeriod.Id, m_gdSampleClockPeriod);
            m_XCPMasterNodeId = new Parameter("XCPMasterNodeId", typeof(String), null, false, m_SendMessage); 
            m_ParametersCollection.Add(m_XCPMasterNodeId.Id, m_XCPMasterNodeId);
            // The last parameter created; its value type is the EProtocolType enum.
            m_Protocol = new Parameter("Protocol", typeof(EProtocolType), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_Protocol.Id, m_Protocol);
        }
        #endregion
        #endregion

        #region  Serialize        
        /// <summary>
        /// Under code access security, this demands the SerializationFormatter permission from
        /// callers before the method runs.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            #region  Serialize - actual values (m_Value)

            // The lists are written as objects; the formatter serializes the elements they
            // contain, and the constructor reads them back under the same three keys.
            info.AddValue("m_Root", m_Root);
            info.AddValue("m_Channel", m_Channel);
            info.AddValue("m_ECU", m_ECU);

            // Each raw Value object is written as is, including nulls. The deserialization
            // constructor's null checks handle those by leaving defaults in place.
            info.AddValue("m_LongNameEn", m_LongNameEn.Value);
            info.AddValue("m_LongNameDe", m_LongNameDe.Value);
            info.AddValue("m_DescriptionEn", m_DescriptionEn.Value);
            info.AddValue("m_DescriptionDe", m_DescriptionDe.Value);
            // Written as a boxed EBitCountingPolicyType, which is exactly what the unboxing cast
            // in the deserialization constructor expects.
            info.AddValue("m_BitCountingPolicy", m_BitCountingPolicy.Value);
            info.AddValue("m_gdBit", m_gdBit.Value);
            info.AddValue("m_Speed", m_Speed.Value);
            info.AddValue("m_NumberOfStaticCycles", m_NumberOfStaticCycles.Value);
            info.AddValue("m_StaticPartLength", m_StaticPartLength.Value);
            info.AddValue("m_NumberOfDynamicCycles", m_NumberOfDynamicCycles.Value);
            info.AddValue("m_DynamicPartLength", m_DynamicPartLength.Value);
            // Values are written as whatever object each parameter currently holds. If a value of
            // another type were stored, the Convert calls on load would still try to coerce it.
            info.AddValue("m_gdMacrotick", m_gdMacrotick.Value);
            info.AddValue("m_gColdStartAttempts", m_gColdStartAttempts.Value);
            info.AddValue("m_gdActionPointOffset", m_gdActionPointOffset.Value);
            info.AddValue("m_gdDynamicSlotIdlePhase", m_gdDynamicSlotIdlePhase.Value);
            info.AddValue("m_gdMinislot", m_gdMinislot.Value);
            info.AddValue("m_gNumberOfMinislots", m_gNumberOfMinislots.Value);
            info.AddValue("m_gdMinislotActionPointOffset", m_gdMinislotActionPointOffset.Value);
            info.AddValue("m_gdNIT", m_gdNIT.Value);
            info.AddValue("m_gdStaticSlot", m_gdStaticSlot.Value);
            info.AddValue("m_gdSymbolWindow", m_gdSymbolWindow.Value);
            info.AddValue("m_gdTSSTransmitter", m_gdTSSTransmitter.Value);
            info.AddValue("m_gdWakeupSymbolTxIdle", m_gdWakeupSymbolTxIdle.Value);
            info.AddValue("m_gdWakeupSymbolTxLow", m_gdWakeupSymbolTxLow.Value);
            info.AddValue("m_gdWakeupSymbolRxIdle", m_gdWakeupSymbolRxIdle.Value);
            info.AddValue("m_gdWakeupSymbolRxLow", m_gdWakeupSymbolRxLow.Value);
            info.AddValue("m_gdWakeupSymbolRxWindow", m_gdWakeupSymbolRxWindow.Value);
            info.AddValue("m_gMacroPerCycle", m_gMacroPerCycle.Value);
            info.AddValue("m_gMaxWithoutClockCorrectionPassive", m_gMaxWithoutClockCorrectionPassive.Value);
            info.AddValue("m_gMaxWithoutClockCorrectionFatal", m_gMaxWithoutClockCorrectionFatal.Value);
            info.AddValue("m_gNetworkManagementVectorLength", m_gNetworkManagementVectorLength.Value);
            info.AddValue("m_gNumberOfStaticSlots", m_gNumberOfStaticSlots.Value);
            info.AddValue("m_gOffsetCorrectionStart", m_gOffsetCorrectionStart.Value);
            info.AddValue("m_gPayloadLengthStatic", m_gPayloadLengthStatic.Value);
            info.AddValue("m_gSyncNodeMax", m_gSyncNodeMax.Value);
            info.AddValue("m_gMaxPayloadLengthDynamic", m_gMaxPayloadLengthDynamic.Value);
            info.AddValue("m_PhysicalLayer", m_PhysicalLayer.Value);
            info.AddValue("m_SingleChannelCRCSelection", m_SingleChannelCRCSelection.Value);
            info.AddValue("m_NumberOfCycles", m_NumberOfCycles.Value);
            info.AddValue("m_gdCycle", m_gdCycle.Value);
            info.AddValue("m_gListenNoise", m_gListenNoise.Value);
            info.AddValue("m_gdCASRxLowMax", m_gdCASRxLowMax.Value);
            info.AddValue("m_gMacroInitialOffset", m_gMacroInitialOffset.Value);
            info.AddValue("m_gdSampleClockPeriod", m_gdSampleClockPeriod.Value);
            info.AddValue("m_XCPMasterNodeId", m_XCPMasterNodeId.Value);
            #endregion
            // The base class writes its own data after this class's values, into the same
            // SerializationInfo.
            base.GetObjectData(info, context);
        }
        #endregion

        #region Element interface methods
        #region Element interface methods without RunTimeList

        /// <summary>
        /// Returns the live field, not a copy, so anything a caller adds to or removes from the
        /// result changes this cluster's links directly.
        /// </summary>
        public override IList<IElement> GetChilds(EElementType childType)
        {
            switch (childType)
            {
                case EElementType.ECU:
                    return m_ECU;
                case EElementType.Channel:
                    return m_Channel;
                default:
                    // Asking for any type other than ECU or Channel throws rather than returning
                    // an empty list.
                    throw new IncorrectElementTypeException(childType);
            }
        }

        /// <summary>
        /// Root is the only accepted parent type. The returned list is the field itself, so it is
        /// empty until RegisterParent adds a Root element.
        /// </summary>
        public override IList<IElement> GetParents(EElementType parentType)
        {
            switch (parentType)
            {
                case EElementType.Root:
                    return m_Root;
                default:
                    throw new IncorrectElementTypeException(parentType);
            }
        }

        #endregion  //      #region Element interface methods without RunTimeList

        #region Element interface methods on RunTimeList

        /// <summary>
        /// Sorts the child into the list for its Type, then lets the base class record the
        /// registration.
        /// </summary>
        public override void RegisterChild(IElementSuperUser childElement)
        {
            IElement tempElement = childElement as IElement;

            // The choice depends on the element's reported Type, not its runtime class; an
            // ECU-typed element lands in m_ECU even if it is another class.
            switch (childElement.Type)
            {
                case EElementType.ECU:
                    // List.Add keeps duplicates, so registering the same ECU twice leaves two
                    // entries until it is unregistered twice.
                    m_ECU.Add(tempElement);
                    break;
                case EElementType.Channel:  
                    m_Channel.Add(tempElement);
                    break;
                default:
                    // The exception is thrown before base.RegisterChild, so the base class never
                    // sees a child of an unsupported type.
                    throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
            }

            // Runs only after the local list has been updated, so the base class sees a cluster
            // that already contains the child.
            base.RegisterChild(childElement);
        }

        /// <summary>
        /// Mirrors RegisterChild. List.Remove deletes only the first matching entry and does
        /// nothing if the element was never registered.
        /// </summary>
        public override void UnregisterChild(IElementSuperUser childElement)
        {
            IElement tempElement = childElement as IElement;

            switch (childElement.Type)
            {
                case EElementType.ECU:
                    m_ECU.Remove(tempElement);
                    break;
                case EElementType.Channel:  
                    m_Channel.Remove(tempElement);
                    break;
                default:
                    // As in registration, an unsupported type throws before the base call, so the
                    // base class is not notified.
                    throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
            }

            // The base class is told of the removal even if the element was not in the local list,
            // because List.Remove fails silently.
            base.UnregisterChild(childElement);
        }

        /// <summary>
        /// Accepts only Root parents; m_Root may hold more than one entry, because nothing here
        /// limits its count.
        /// </summary>
        public override void RegisterParent(IElementSuperUser parentElement)
        {
            IElement tempElement = parentElement as IElement;

            switch (parentElement.Type)
            {
                case EElementType.Root:
                    // Added without a duplicate check; the same Root registered twice shows up
                    // twice in GetParents(Root).
                    m_Root.Add(tempElement);
                    break;
                default:
                    throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
            }

            // The base class records the parent only after it has been stored in m_Root.
            base.RegisterParent(parentElement);
        }

        /// <summary>
        /// Removes the first matching Root entry, then notifies the base class; any other type
        /// throws first and leaves m_Root unchanged.
        /// </summary>
        public override void UnregisterParent(IElementSuperUser parentElement)
        {
            IElement tempElement = parentElement as IElement;

            switch (parentElement.Type)
            {
                case EElementType.Root:
                    // For an element that is not in the list, Remove returns false, and the result
                    // is ignored.
                    m_Root.Remove(tempElement);
                    break;
                default:
                    throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
            }

            base.UnregisterParent(parentElement);
        }
        #endregion  //      #region Element interface methods on RunTimeList
        #endregion  // Element interface methods
    }
}
