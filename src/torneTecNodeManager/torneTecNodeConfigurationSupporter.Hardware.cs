/*
 * Switches the processor board, IO board and communication controller type of an ECU element in
 * the torneTec node data. It can also trial-check a candidate hardware set without keeping it, set
 * whether frame payload length manipulation can be edited, and upgrade data loaded from older
 * projects. SetHardwareType first asks CheckConfigurationAgainstHardware for a compatibility level
 * and removes tasks based on it. It then writes the three hardware parameters, calls CreateGST and
 * recalculates all task WCETs through RefreshAllTasksWCETs. CheckConfigurationAgainstHardware
 * writes the candidate values onto the node, runs the consistency checker, then restores the saved
 * hardware values and the saved offsets of the XCPTransmit and InitSchedule communication tasks.
 * CreateLPDUsAfterOldProjecLoad creates one HIL LPDU per ECU LPDU under the same id and wires it
 * to frames, ports and communication tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager
{
    #region torneTecNodeConfigurationSupporter
    /// <summary>
    /// Collection of all FlexRayMM functionalities related to the support of manual configuration of a torneTec node
    /// </summary>
    internal partial class torneTecNodeConfigurationSupporter : IdSPACENodeConfigurationSupporter
    {
        /// <summary>
        /// This method changes the boardType, IOBoardType and the communication controller type. 
        /// </summary>
        /// <param name="nodeId">The torneTec node whose board type, IO board type and CC type will be changed.</param>
        /// <param name="boardType">The new board type</param>
        /// <param name="IOBoardType">The new IO board type</param>
        /// <param name="CCType">The new CC type</param>
        /// <param name="removeTaskConfiguration">Flag which indicates whether an incompatible task should be re moved</param>
        /// <param name="silentMode">Flag to suppress the handling function</param>
        internal void SetHardwareType(string nodeId, ESupportedBoardType boardType, ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, bool removeTaskConfiguration, bool silentMode)
        {
            // Only an existing element of type ECU is accepted; either failure throws before
            // anything on the node is changed.
            if( !m_torneTecNodeData.ContainsElement(nodeId))
            {
                throw new ElementDoesNotExistException(nodeId);
            }
            IElement HILNode = (IElement)m_torneTecNodeData.GetElement(nodeId);
            if( HILNode.Type != EElementType.ECU )
            {
                throw new IncorrectElementTypeException(nodeId, EElementType.ECU);
            }
            

            // With removeTaskConfiguration set, a Suboptimal level is tolerated, because every
            // application, communication and ground state task is deleted afterwards. Without it,
            // anything short of Compatible is rejected and only the ground state tasks are
            // removed.
            if( removeTaskConfiguration )
            {
                if (CheckConfigurationAgainstHardware(nodeId, boardType, IOBoardType, CCType) == EBoardTypeCompatibilityLevel.Incompatible)
                {
                    throw new ArgumentException("Incorrect argument", "boardType");                
                }

                // Application, communication and ground state tasks are cleared in turn, so after
                // these three loops no task of any of these kinds remains in the node data.
                foreach (IElement task in m_torneTecNodeData.GetElements(EElementType.HILApplicationTask))
                {
                    RemoveTask(task.Id, true);
                }
                foreach (IElement task in m_torneTecNodeData.GetElements(EElementType.HILCommunicationTask))
                {
                    RemoveTask(task.Id, true);
                }
                foreach (IElement task in m_torneTecNodeData.GetElements(EElementType.HILGroundStateTask))
                {
                    RemoveTask(task.Id, true);
                }
            }
            else
            {
                if (CheckConfigurationAgainstHardware(nodeId, boardType, IOBoardType, CCType) != EBoardTypeCompatibilityLevel.Compatible)
                {
                    throw new ArgumentException("Incorrect argument", "boardType");                
                }
                foreach (IElement task in m_torneTecNodeData.GetElements(EElementType.HILGroundStateTask))
                {
                    RemoveTask(task.Id, true); // remove all INF tasks, because INF tasks only contain configuration relevant for the CC type
                }
            }
            
            // The three checks run in a fixed order because each list depends on the choices
            // before it: the IO boards come from the board type, and the CCs from both board and
            // IO board. Each value is written right after its own check passes.
            if (!GetSupportedProcessorBoards().Contains(boardType))
            {
                throw new ArgumentException("Incorrect argument", "boardType");
            }
            HILNode.GetParameter("BoardType").Value = boardType;
            if (!GetSupportedIOBoards(boardType).Contains(IOBoardType))
            {
                throw new ArgumentException("Incorrect argument", "IOboardType");
            }
            HILNode.GetParameter("IOBoardType").Value = IOBoardType;
            if (!GetSupportedCCs(boardType, IOBoardType).Contains(CCType))
            {
                throw new ArgumentException("Incorrect argument", "boardType");
            }
            HILNode.GetParameter("CCType").Value = CCType;

            // CreateGST receives the node that now carries the new hardware values. A false result
            // is reported as an invalid board type, and WCETs are recalculated only after it
            // succeeded.
            bool result = CreateGST(HILNode);
            if (!result)
            {
                throw new ArgumentException("Incorrect argument", "boardType");
            }
            RefreshAllTasksWCETs(HILNode);

            // Frames under communication tasks are rechecked against the new hardware. A frame
            // whose payload length fails the check throws nothing; its signals are reported only
            // when silentMode is false.
            foreach (IElement xcpTask in m_torneTecNodeData.GetElements(EElementType.HILCommunicationTask))
            {
                foreach (IElement transmitFrame in xcpTask.GetChilds(EElementType.HILFrame))
                {
                    if (m_torneTecNodeConsistencyChecker.CheckCompatibilityOfFramePayloadLength(transmitFrame) == false)
                    {
                        if (silentMode == false)
                        {
                            m_torneTecNodeConsistencyChecker.ReportSignalsOfTooBigPayloadFrame(transmitFrame);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks configuration on compatibility with selected hardware.
        /// </summary>
        /// <param name="nodeId">The ID of the node to be checked</param>
        /// <param name="boardType">The processor board type to be used</param>
        /// <param name="IOBoardType">The IO board type to be used</param>
        /// <param name="CCType">The CC type to be used</param>
        /// <param name="silentMode">Flag to suppress the handling function</param>
        /// <returns>
        /// Board type compatibility level
        /// </returns>
        internal EBoardTypeCompatibilityLevel CheckConfigurationAgainstHardware(string nodeId, ESupportedBoardType boardType, ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, bool silentMode)
        {            
            // The level only moves away from Compatible: to Incompatible in the GST and FlexRay
            // V2.1 checks, or to Suboptimal if the consistency check fails. The consistency check
            // runs only while the level is still Compatible.
            EBoardTypeCompatibilityLevel boardTypeCompatibilityLevel = EBoardTypeCompatibilityLevel.Compatible;

            if (!m_torneTecNodeData.ContainsElement(nodeId))
            {
                throw new ElementDoesNotExistException(nodeId);
            }
            IElement HILNode = (IElement)m_torneTecNodeData.GetElement(nodeId);
            if (HILNode.Type != EElementType.ECU)
            {
                throw new IncorrectElementTypeException(nodeId, EElementType.ECU);
            }
            // Unlike SetHardwareType, these checks throw a plain ArgumentException with no
            // parameter name.
            if (!GetSupportedProcessorBoards().Contains(boardType))
            {
                throw new ArgumentException();
            }
            if (!GetSupportedIOBoards(boardType).Contains(IOBoardType))
            {
                throw new ArgumentException();
            }
            if (!GetSupportedCCs(boardType, IOBoardType).Contains(CCType))
            {
                throw new ArgumentException();
            }

            // store board type, IO board type and CC type
            ESupportedBoardType oldBoardType = (ESupportedBoardType)HILNode.GetParameter("BoardType").Value;
            ESupportedIOBoardType oldIOBoardType = (ESupportedIOBoardType)HILNode.GetParameter("IOBoardType").Value;
            ESupportedCCType oldCCType = (ESupportedCCType)HILNode.GetParameter("CCType").Value;

            // fill in variables with schedule table data of the xcp transmit task
            IElement xcpTransmitTask = null;
            IElement xcpGst = null;
            UInt32 backupStartTransmitTaskOffset = 0;
            UInt32 backupStartPulseOffset = 0;

            // Scans every communication task. The Offset of an XCPTransmit task is saved in
            // backupStartTransmitTaskOffset, with the task kept in xcpGst, and that of an
            // InitSchedule task in backupStartPulseOffset, with the task kept in xcpTransmitTask.
            // If several tasks share a type, the last one seen wins; a missing type leaves its
            // variable null, and its offset is then not restored.
            foreach (IElement gstTask in m_torneTecNodeData.GetElements(EElementType.HILCommunicationTask))
            {
                if ((ECommunciationTaskType)gstTask.GetParameter("TaskType").Value == ECommunciationTaskType.XCPTransmit)
                {
                    xcpGst = gstTask;
                    backupStartTransmitTaskOffset = Convert.ToUInt32(xcpGst.GetParameter("Offset").Value, formatProvider);
                }
                if ((ECommunciationTaskType)gstTask.GetParameter("TaskType").Value == ECommunciationTaskType.InitSchedule)
                {
                    xcpTransmitTask = gstTask;
                    backupStartPulseOffset = Convert.ToUInt32(xcpTransmitTask.GetParameter("Offset").Value, formatProvider);
                }
            }

            // check CreateGST for the candidate hardware, but in silent mode
            if (CanGSTBeCreated(boardType) == false) 
            {
                // An Incompatible result here skips both the FlexRay V2.1 parameter checks and the
                // trial write below.
                boardTypeCompatibilityLevel = EBoardTypeCompatibilityLevel.Incompatible;
                if (silentMode == false)
                {
                    m_SendMessage((MessageIDList)307, MessagePriority.Error, this, EnumToString(boardType), EnumToString(IOBoardType), EnumToString(CCType));
                }
            }

            if (boardTypeCompatibilityLevel == EBoardTypeCompatibilityLevel.Compatible)
            {
                if (CCType == ESupportedCCType.FlexRay_CC_V2_1Default
                    || CCType == ESupportedCCType.FlexRay_CC_V2_1LSEntryPrototype
                    || CCType == ESupportedCCType.FlexRay_CC_V2_1) // for FlexRay V2.1 CC types, the CC checks for the compatibility of its registers and the protocol parameters
                {
                    // Only the first cluster of the ECU network data is checked, so at least one
                    // cluster must exist. Each failing global parameter sends its own message 912,
                    // so one call can produce several messages.
                    IElement clusterElement = m_ECUNetworkData.GetRootElement().GetChilds(EElementType.Cluster)[0];
                    foreach(IParameter param in clusterElement.GetParameters().Values )
                    {
                        if (FlexRayProtocol2_1ParametersCheck.CheckGlobalProtocolParameter( param ) == false)
                        {
                            boardTypeCompatibilityLevel = EBoardTypeCompatibilityLevel.Incompatible;
                            if (silentMode == false)
                            {
                                m_SendMessage((MessageIDList)912, MessagePriority.Error, this, param.Id, EnumToString(CCType));
                            }
                        }
                    }


                    // for local protocol parameters only the default value check is done
                    foreach (IElement channelElement in clusterElement.GetChilds(EElementType.Channel))
                    {
                        // The first communication controller under each channel is taken, so every
                        // channel must have one. The parameter loop does not stop at the first
                        // failure, so every failing parameter is reported.
                        IElement protocolSettingsElement = channelElement.GetChilds(EElementType.CommunicationController)[0];
                        foreach (IParameter param in protocolSettingsElement.GetParameters().Values)
                        {
                            if (FlexRayProtocol2_1ParametersCheck.CheckLocalProtocolParameter(param) == false)
                            {
                                boardTypeCompatibilityLevel = EBoardTypeCompatibilityLevel.Incompatible;
                                if (silentMode == false)
                                {
                                    m_SendMessage((MessageIDList)912, MessagePriority.Error, this, param.Id, EnumToString(CCType));
                                }
                            }
                        }
                    }
                }
            }
                 

            if (boardTypeCompatibilityLevel == EBoardTypeCompatibilityLevel.Compatible)
            {
                // The candidate hardware is written onto the node only for the trial, so that
                // RefreshAllTasksWCETs and the consistency checker see the new values. A failed
                // consistency check downgrades the result to Suboptimal rather than Incompatible.
                HILNode.GetParameter("BoardType").Value = boardType;
                HILNode.GetParameter("IOBoardType").Value = IOBoardType;
                HILNode.GetParameter("CCType").Value = CCType;
                RefreshAllTasksWCETs(HILNode);
                if (!m_torneTecNodeConsistencyChecker.CheckConfigurationConsistency(silentMode, false))
                {
                    boardTypeCompatibilityLevel = EBoardTypeCompatibilityLevel.Suboptimal;
                }
            }

            // restore board type, IO board type and CC type
            HILNode.GetParameter("BoardType").Value = oldBoardType;
            HILNode.GetParameter("IOBoardType").Value = oldIOBoardType;
            HILNode.GetParameter("CCType").Value = oldCCType;
            // WCETs are recalculated again after the old values are put back, so the task data
            // matches the hardware actually kept on the node. This restore runs whatever level was
            // reached, also when the trial write was skipped.
            RefreshAllTasksWCETs(HILNode);

            // restore XCP GST
            if (xcpGst != null) // XCP GST must exist
            {
                // Writes back the offsets read before the trial, so the two communication tasks
                // end with the values they had on entry.
                xcpGst.GetParameter("Offset").Value = backupStartTransmitTaskOffset;
            }
            if (xcpTransmitTask != null) // XCP Transmit task must exist
            {
                xcpTransmitTask.GetParameter("Offset").Value = backupStartPulseOffset;
            }
         
            return boardTypeCompatibilityLevel;
        }

        /// <summary>
        /// Lists the violations of the configuration against the given hardware.
        /// </summary>
        /// <param name="nodeId">The ID of the node of the node to be checked</param>
        /// <param name="boardType">The processor board type to be used</param>
        /// <param name="IOBoardType">The IO board type to be used</param>
        /// <param name="CCType">The CC type to be used</param>
        /// <param name="silentMode">Flag to suppress the handling function</param>
        internal void ListConfigurationViolations(string nodeId, ESupportedBoardType boardType, ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, bool silentMode)
        {
            // if the InformationMessage are activated, the CheckConfigurationAgainstHardware method generates the InformationMessage during it's normal execution
            CheckConfigurationAgainstHardware(nodeId, boardType, IOBoardType, CCType, false);
        }

        /// <summary>
        /// Set payload length manipulation property.
        /// </summary>
        /// <param name="frameId">The frame.</param>
        /// <param name="portId">The port.</param>
        /// <param name="silentMode">if set to <c>true</c> [silent mode].</param>
        public void SetPayloadLengthManipulationProperty(string frameId, string portId, bool silentMode)
        {
            // The frame must be a HILFrame and the port an in or out port; a wrong port type is
            // reported with HILInPort as the expected type.
            if (!m_torneTecNodeData.ContainsElement(frameId))
            {
                throw new ElementDoesNotExistException(frameId);
            }
            IElement frame = (IElement)m_torneTecNodeData.GetElement(frameId);
            if (frame.Type != EElementType.HILFrame)
            {
                throw new IncorrectElementTypeException(frameId, EElementType.HILFrame);
            }

            if (!m_torneTecNodeData.ContainsElement(portId))
            {
                throw new ElementDoesNotExistException(portId);
            }
            IElement port = (IElement)m_torneTecNodeData.GetElement(portId);
            if (port.Type != EElementType.HILInPort && port.Type != EElementType.HILOutPort)
            {
                throw new IncorrectElementTypeException(portId, EElementType.HILInPort);
            }

            // The linked ECU frame supplies the slot id, the LPDU structure and the XCP use that
            // decide the outcome below.
            IElement ecuFrame = (IElement)frame.GetParameter("ECUFrameRef").Value;

            // The static slot count comes from the first cluster under the torneTec node data
            // root. FlexRay numbers static slots from 1 up to this count, so the slot test below
            // passes only for dynamic slots: with 60 static slots, slot 61 can get manipulation
            // while slot 60 cannot.
            UInt32 maxEcuFrames = Convert.ToUInt32(m_torneTecNodeData.GetRootElement().GetChilds(EElementType.Cluster)[0].GetParameter("gNumberOfStaticSlots").Value, formatProvider);
            UInt32 slotId = Convert.ToUInt32(ecuFrame.GetParameter("SlotId").Value,formatProvider);

            bool canBeConfigurable=true;

            string rawDataGenerationPropertyName;
            string payloadLengthManipulationPropertyName;

            bool isFlexRayRXPayloadLengthManipulable;
            bool isFlexRayRXPayloadLengthManipulableDefaultValue;

            // The port only selects the direction, which picks the RX or TX property names. For an
            // in port, a frame used for XCP gets default true but not configurable, and any other
            // frame gets default false and configurable. An out port always gets default true, not
            // configurable.
            if (port.Type == EElementType.HILInPort)
            {   
                rawDataGenerationPropertyName="RXRawDataSLGeneration";
                payloadLengthManipulationPropertyName="IsRXPayloadLengthManipulable";
                if (IsFrameUsedForXCP(ecuFrame)==true)
                {
                    //if flexray payload is used for XCP, then payload length manipulation should not be allowed, since this is decided by xcp configuration
                    isFlexRayRXPayloadLengthManipulableDefaultValue = true;
                    isFlexRayRXPayloadLengthManipulable = false;
                }
                else
                {
                    isFlexRayRXPayloadLengthManipulableDefaultValue = false;
                    isFlexRayRXPayloadLengthManipulable = true;
                }
            }
            else
            {
                rawDataGenerationPropertyName="TXRawDataSLGeneration";
                payloadLengthManipulationPropertyName="IsTXPayloadLengthManipulable";
                isFlexRayRXPayloadLengthManipulableDefaultValue = true;
                isFlexRayRXPayloadLengthManipulable = false;

            }

            // Payload length counts as editable only when the raw data generation parameter of
            // that direction is enabled on the HIL frame.
            bool isPayloadLengthEditable= (bool)frame.GetParameter(rawDataGenerationPropertyName).Value;
            EFrameContentType frameContentType = (EFrameContentType)ecuFrame.GetParameter("FrameContentType").Value;
            
            // Manipulation is blocked when the ECU frame is shared by more than one ECU LPDU, or
            // when its only LPDU carries more than one ECU frame. The else branch indexes the
            // first parent LPDU, so the frame must have at least one.
            if (ecuFrame.GetParents(EElementType.ECULPDU).Count > 1)
            {
                canBeConfigurable = false;
            }
            else if (ecuFrame.GetParents(EElementType.ECULPDU)[0].GetChilds(EElementType.ECUFrame).Count > 1)
            {
                canBeConfigurable = false;
            }
            // Worked case: an in port, a non-XCP frame in a dynamic slot, one LPDU and raw data
            // generation on. If the property is not yet configurable, it is set to false and made
            // configurable, and the RX ports get RXPayloadLengthPort false and locked. Once the
            // user sets the property to true and calls again, the first block is skipped and the
            // RX ports get true and configurable.
            if(slotId> maxEcuFrames)
            {
                if(canBeConfigurable==true && (isPayloadLengthEditable==true || IsFrameUsedForXCP(ecuFrame)==true))
                {                        
                    // The defaults are applied only while the frame property is still not
                    // configurable, so a value already chosen on an earlier call is kept. The
                    // first HILLPDU parent of the frame gets the same value and flag as the frame.
                    if(((InternalData.Parameter)(frame.GetParameter(payloadLengthManipulationPropertyName))).Configurable==false)
                    {
                        frame.GetParameter(payloadLengthManipulationPropertyName).Value=isFlexRayRXPayloadLengthManipulableDefaultValue;
                        ((InternalData.Parameter)(frame.GetParameter(payloadLengthManipulationPropertyName))).Configurable=isFlexRayRXPayloadLengthManipulable;

                        frame.GetParents(EElementType.HILLPDU)[0].GetParameter(payloadLengthManipulationPropertyName).Value=isFlexRayRXPayloadLengthManipulableDefaultValue;
                        ((InternalData.Parameter)(frame.GetParents(EElementType.HILLPDU)[0].GetParameter(payloadLengthManipulationPropertyName))).Configurable=isFlexRayRXPayloadLengthManipulable;

                        if (port.Type == EElementType.HILOutPort)
                        {
                            // Every out port that is a parent of the frame is updated, not only
                            // the given port. TXPayloadLengthPort is always reset to false and
                            // stays configurable only for frames not used for XCP.
                            foreach (IElement signal in frame.GetParents(EElementType.HILOutPort))
                            {
                                if (IsFrameUsedForXCP(ecuFrame)==false)
                                {
                                    signal.GetParameter("TXPayloadLengthPort").Value = false;
                                    ((InternalData.Parameter)(signal.GetParameter("TXPayloadLengthPort"))).Configurable = true;
                                }
                                else
                                {
                                    signal.GetParameter("TXPayloadLengthPort").Value = false;
                                    ((InternalData.Parameter)(signal.GetParameter("TXPayloadLengthPort"))).Configurable = false;

                                }
                            }
                        }
                        

                    }

                     // For in ports this part runs on every call, also when the defaults above
                     // were left alone, so the RX ports always follow the current value of the
                     // frame property.
                     if (port.Type == EElementType.HILInPort)
                   {
                        foreach (IElement signal in frame.GetParents(EElementType.HILInPort))
                        {
                            //for XCP frames, RX payload length port should not be allocated
                            if ((bool)frame.GetParameter(payloadLengthManipulationPropertyName).Value==true && IsFrameUsedForXCP(ecuFrame)==false)
                            {
                                signal.GetParameter("RXPayloadLengthPort").Value = true;
                                ((InternalData.Parameter)(signal.GetParameter("RXPayloadLengthPort"))).Configurable = true;
                            }
                            else
                            {
                                signal.GetParameter("RXPayloadLengthPort").Value = false;
                                ((InternalData.Parameter)(signal.GetParameter("RXPayloadLengthPort"))).Configurable = false;
                            }
                        }
                   }
                    
                }
            
                
                else
                {
                    // Reached when the frame is not configurable, or is neither editable nor used
                    // for XCP. The property is forced off and locked on the frame, on its first
                    // HILLPDU parent and on all parent ports of the given direction.
                    frame.GetParameter(payloadLengthManipulationPropertyName).Value=false;
                    ((InternalData.Parameter)(frame.GetParameter(payloadLengthManipulationPropertyName))).Configurable=false;

                    frame.GetParents(EElementType.HILLPDU)[0].GetParameter(payloadLengthManipulationPropertyName).Value = false;
                    ((InternalData.Parameter)(frame.GetParents(EElementType.HILLPDU)[0].GetParameter(payloadLengthManipulationPropertyName))).Configurable = false;
                

                    if (port.Type == EElementType.HILInPort)
                    {
                        foreach (IElement signal in frame.GetParents(EElementType.HILInPort))
                        {
                            signal.GetParameter("RXPayloadLengthPort").Value = false;
                            ((InternalData.Parameter)(signal.GetParameter("RXPayloadLengthPort"))).Configurable = false;
                        }
                    }

                    if (port.Type == EElementType.HILOutPort)
                    {
                        foreach (IElement signal in frame.GetParents(EElementType.HILOutPort))
                        {
                            signal.GetParameter("TXPayloadLengthPort").Value = false;
                            ((InternalData.Parameter)(signal.GetParameter("TXPayloadLengthPort"))).Configurable = false;
                        }
                    }
                }
            }
            else
            {
                // Static slots never allow payload length manipulation, so everything is forced
                // off and locked, as in the branch above.
                frame.GetParameter(payloadLengthManipulationPropertyName).Value = false;
                ((InternalData.Parameter)(frame.GetParameter(payloadLengthManipulationPropertyName))).Configurable = false;

                frame.GetParents(EElementType.HILLPDU)[0].GetParameter(payloadLengthManipulationPropertyName).Value = false;
                ((InternalData.Parameter)(frame.GetParents(EElementType.HILLPDU)[0].GetParameter(payloadLengthManipulationPropertyName))).Configurable = false;

                if (port.Type == EElementType.HILInPort)
                {
                    foreach (IElement signal in frame.GetParents(EElementType.HILInPort))
                    {
                        signal.GetParameter("RXPayloadLengthPort").Value = false;
                        ((InternalData.Parameter)(signal.GetParameter("RXPayloadLengthPort"))).Configurable = false;
                    }
                }

                if (port.Type == EElementType.HILOutPort)
                {
                    foreach (IElement signal in frame.GetParents(EElementType.HILOutPort))
                    {
                        signal.GetParameter("TXPayloadLengthPort").Value = false;
                        ((InternalData.Parameter)(signal.GetParameter("TXPayloadLengthPort"))).Configurable = false;
                    }
                }

            }
            
            
        }

        /// <summary>
        /// This method refreshes the WCETs of all tasks of the torneTec node.
        /// </summary>
        /// <param name="HILNode">The torneTec node</param>
        internal void RefreshAllTasksWCETs(IElement HILNode)
        {
            // Recalculates every application, communication and ground state task in the node
            // data. It is called again each time the hardware values on the node are changed or
            // restored, so the WCETs follow whatever values the node holds at that moment.
            foreach (IElement task in m_torneTecNodeData.GetElements(EElementType.HILApplicationTask))
            {
                RecalculateWCET(task.Id, true);
            }
            foreach (IElement task in m_torneTecNodeData.GetElements(EElementType.HILCommunicationTask))
            {
                RecalculateWCET(task.Id, true);
            }
            foreach (IElement task in m_torneTecNodeData.GetElements(EElementType.HILGroundStateTask))
            {
                RecalculateWCET(task.Id, true);
            }
        }
       
        /// <summary>
        /// Create new lpdus from ecuframe data
        /// </summary>
        /// <param name="silentMode">if set to <c>true</c> [silent mode].</param>
        internal void CreateLPDUsAfterOldProjecLoad(bool silentMode)
        {
            // Collects the HIL LPDUs of one frame; the list is cleared at the end of each frame's
            // pass.
            IList<IElementSuperUser> list= new List<IElementSuperUser>();
            foreach (IElement frame in m_torneTecNodeData.GetElements(EElementType.HILFrame))
            {
                IElementSuperUser ecuFrame = (IElementSuperUser)frame.GetParameter("ECUFrameRef").Value;
                foreach (IElement ecuLpdu in ecuFrame.GetParents(EElementType.ECULPDU))
                {
                    // The key slot type is looked up among the frames under the out ports of the
                    // first ECU element, matching slot ids by their string form. The break leaves
                    // only the inner loop, so a match under a later out port overwrites an earlier
                    // one. The search result does not depend on ecuLpdu.
                    EFlexRayKeySlotType keyFrameType = EFlexRayKeySlotType.Null;
                    bool isECUFrameKeyTypeAssigned = false;
                    foreach (IElement txIO in m_torneTecNodeData.GetElements(EElementType.ECU)[0].GetChilds(EElementType.HILOutPort))
                    {
                        foreach (IElement channelFrame in txIO.GetChilds(EElementType.HILFrame))
                        {
                            IElement ecuChannelFrame = (IElement)channelFrame.GetParameter("ECUFrameRef").Value;
                            if (ecuFrame.GetParameter("SlotId").Value.ToString().CompareTo(ecuChannelFrame.GetParameter("SlotId").Value.ToString()) == 0)
                            {
                                isECUFrameKeyTypeAssigned = true;
                                keyFrameType = (EFlexRayKeySlotType)(channelFrame.GetParameter("FlexRayKeyFrameType").Value);
                                break;
                            }
                        }
                    }

                    // A HIL LPDU is created with the same id as its ECU LPDU. Each ECU LPDU
                    // therefore gets at most one HIL LPDU, even when several frames share it, and
                    // later steps can find it by the ECU id. When no key type was found,
                    // ConfigureFlexRayPDUType sets the type from the ECU frame instead.
                    if (!(m_torneTecNodeData.ContainsElement(ecuLpdu.Id)))
                    {
                        IElementSuperUser lpdu = m_torneTecNodeData.CreateElement(ecuLpdu.Id, EElementType.HILLPDU);
                        lpdu.GetParameter("ShortName").Value = ecuLpdu.GetParameter("ShortName").Value;
                        lpdu.GetParameter("ECULPDUId").Value = ecuLpdu.Id;
                        lpdu.GetParameter("ECULPDURef").Value = ecuLpdu;
                        if (isECUFrameKeyTypeAssigned)
                        {
                            lpdu.GetParameter("FlexRayKeyFrameType").Value = keyFrameType;
                        }
                        else
                        {
                            ConfigureFlexRayPDUType(ecuFrame, lpdu);    
                        }
                        

                        list.Add(m_torneTecNodeData.GetElement(lpdu.Id)); 
                    }
                    else
                    {
                        list.Add( m_torneTecNodeData.GetElement(ecuLpdu.Id));
                    }
                }
                // Each collected LPDU, whether new or already present, is connected to the current
                // frame.
                foreach (IElement lpdu in list)
                {
                    m_torneTecNodeData.ConnectElements(lpdu.Id, frame.Id);
                }
                
                // The frame's in ports, out ports and communication tasks are connected to the HIL
                // LPDUs of all its ECU LPDUs. The task loop passes the ECU LPDU id directly, which
                // reaches the HIL LPDU because both share that id.
                foreach (IElement rxIO in frame.GetParents (EElementType.HILInPort))
                {
                    foreach (IElement lpdu in ecuFrame.GetParents(EElementType.ECULPDU))
                    {
                        IElementSuperUser hilLPdu = m_torneTecNodeData.GetElement(lpdu.Id);
                        m_torneTecNodeData.ConnectElements(rxIO.Id, hilLPdu.Id);
                    }
                }
                
                foreach (IElement txIO in frame.GetParents(EElementType.HILOutPort))
                {
                    foreach (IElement lpdu in ecuFrame.GetParents(EElementType.ECULPDU))
                    {
                        IElementSuperUser hilLPdu = m_torneTecNodeData.GetElement(lpdu.Id);
                        m_torneTecNodeData.ConnectElements(txIO.Id, hilLPdu.Id);
                    }
                }

                foreach (IElement task in frame.GetParents(EElementType.HILCommunicationTask))
                {
                    foreach (IElement lpdu in ecuFrame.GetParents(EElementType.ECULPDU))
                    {
                        m_torneTecNodeData.ConnectElements(task.Id, lpdu.Id);
                    }
                }
                list.Clear();
            }
        }

        /// <summary>
        /// Update port parameters
        /// </summary>
        /// <param name="silentMode">if set to <c>true</c> [silent mode].</param>
        internal void UpdatePortParametersAfterOldProjecLoad(bool silentMode)
        {
            // Only the Configurable flag of SLBlockGeneration is set, on every in and out port;
            // the parameter values are left as loaded.
            foreach (IElement ioRx in m_torneTecNodeData.GetElements(EElementType.HILInPort))
            {
                ((InternalData.Parameter)(ioRx.GetParameter("SLBlockGeneration"))).Configurable= true;
            }
            foreach (IElement ioTx in m_torneTecNodeData.GetElements(EElementType.HILOutPort))
            {
                ((InternalData.Parameter)(ioTx.GetParameter("SLBlockGeneration"))).Configurable=true;
            }

        
        }

    }
    #endregion
}
