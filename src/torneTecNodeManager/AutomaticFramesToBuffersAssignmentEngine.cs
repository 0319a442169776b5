/*
 * Rebuilds the hardware side of one node: it turns the node's HIL LPDUs into per-membership In/Out
 * buffer elements and packs those buffers into newly created communication controller elements.
 * The controllers' parameters are then derived from cluster timing and the buffers' payloads, and
 * the buffers are numbered, given transmission modes and given frame-disable flags.
 * AutomaticallyAssignFramesToBuffersAssignmentEngine drives the whole run. It first deletes every
 * existing controller and buffer. It then creates buffers, repeatedly batches the unassigned ones
 * (PrepareBufferList) and hands each batch to a controller-type memory-config helper and
 * AssignBuffersToCC. Finally it runs the per-type parametrize, renumbering, transmission-mode,
 * disability and XCP passes. All state lives in the two injected element graphs: the node graph is
 * edited in place and the ECU graph is only read as a template for controllers.
 */
using System;

using System.Globalization;

using System.Collections.Generic;



using torneTec.FlexRayMM.MessageManager.Interfaces;



namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager

{

    /// <summary>
    /// Holds the two element graphs, the static-TX transmission mode and the message callback that
    /// every pass uses. All numeric parsing goes through one fixed culture. Everything the engine
    /// produces is written into the node graph; the engine keeps no list of it, so each run
    /// rediscovers controllers and buffers by element type.
    /// </summary>
    internal class AutomaticFramesToBuffersAssignmentEngine

    {



        #region Members



        /// <summary>
        /// Read-only template source: CreateCC copies every parameter of the first
        /// CommunicationController found here onto each new controller before overriding the
        /// node-specific ones.
        /// </summary>
        private torneTec.FlexRayMM.DataManager.InternalData.Interfaces.IDataStructureSuperUser m_ECUNetworkData;



        /// <summary>
        /// Working graph that holds the node, its cluster, channel, LPDUs, frames and ports. All
        /// buffers and controllers are created in it, connected in it and deleted from it.
        /// </summary>
        private torneTec.FlexRayMM.DataManager.InternalData.Interfaces.IDataStructureSuperUser m_torneTecNodeData;

        

        /// <summary>
        /// Mode written into static Out buffers at the end of each automatic assignment. It starts
        /// as NormalTransmission and changes only through the BufferTransmissionMode property.
        /// </summary>
        private torneTec.FlexRayMM.DataManager.Interfaces.EBufferTransmissionMode m_BufferTransmissionMode;



        /// <summary>
        /// Fixed en-US culture passed to every Convert call on parameter values, so numeric strings
        /// such as "0.5" parse the same whatever the machine culture is.
        /// </summary>
        private IFormatProvider formatProvider;



        /// <summary>
        /// Callback that reports a message id before the engine throws. Every abort path in the
        /// assignment calls it, except the ArgumentException for an unknown board type in CreateCC.
        /// </summary>
        private SendMessage m_SendMessage;



        #endregion



        #region Constructors



        /// <summary>
        /// Stores the collaborators only; no graph is read until a method is called, so the graphs
        /// may still be empty at construction time.
        /// </summary>
        public AutomaticFramesToBuffersAssignmentEngine(

            torneTec.FlexRayMM.DataManager.InternalData.Interfaces.IDataStructureSuperUser ECUNetworkData,

            torneTec.FlexRayMM.DataManager.InternalData.Interfaces.IDataStructureSuperUser torneTecNodeData,

            SendMessage sendMessage

            )

        {

            m_SendMessage = sendMessage;

            this.m_ECUNetworkData = ECUNetworkData;

            this.m_torneTecNodeData = torneTecNodeData;

            // GetCultureInfo returns a read-only culture, which is all the Convert calls need.
            this.formatProvider = System.Globalization.CultureInfo.GetCultureInfo("en-US");

            // Default mode for static Out buffers until a caller sets BufferTransmissionMode.
            this.m_BufferTransmissionMode = torneTec.FlexRayMM.DataManager.Interfaces.EBufferTransmissionMode.NormalTransmission;            

        }



        #endregion



        #region Methods



        /// <summary>
        /// Swaps both graphs without touching the stored transmission mode. The next
        /// AutomaticallyAssignFramesToCCsAndBuffers call will clear and rebuild the hardware
        /// configuration in the new node graph.
        /// </summary>
        public void SetDataStructuresReferences(

            torneTec.FlexRayMM.DataManager.InternalData.Interfaces.IDataStructureSuperUser ECUNetworkData,

            torneTec.FlexRayMM.DataManager.InternalData.Interfaces.IDataStructureSuperUser torneTecNodeData)

        {

            this.m_ECUNetworkData = ECUNetworkData;

            this.m_torneTecNodeData = torneTecNodeData;



        }



        /// <summary>
        /// Full rebuild for one node. The node must exist and be of type ECU. After that, all
        /// CommunicationController and HILCCBuffer elements in the node graph are deleted and
        /// rebuilt. Any abort (too few buffers, key-slot count over 15, board index over its limit)
        /// deletes them again before throwing, so no partial controller set is left behind.
        /// </summary>
        public void AutomaticallyAssignFramesToCCsAndBuffers(string nodeId)

        {

            // Validation comes before DeleteExistingHardwareConfiguration, so a bad node id leaves
            // the existing configuration untouched.
            if (!this.m_torneTecNodeData.ContainsElement(nodeId))

            {

                throw new torneTec.FlexRayMM.DataManager.Interfaces.ElementDoesNotExistException(nodeId);

            }



            // GetElement is looked up again after the type check; the second lookup supplies the
            // IElement used for parameters and parents.
            if (this.m_torneTecNodeData.GetElement(nodeId).Type != torneTec.FlexRayMM.DataManager.Interfaces.EElementType.ECU)

            {

                throw new torneTec.FlexRayMM.DataManager.Interfaces.IncorrectElementTypeException(nodeId, torneTec.FlexRayMM.DataManager.Interfaces.EElementType.ECU);

            }



            torneTec.FlexRayMM.DataManager.Interfaces.IElement torneTecNode = this.m_torneTecNodeData.GetElement(nodeId) as torneTec.FlexRayMM.DataManager.Interfaces.IElement;



            // Board type decides how many controllers fit per board in CreateCC; CC type picks the
            // memory-config helper, the buffer count per controller and all later per-type passes.
            torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType BoardType = (torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType)torneTecNode.GetParameter("IOBoardType").Value;

            torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType CCType = (torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType)torneTecNode.GetParameter("CCType").Value;



            // Delete old hardware configuration.

            this.DeleteExistingHardwareConfiguration();



            // Counts controllers that end up with a non-null pKeySlotId, summed across every
            // membership and batch. It is checked against 15 once all controllers exist.
            uint FPGA = 0;



            #region Create Input and Output Buffers



            // Maps a CCMembership value to every buffer created for that membership, in LPDU
            // order. Each key later yields one or more controllers.
            Dictionary<int, IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement>> CCToBuffersDict = new Dictionary<int, IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement>>();



            // Takes the first Cluster parent of the node. Its gNumberOfStaticSlots splits static
            // from dynamic slots: a slot id less than or equal to it counts as static everywhere
            // in this class.
            torneTec.FlexRayMM.DataManager.Interfaces.IElement FlexRayNode = torneTecNode.GetParents(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.Cluster)[0];

            uint gNumberOfStaticSlots = Convert.ToUInt32(FlexRayNode.GetParameter("gNumberOfStaticSlots").Value, formatProvider);



            // Clears both disable flags on every HILFrame and HILLPDU, so that SetFramesDisability
            // at the end only raises flags for elements still reached through a rebuilt buffer.
            this.ResetFramesDisability();



            // One pass per HILLPDU creates its buffers. Out buffers come first, so that the In
            // step can skip memberships already served by an Out buffer.
            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement LPDU in this.m_torneTecNodeData.GetElements(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILLPDU))

            {

                torneTec.FlexRayMM.DataManager.Interfaces.IElement ECULPDU = LPDU.GetParameter("ECULPDURef").Value as torneTec.FlexRayMM.DataManager.Interfaces.IElement;



                // Distinct CCMembership values of the out ports that feed this LPDU. Each one gets
                // its own OutBuffer_<membership>_<LPDU id>.
                IList<int> CCsForOutLPDUCollection = this.CollectCCMemberships(true, LPDU);

                foreach (int CCMembershipValue in CCsForOutLPDUCollection)

                {

                    IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement> buffers;



                    // Lazily adds a list for a membership the first time any LPDU needs it; the In
                    // branch repeats the same pattern.
                    if (CCToBuffersDict.ContainsKey(CCMembershipValue))

                    {



                        buffers = CCToBuffersDict[CCMembershipValue];

                    }

                    else

                    {



                        buffers = new List<torneTec.FlexRayMM.DataManager.Interfaces.IElement>();

                        CCToBuffersDict.Add(CCMembershipValue, buffers);

                    }



                    // The element id encodes direction, membership and LPDU id, so one LPDU on
                    // memberships 0 and 1 yields OutBuffer_0_X and OutBuffer_1_X.
                    torneTec.FlexRayMM.DataManager.Interfaces.IElement buffer = this.m_torneTecNodeData.CreateElement("OutBuffer_" + CCMembershipValue + "_" + LPDU.Id, torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILCCBuffer) as torneTec.FlexRayMM.DataManager.Interfaces.IElement;



                    // Direction must be set before AssignFrameToBuffer, because PrepareBufferList
                    // and AssignBuffersToCC read it later through the same parameter.
                    buffer.GetParameter("BufferDirection").Value = torneTec.FlexRayMM.DataManager.Interfaces.EBufferDirection.Out;

                    // Connects the buffer to the LPDU and copies slot, payload and cycle settings.
                    // Every later step relies on buffer.GetChilds(HILLPDU)[0], which exists only
                    // after this call.
                    this.AssignFrameToBuffer(nodeId, buffer, LPDU, CCType);



                    buffers.Add(buffer);

                }





                // Memberships of the in ports that feed this LPDU, collected the same way as the
                // Out ones.
                IList<int> CCsForInLPDUCollection = this.CollectCCMemberships(false, LPDU);

                foreach (int CCMembershipValue in CCsForInLPDUCollection)

                {

                    // A membership that already has an Out buffer for this LPDU gets no In buffer.
                    // For example, out {0,1} and in {1,2} give OutBuffer_0_X, OutBuffer_1_X and
                    // InBuffer_2_X only.
                    if (!CCsForOutLPDUCollection.Contains(CCMembershipValue))

                    {

                        IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement> buffers;



                        if (CCToBuffersDict.ContainsKey(CCMembershipValue))

                        {



                            buffers = CCToBuffersDict[CCMembershipValue];

                        }

                        else

                        {



                            buffers = new List<torneTec.FlexRayMM.DataManager.Interfaces.IElement>();

                            CCToBuffersDict.Add(CCMembershipValue, buffers);

                        }



                        // Same naming scheme with the In prefix, so In and Out buffers for one
                        // LPDU never share an id.
                        torneTec.FlexRayMM.DataManager.Interfaces.IElement buffer = this.m_torneTecNodeData.CreateElement("InBuffer_" + CCMembershipValue + "_" + LPDU.Id, torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILCCBuffer) as torneTec.FlexRayMM.DataManager.Interfaces.IElement;



                        buffer.GetParameter("BufferDirection").Value = torneTec.FlexRayMM.DataManager.Interfaces.EBufferDirection.In;

                        this.AssignFrameToBuffer(nodeId, buffer, LPDU, CCType);



                        buffers.Add(buffer);

                    }

                }



            }



            #endregion



            #region Assign created buffers to communication controllers



            IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement> AllBuffers = new List<torneTec.FlexRayMM.DataManager.Interfaces.IElement>();

            // Each membership key is packed independently, so controllers never mix buffers from
            // different memberships, and each controller gets its membership written as
            // CCMembership.
            foreach (int key in CCToBuffersDict.Keys)

            {

                // The membership's buffer list is the pool for the batch loop. PrepareBufferList
                // only takes entries whose BufferNumber is still null, so the same pool can be
                // passed in each round.
                AllBuffers = CCToBuffersDict[key];



                // The three controller types share the MFR4300 memory helper; the helper is told
                // the concrete type, and the resulting data sizes are written to the controller.
                if (CCType == torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.MFR4300 ||

                    CCType == torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.PFR4310 ||

                    CCType == torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.FPGAv11)

                {

                    IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement> tempList;

                    // One round per controller. Each round either leaves at least one buffer in
                    // the batch with a BufferNumber, so the pool of unassigned buffers shrinks, or
                    // throws. The loop ends once PrepareBufferList finds no unassigned buffer.
                    do

                    {

                        // Builds the next batch: at most one key-slot group first, then every slot
                        // that has an unassigned non-key-Out buffer, with all unassigned buffers
                        // of a slot kept together.
                        this.PrepareBufferList(AllBuffers, out tempList);

                        if (tempList.Count > 0)

                        {



                            int UsedBuffersInSegment1;

                            int DataSizeInBuffer1;

                            int DataSizeInBuffer2;

                            int LastMsgBufferInSegment1;

                            // The helper receives the batch by ref together with the static slot
                            // count and returns the two data sizes and segment-1 figures that are
                            // copied onto the controller below.
                            MFR4300MemoryConfigurationSupporter.FlexRayMemoryConfig(ref tempList, gNumberOfStaticSlots, out DataSizeInBuffer1, out DataSizeInBuffer2, out LastMsgBufferInSegment1, out UsedBuffersInSegment1, CCType);



                            // Reorders the batch so buffers sharing a slot id sit together, the
                            // slot with the most buffers first. AssignBuffersToCC then meets them
                            // in that order.
                            this.SortBuffersAgainstUsedSlotID(ref tempList);

                            torneTec.FlexRayMM.DataManager.Interfaces.IElement CC;

                            // Creates one controller for this batch, but only if some buffer in it
                            // has a BufferNumber, and connects every numbered buffer to it;
                            // buffers still without a number stay in the pool for the next round.
                            this.AssignBuffersToCC(nodeId, tempList, out CC, BoardType, CCType);



                            // If every buffer in the batch is still unnumbered, the next
                            // PrepareBufferList would return the same batch, so this throw is what
                            // ends the loop in that case.
                            if (tempList.Count == BuffersWhichCanNotBeAssigned(tempList))

                            {

                                m_SendMessage(MessageIDList.MSG27505, MessagePriority.Exception, this, null);

                                // Removes every controller and buffer created so far in this run
                                // before the exception leaves the method.
                                this.DeleteExistingHardwareConfiguration();

                                throw new ApplicationException("Not enough buffers for this configuration");

                            }



                            if (CC != null)

                            {

                                // Outputs of the memory helper for this batch; the segment-1
                                // boundary is read again by the MFR4300/FPGAv11 renumbering pass
                                // further down.
                                CC.GetParameter("MessageBuffer1DataSize").Value = DataSizeInBuffer1;

                                CC.GetParameter("MessageBuffer2DataSize").Value = DataSizeInBuffer2;

                                CC.GetParameter("LastMessageBufferInSegment1").Value = LastMsgBufferInSegment1;

                                // Records which membership this controller serves, taken from the
                                // dictionary key of the current pool.
                                CC.GetParameter("CCMembership").Value = key;



                                // pKeySlotId is reset to null in CreateCC and set only when
                                // AssignBuffersToCC meets an Out buffer whose LPDU is a Startup or
                                // Sync key frame, so this counts key-slot controllers.
                                if (CC.GetParameter("pKeySlotId").Value != null)

                                {

                                    FPGA++;

                                }

                            }

                        }

                    } while (tempList.Count > 0);

                }

                // Same batch loop; the MFR4200 memory helper takes only the batch and the static
                // slot count and returns no sizes, so only membership and the key-slot count are
                // updated here.
                if (CCType == torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.MFR4200)

                {

                    IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement> tempList;

                    do

                    {

                        this.PrepareBufferList(AllBuffers, out tempList);



                        if (tempList.Count > 0)

                        {

                            // Memory configuration for the batch comes first, then the
                            // slot-grouping sort, the same order as in the MFR4300 branch.
                            MFR4200MemoryConfigurationSupporter.FlexRayMemoryConfig(ref tempList, gNumberOfStaticSlots);



                            this.SortBuffersAgainstUsedSlotID(ref tempList);

                            torneTec.FlexRayMM.DataManager.Interfaces.IElement CC;

                            this.AssignBuffersToCC(nodeId, tempList, out CC, BoardType, CCType);



                            if (tempList.Count == BuffersWhichCanNotBeAssigned(tempList))

                            {

                                m_SendMessage(MessageIDList.MSG27505, MessagePriority.Exception, this, null);

                                this.DeleteExistingHardwareConfiguration();

                                throw new ApplicationException("Not enough buffers for this configuration");

                            }



                            if (CC != null)

                            {

                                // No data-size or segment-1 parameters are written for MFR4200;
                                // its buffer numbers are reassigned later by
                                // ParametrizeCCBuffersMFR4200.
                                CC.GetParameter("CCMembership").Value = key;



                                if (CC.GetParameter("pKeySlotId").Value != null)

                                {

                                    FPGA++;

                                }

                            }

                        }

                    } while (tempList.Count > 0);



                }

                // ERay runs the static/dynamic split before its memory helper instead of the
                // slot-grouping sort after it.
                if (CCType == torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.ERay)

                {

                    IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement> tempList;

                    do

                    {

                        this.PrepareBufferList(AllBuffers, out tempList);



                        if (tempList.Count > 0)

                        {

                            int lastBufferNumber;

                            // Moves static-slot buffers ahead of dynamic ones while keeping their
                            // relative order, so the helper sees static buffers first.
                            this.SortBuffersAgainstCommunicationPart(ref tempList, gNumberOfStaticSlots);

                            // Returns the last buffer number of segment 1, which becomes the
                            // controller's LastMessageBufferInSegment1.
                            ERayMemoryConfigurationSupporter.FlexRayMemoryConfig(ref tempList, gNumberOfStaticSlots, out lastBufferNumber);



                            torneTec.FlexRayMM.DataManager.Interfaces.IElement CC;

                            this.AssignBuffersToCC(nodeId, tempList, out CC, BoardType, CCType);



                            if (tempList.Count == BuffersWhichCanNotBeAssigned(tempList))

                            {

                                m_SendMessage(MessageIDList.MSG27505, MessagePriority.Exception, this, null);

                                this.DeleteExistingHardwareConfiguration();

                                throw new ApplicationException("Not enough buffers for this configuration");

                            }



                            if (CC != null)

                            {

                                // ERay gets only the segment-1 boundary; the data-size parameters
                                // set in the MFR4300 branch are not written here.
                                CC.GetParameter("LastMessageBufferInSegment1").Value = lastBufferNumber;

                                CC.GetParameter("CCMembership").Value = key;



                                if (CC.GetParameter("pKeySlotId").Value != null)

                                {

                                    FPGA++;

                                }

                            }

                        }

                    } while (tempList.Count > 0);

                }

            }



            #region Permitted Number of Buffers check



            // Counter from all membership loops above. With 16 or more key-slot controllers the
            // whole configuration is removed and an exception is thrown.
            if (FPGA > 15)

            {

                // ERROR - The selected number of frames with FPGA option exceeds the technical limit 15.

                m_SendMessage(MessageIDList.MSG27504, MessagePriority.Exception, this, null);

                this.DeleteExistingHardwareConfiguration();



                throw new System.ApplicationException();

            }



            #endregion



            #region Parametrize CC Buffers



            // PFR4310 and FPGAv11 share the MFR4300 routine, which sets only the Channel letter.
            // MFR4200 additionally renumbers buffers from 0 per controller.
            switch (CCType)

            {



                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.MFR4300:

                    this.ParametrizeCCBuffersMFR4300(nodeId);

                    break;



                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.PFR4310:

                    this.ParametrizeCCBuffersMFR4300(nodeId);

                    break;



                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.FPGAv11:

                    this.ParametrizeCCBuffersMFR4300(nodeId);

                    break;



                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.MFR4200:

                    this.ParametrizeCCBuffersMFR4200(nodeId);

                    break;



                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.ERay:

                    this.ParametrizeCCBuffersERay(nodeId);

                    break;



            }



            #region Buffer number assignment in case of subnetwork 1



            // Walks every controller in the node graph, which after the initial delete holds only
            // the controllers created in this run.
            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement CC in this.m_torneTecNodeData.GetElements(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.CommunicationController))

            {

                // TerminationMode is 1 for MFR4300 and PFR4310 and 0 for the other three types.
                switch (CCType)

                {

                    case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.MFR4300:

                        CC.GetParameter("TerminationMode").Value = 1u;

                        break;



                    case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.PFR4310:

                        CC.GetParameter("TerminationMode").Value = 1u;

                        break;



                    case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.FPGAv11:

                        CC.GetParameter("TerminationMode").Value = 0u;

                        break;



                    case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.MFR4200:

                        CC.GetParameter("TerminationMode").Value = 0u;

                        break;



                    case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.ERay:

                        CC.GetParameter("TerminationMode").Value = 0u;

                        break;

                }



                // Renumbering applies to MFR4300 and FPGAv11 only, not to PFR4310, and reuses the
                // segment-1 boundary stored on the controller.
                if (CCType == torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.MFR4300

                    || CCType == torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.FPGAv11)

                {

                    IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement> inBuffers = new List<torneTec.FlexRayMM.DataManager.Interfaces.IElement>();

                    IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement> outBuffers = new List<torneTec.FlexRayMM.DataManager.Interfaces.IElement>();

                    IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement> otherBuffers = new List<torneTec.FlexRayMM.DataManager.Interfaces.IElement>();

                    IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement> noBuffers = new List<torneTec.FlexRayMM.DataManager.Interfaces.IElement>();



                    // Read once per controller, before any number changes; buffers are classified
                    // against the numbers they hold on entry.
                    uint LastStaticBufferNumberInSegment1 = Convert.ToUInt32(CC.GetParameter("LastMessageBufferInSegment1").Value, formatProvider);



                    uint BufferNumber;

                    foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement Buffer in CC.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILCCBuffer))

                    {

                        BufferNumber = Convert.ToUInt32(Buffer.GetParameter("BufferNumber").Value, formatProvider);

                        torneTec.FlexRayMM.DataManager.Interfaces.EBufferDirection bufferDirection = (torneTec.FlexRayMM.DataManager.Interfaces.EBufferDirection)Buffer.GetParameter("BufferDirection").Value;



                        // Four groups: at or below the boundary and Out, at or below and any other
                        // direction, above and Out, above and any other. Numbers are then
                        // reassigned in that group order.
                        if (BufferNumber <= LastStaticBufferNumberInSegment1 && bufferDirection == torneTec.FlexRayMM.DataManager.Interfaces.EBufferDirection.Out)

                        {

                            outBuffers.Add(Buffer);

                        }

                        else if (BufferNumber <= LastStaticBufferNumberInSegment1)

                        {

                            inBuffers.Add(Buffer);

                        }

                        else if (BufferNumber > LastStaticBufferNumberInSegment1 && bufferDirection == torneTec.FlexRayMM.DataManager.Interfaces.EBufferDirection.Out)

                        {

                            noBuffers.Add(Buffer);

                        }

                        else

                        {

                            otherBuffers.Add(Buffer);

                        }

                    }





                    // Renumbers from 0 contiguously. For example, boundary 2 with 0 In, 1 Out, 2
                    // Out, 3 In and 4 Out gives 1→0, 2→1, 0→2, 4→3 and 3→4.
                    BufferNumber = 0;

                    foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement element in outBuffers)

                    {

                        element.GetParameter("BufferNumber").Value = BufferNumber;

                        BufferNumber++;

                    }



                    // In buffers in segment 1 continue straight after the last Out number, so
                    // segment 1 stays a single block at the start.
                    foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement element in inBuffers)

                    {

                        element.GetParameter("BufferNumber").Value = BufferNumber;

                        BufferNumber++;

                    }



                    foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement element in noBuffers)

                    {

                        element.GetParameter("BufferNumber").Value = BufferNumber;

                        BufferNumber++;

                    }



                    foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement element in otherBuffers)

                    {

                        element.GetParameter("BufferNumber").Value = BufferNumber;

                        BufferNumber++;

                    }

                }



                // Runs after the renumbering above, so the shift applies to the compacted numbers.
                if (CCType == torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.MFR4300)

                {

                    int bufferNumber_int = 0;

                    foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement buff in CC.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILCCBuffer))

                    {

                        bufferNumber_int = Convert.ToInt32(buff.GetParameter("BufferNumber").Value);



                        // Numbers above 59 move up by 4, leaving 60–63 unused; for example 60
                        // becomes 64 and 61 becomes 65. The value is stored back as an int.
                        if (bufferNumber_int > 59)

                        {

                            bufferNumber_int += 4;

                            buff.GetParameter("BufferNumber").Value = bufferNumber_int;

                        }

                    }

                }





            }

            #endregion



            #endregion                        



            // Must run after the buffers have final directions and slot ids, and before
            // XCPRelevantSettings changes some Out buffers to OutSpecial, which this pass would
            // then skip.
            this.SetStaticTXBuffersTransmissionMode(nodeId, m_BufferTransmissionMode);



            // Sets the flags cleared by ResetFramesDisability, reading FrameTriggeringType that
            // AssignFrameToBuffer stored on each buffer.
            this.SetFramesDisability(CCType);



            // Runs last because it changes BufferDirection; earlier passes that test for Out would
            // no longer see the buffers it turns into OutSpecial.
            this.XCPRelevantSettings();



            #endregion

        }



        /// <summary>
        /// Writes transmissionMode onto every Out buffer in a static slot of the node's
        /// controllers; dynamic-slot and In buffers are left unchanged. The argument is applied
        /// only to the buffers; the stored field is not changed here.
        /// </summary>
        public void SetStaticTXBuffersTransmissionMode(string nodeId, torneTec.FlexRayMM.DataManager.Interfaces.EBufferTransmissionMode transmissionMode)

        {

            if (!this.m_torneTecNodeData.ContainsElement(nodeId))

            {

                throw new torneTec.FlexRayMM.DataManager.Interfaces.ElementDoesNotExistException(nodeId);

            }



            torneTec.FlexRayMM.DataManager.Interfaces.IElement torneTecNode = this.m_torneTecNodeData.GetElement(nodeId) as torneTec.FlexRayMM.DataManager.Interfaces.IElement;



            // First Cluster parent of the node; its gNumberOfStaticSlots decides which slots count
            // as static.
            torneTec.FlexRayMM.DataManager.Interfaces.IElement ECU = torneTecNode.GetParents(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.Cluster)[0];

            uint gNumberOfStaticSlots = Convert.ToUInt32(ECU.GetParameter("gNumberOfStaticSlots").Value, formatProvider);



            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement CC in torneTecNode.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.CommunicationController))

            {

                foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement Buffer in CC.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILCCBuffer))

                {

                    // Only buffers still marked Out are handled; buffers already turned into
                    // OutSpecial by an earlier run of XCPRelevantSettings are skipped.
                    if ((torneTec.FlexRayMM.DataManager.Interfaces.EBufferDirection)Buffer.GetParameter("BufferDirection").Value == torneTec.FlexRayMM.DataManager.Interfaces.EBufferDirection.Out)

                    {

                        uint bufferSlotID = Convert.ToUInt32(Buffer.GetParameter("SlotId").Value, formatProvider);



                        // Slot ids equal to gNumberOfStaticSlots still count as static; for
                        // example, with 50 static slots, slot 50 is updated and slot 51 is not.
                        if (bufferSlotID <= gNumberOfStaticSlots)

                        {

                            // A buffer without an HILLPDU child gets the requested mode directly,
                            // because no XCP check is possible for it.
                            if (Buffer.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILLPDU).Count > 0)

                            {

                                torneTec.FlexRayMM.DataManager.Interfaces.IElement LPDU = Buffer.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILLPDU)[0];

                                torneTec.FlexRayMM.DataManager.Interfaces.IElement ECULPDU = LPDU.GetParameter("ECULPDURef").Value as torneTec.FlexRayMM.DataManager.Interfaces.IElement;



                                // Buffers for XCP runtime-configured frames are forced to
                                // SingleShotData whatever mode was requested.
                                if (IsLPDUXCPRuntimeConfiguredAndIsUsedForXCP(ECULPDU))

                                {

                                    Buffer.GetParameter("BufferTransmissionMode").Value = torneTec.FlexRayMM.DataManager.Interfaces.EBufferTransmissionMode.SingleShotData;

                                }

                                else

                                {

                                    Buffer.GetParameter("BufferTransmissionMode").Value = transmissionMode;

                                }

                            }

                            else

                            {

                                Buffer.GetParameter("BufferTransmissionMode").Value = transmissionMode;

                            }

                        }

                    }

                }

            }

        }



        /// <summary>
        /// Returns the stored mode whatever nodeId is passed, so the same value is returned for
        /// every node.
        /// </summary>
        public torneTec.FlexRayMM.DataManager.Interfaces.EBufferTransmissionMode GetStaticTXBuffersTransmissionMode(string nodeId)

        {

            return this.m_BufferTransmissionMode;

        }



        /// <summary>
        /// The only way to change the mode applied by the next automatic assignment. Setting it
        /// does not touch existing buffers; call SetStaticTXBuffersTransmissionMode for that.
        /// </summary>
        public torneTec.FlexRayMM.DataManager.Interfaces.EBufferTransmissionMode BufferTransmissionMode

        {

            get { return m_BufferTransmissionMode; }

            set { m_BufferTransmissionMode = value; }

        }

        #endregion



        #region Private Methods



        /// <summary>
        /// Clears IsSWDisableable and IsHWDisableable on all HILFrame and HILLPDU elements in the
        /// node graph, including ones that no rebuilt buffer will reach.
        /// </summary>
        private void ResetFramesDisability()

        {

            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement LPDU in this.m_torneTecNodeData.GetElements(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILFrame))

            {

                LPDU.GetParameter("IsSWDisableable").Value = false;

                LPDU.GetParameter("IsHWDisableable").Value = false;

            }



            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement LPDU in this.m_torneTecNodeData.GetElements(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILLPDU))

            {

                LPDU.GetParameter("IsSWDisableable").Value = false;

                LPDU.GetParameter("IsHWDisableable").Value = false;

            }

        }



        /// <summary>
        /// For each buffer, sets the flags on its HILFrame and HILLPDU children from the buffer's
        /// FrameTriggeringType. An element reached through several buffers keeps the values of the
        /// last buffer visited.
        /// </summary>
        private void SetFramesDisability(torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType CCType)

        {

            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement ECUFrame in this.m_torneTecNodeData.GetElements(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILCCBuffer))

            {

                foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement ECULPDU in ECUFrame.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILFrame))

                {

                    // The loop variable ECUFrame holds a HILCCBuffer; the triggering type tested
                    // is the buffer's own copy, which AssignFrameToBuffer took from the ECU frame.
                    if ((torneTec.FlexRayMM.DataManager.Interfaces.EFrameTriggeringType)ECUFrame.GetParameter("FrameTriggeringType").Value == torneTec.FlexRayMM.DataManager.Interfaces.EFrameTriggeringType.Static)

                    {

                        ECULPDU.GetParameter("IsSWDisableable").Value = true;



                        // For MFR4200, IsHWDisableable is never set to true here, so a static
                        // frame keeps whatever value it already had, false after the reset.
                        if (CCType != torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.MFR4200)

                        {

                            // Static frames whose key frame type is not Null (Startup or Sync)
                            // stay hardware-non-disableable; all other static frames become
                            // hardware-disableable.
                            if ((torneTec.FlexRayMM.DataManager.Interfaces.EFlexRayKeySlotType)ECULPDU.GetParameter("FlexRayKeyFrameType").Value != torneTec.FlexRayMM.DataManager.Interfaces.EFlexRayKeySlotType.Null)

                            {

                                ECULPDU.GetParameter("IsHWDisableable").Value = false;

                            }

                            else

                            {

                                ECULPDU.GetParameter("IsHWDisableable").Value = true;

                            }

                        }

                    }

                    else

                    {

                        // Non-static frames are neither software- nor hardware-disableable,
                        // whatever the controller type.
                        ECULPDU.GetParameter("IsSWDisableable").Value = false;

                        ECULPDU.GetParameter("IsHWDisableable").Value = false;

                    }

                }



                // Same rules as the HILFrame loop, applied to the HILLPDU children of the buffer.
                foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement HILLPDU in ECUFrame.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILLPDU))

                {

                    if ((torneTec.FlexRayMM.DataManager.Interfaces.EFrameTriggeringType)ECUFrame.GetParameter("FrameTriggeringType").Value == torneTec.FlexRayMM.DataManager.Interfaces.EFrameTriggeringType.Static)

                    {

                        HILLPDU.GetParameter("IsSWDisableable").Value = true;



                        if (CCType != torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.MFR4200)

                        {

                            if ((torneTec.FlexRayMM.DataManager.Interfaces.EFlexRayKeySlotType)HILLPDU.GetParameter("FlexRayKeyFrameType").Value != torneTec.FlexRayMM.DataManager.Interfaces.EFlexRayKeySlotType.Null)

                            {

                                HILLPDU.GetParameter("IsHWDisableable").Value = false;

                            }

                            else

                            {

                                HILLPDU.GetParameter("IsHWDisableable").Value = true;

                            }

                        }

                    }

                    else

                    {

                        HILLPDU.GetParameter("IsSWDisableable").Value = false;

                        HILLPDU.GetParameter("IsHWDisableable").Value = false;

                    }

                }



            }

        }



        /// <summary>
        /// Returns the distinct CCMembership values, in first-seen order, of the in ports
        /// (direction false) or out ports (direction true) that are parents of the LPDU. Only ports
        /// with at least one HILCommunicationTask parent count; an LPDU with no such port returns
        /// an empty list and gets no buffer.
        /// </summary>
        private IList<int> CollectCCMemberships(bool direction, torneTec.FlexRayMM.DataManager.Interfaces.IElement LPDU)

        {

            bool outstream = true;



            IList<int> returnValue = new List<int>();

            IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement> relatedFibexFrameTriggeringsCollection;

            // With a bool argument exactly one of the first two branches is taken.
            if (!direction)

            {

                relatedFibexFrameTriggeringsCollection = LPDU.GetParents(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILInPort);

            }

            else if (direction == outstream)

            {

                relatedFibexFrameTriggeringsCollection = LPDU.GetParents(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILOutPort);

            }

            else

            {

                relatedFibexFrameTriggeringsCollection = null;

            }



            // For ports on memberships 1, 0, 1 the result is [1, 0].
            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement fibexFrameTriggering in relatedFibexFrameTriggeringsCollection)

            {

                // Ports not reached by any communication task give no membership and so no buffer.
                if (fibexFrameTriggering.GetParents(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILCommunicationTask).Count > 0)

                {

                    int CCMemebershipValue = Convert.ToInt32(fibexFrameTriggering.GetParameter("CCMembership").Value);



                    // Duplicates are dropped, so an LPDU gets one buffer per membership even when
                    // several ports share it.
                    if (!returnValue.Contains(CCMemebershipValue))

                    {

                        returnValue.Add(CCMemebershipValue);

                    }

                }



            }



            return returnValue;

        }



        /// <summary>
        /// Counts buffers whose BufferNumber is still null after the memory helper and controller
        /// assignment. A result equal to the batch size means nothing in the batch could be placed.
        /// </summary>
        private uint BuffersWhichCanNotBeAssigned(IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement> buffers)

        {

            uint returnValue = 0;



            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement buffer in buffers)

            {

                if (buffer.GetParameter("BufferNumber").Value == null)

                {

                    returnValue++;

                }

            }



            return returnValue;

        }



        /// <summary>
        /// Regroups the list in place by slot id: the slot holding the most buffers comes first,
        /// ties go to the lower slot id, and buffers of one slot keep their original order. For
        /// example, slots 5,3,5,7,3,5 become 5,5,5,3,3,7.
        /// </summary>
        private void SortBuffersAgainstUsedSlotID(ref IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement> buffers)

        {

            IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement> resultList = new List<torneTec.FlexRayMM.DataManager.Interfaces.IElement>();

            // Maps slot id to the number of buffers using it; SortedList keeps the slots in
            // ascending order, which settles ties.
            SortedList<uint, uint> tempList = new SortedList<uint, uint>();

            System.Collections.ArrayList keysList = new System.Collections.ArrayList();



            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement buffer in buffers)

            {

                torneTec.FlexRayMM.DataManager.Interfaces.IElement HILLPDU = buffer.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILLPDU)[0];

                torneTec.FlexRayMM.DataManager.Interfaces.IElement ECULPDU = HILLPDU.GetParameter("ECULPDURef").Value as torneTec.FlexRayMM.DataManager.Interfaces.IElement;

                uint slotID = Convert.ToUInt32(ECULPDU.GetParameter("SlotId").Value, formatProvider);



                // Increments the count by removing and re-adding the key, because SortedList
                // values are read through TryGetValue here rather than updated in place.
                if (tempList.ContainsKey(slotID))

                {

                    uint mark;

                    if (tempList.TryGetValue(slotID, out mark))

                    {

                        mark++;

                        tempList.Remove(slotID);

                        tempList.Add(slotID, mark);

                    }

                }

                else

                {

                    tempList.Add(slotID, 1);

                }

            }



            // Copies the counts, including repeats; for example counts {3:2, 5:3, 7:1} give
            // [2,3,1], which becomes [3,2,1] after the sort and reverse.
            foreach (uint value in tempList.Values)

            {

                keysList.Add(value);

            }

            // Sort then Reverse yields the counts in descending order, one entry per slot, so
            // every slot is emitted exactly once.
            keysList.Sort();

            keysList.Reverse();



            // For each count, the first remaining slot (lowest id) with that count is chosen; all
            // of its buffers are appended and the slot is removed, so an equal count later picks
            // the next slot.
            foreach (uint existingValue in keysList)

            {

                int keySlotId = -1;

                // Scans the remaining slots in ascending id order and stops at the first match
                // thanks to the break below.
                foreach (uint valueFromDict in tempList.Values)

                {

                    if (existingValue == valueFromDict)

                    {

                        foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement buffer in buffers)

                        {

                            torneTec.FlexRayMM.DataManager.Interfaces.IElement HILLPDU = buffer.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILLPDU)[0];

                            torneTec.FlexRayMM.DataManager.Interfaces.IElement ECULPDU = HILLPDU.GetParameter("ECULPDURef").Value as torneTec.FlexRayMM.DataManager.Interfaces.IElement;

                            uint slotID = Convert.ToUInt32(ECULPDU.GetParameter("SlotId").Value, formatProvider);



                            // IndexOfValue returns the first slot with that count, which is the
                            // same slot the scan just matched, since the scan also starts from the
                            // lowest id.
                            if (slotID == tempList.Keys[tempList.IndexOfValue(valueFromDict)])

                            {

                                keySlotId = Convert.ToInt32(slotID);

                                resultList.Add(buffer);

                            }

                        }

                        break;

                    }

                }

                // Removing the emitted slot makes sure a second slot with the same count is found
                // on the next pass.
                if (keySlotId > -1)

                {

                    tempList.Remove(Convert.ToUInt32(keySlotId));

                }

            }

            // Refills the caller's list object itself, so callers holding that list see the new
            // order.
            buffers.Clear();

            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement buffer in resultList)

            {

                buffers.Add(buffer);

            }

            resultList.Clear();

        }



        /// <summary>
        /// Stable two-pass split: every buffer whose ECU LPDU slot id is at most lastStaticSlotID
        /// comes first, then the rest, each group in input order. For example, with 10 static
        /// slots, slots 12,3,15,7 become 3,7,12,15.
        /// </summary>
        private void SortBuffersAgainstCommunicationPart(ref IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement> buffers, uint lastStaticSlotID)

        {

            IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement> resultList = new List<torneTec.FlexRayMM.DataManager.Interfaces.IElement>();



            #region Collect static slot buffers 





            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement buffer in buffers)

            {

                torneTec.FlexRayMM.DataManager.Interfaces.IElement HILLPDU = buffer.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILLPDU)[0];

                torneTec.FlexRayMM.DataManager.Interfaces.IElement ECULPDU = HILLPDU.GetParameter("ECULPDURef").Value as torneTec.FlexRayMM.DataManager.Interfaces.IElement;

                uint slotID = Convert.ToUInt32(ECULPDU.GetParameter("SlotId").Value, formatProvider);



                // The boundary is inclusive, matching the static test used in
                // SetStaticTXBuffersTransmissionMode.
                if (slotID <= lastStaticSlotID)

                {

                    resultList.Add(buffer);

                }

            }



            // The second pass uses the strictly greater test, so each buffer lands in exactly one
            // group.
            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement buffer in buffers)

            {

                torneTec.FlexRayMM.DataManager.Interfaces.IElement HILLPDU = buffer.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILLPDU)[0];

                torneTec.FlexRayMM.DataManager.Interfaces.IElement ECULPDU = HILLPDU.GetParameter("ECULPDURef").Value as torneTec.FlexRayMM.DataManager.Interfaces.IElement;

                uint slotID = Convert.ToUInt32(ECULPDU.GetParameter("SlotId").Value, formatProvider);



                if (slotID > lastStaticSlotID)

                {

                    resultList.Add(buffer);

                }

            }



            // Writes back into the caller's list in place, as SortBuffersAgainstUsedSlotID does.
            buffers.Clear();

            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement buffer in resultList)

            {

                buffers.Add(buffer);

            }



            resultList.Clear();

            #endregion

        }



        /// <summary>
        /// Links a new buffer to its HIL LPDU and to those of the LPDU's HILFrame children that are
        /// driven by a communication task. It then fills slot, triggering type, payload length and
        /// cycle filtering from the referenced ECU LPDU. BufferNumber is left unset, which is what
        /// marks the buffer as unassigned for PrepareBufferList.
        /// </summary>
        private void AssignFrameToBuffer(

            string nodeId,

            torneTec.FlexRayMM.DataManager.Interfaces.IElement Buffer,

            torneTec.FlexRayMM.DataManager.Interfaces.IElement HILLPDU,

            torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType CCType)

        {

            // Check node existence

            if (!this.m_torneTecNodeData.ContainsElement(nodeId))

            {

                // if node does not exist, throw exception

                throw new torneTec.FlexRayMM.DataManager.Interfaces.ElementDoesNotExistException(nodeId);

            }



            // store reference to node

            torneTec.FlexRayMM.DataManager.Interfaces.IElement torneTecNode = this.m_torneTecNodeData.GetElement(nodeId) as torneTec.FlexRayMM.DataManager.Interfaces.IElement;





            // store reference to ECU

            torneTec.FlexRayMM.DataManager.Interfaces.IElement FlexRayNode = torneTecNode.GetParents(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.Cluster)[0];



            // connect new buffer with the HILLPDU

            this.m_torneTecNodeData.ConnectElements(Buffer.Id, HILLPDU.Id);



            // Only frames with a HILCommunicationTask parent are connected, the same filter
            // CollectCCMemberships applies to ports.
            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement FibexFrameTriggering in HILLPDU.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILFrame))

            {

                if (FibexFrameTriggering.GetParents(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILCommunicationTask).Count > 0)

                {

                    this.m_torneTecNodeData.ConnectElements(Buffer.Id, FibexFrameTriggering.Id);

                }

            }







            // store reference to ECU LPDU referenced from HILLPDU

            torneTec.FlexRayMM.DataManager.Interfaces.IElement ECULPDU = HILLPDU.GetParameter("ECULPDURef").Value as torneTec.FlexRayMM.DataManager.Interfaces.IElement;



            // take ECU LPDU slot id and map it to the new created buffer "SlotId" parameter

            Buffer.GetParameter("SlotId").Value = ECULPDU.GetParameter("SlotId").Value;

            // Every buffer is created with dynamic buffering and interrupts disabled.
            Buffer.GetParameter("BufferingType").Value = torneTec.FlexRayMM.DataManager.Interfaces.EBufferingType.Dynamic;

            Buffer.GetParameter("BufferInterruptEnable").Value = false;



            // dereference and parametrize buffer frame type - static/dynamic etc.

            Buffer.GetParameter("FrameTriggeringType").Value = ((torneTec.FlexRayMM.DataManager.Interfaces.IElement)ECULPDU.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.ECUFrame)[0]).GetParameter("FrameTriggeringType").Value;



            // dereferane and parametrize buffer frame content like normal, null

            Buffer.GetParameter("FrameContents").Value = torneTec.FlexRayMM.DataManager.Interfaces.EFrameContentType.Normal;



            // derefefence and specify payload for new buffer by the buffer frame type


            if ((torneTec.FlexRayMM.DataManager.Interfaces.EFrameTriggeringType)Buffer.GetParameter("FrameTriggeringType").Value == torneTec.FlexRayMM.DataManager.Interfaces.EFrameTriggeringType.Static)

            {

                // Static frames on ERay, and all non-static frames, take half the ECU LPDU payload
                // rounded up. Other static frames take the cluster's gPayloadLengthStatic.
                if (CCType == torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.ERay)

                {

                    // Math.Ceiling of payload / 2; for example 7 becomes 4 and 8 stays 4.
                    Buffer.GetParameter("PayloadLength").Value = Convert.ToInt32(Math.Ceiling((Convert.ToDouble(ECULPDU.GetParameter("PayloadLength").Value, formatProvider) / 2)), formatProvider);

                }

                else

                {

                    // One cluster-wide value for all static buffers on the non-ERay types,
                    // regardless of the LPDU's own length.
                    Buffer.GetParameter("PayloadLength").Value = Convert.ToInt32(FlexRayNode.GetParameter("gPayloadLengthStatic").Value, formatProvider);

                }

            }

            else

            {

                Buffer.GetParameter("PayloadLength").Value = Convert.ToInt32(Math.Ceiling((Convert.ToDouble(ECULPDU.GetParameter("PayloadLength").Value, formatProvider) / 2)), formatProvider);

            }



            // parametrize buffer cycle count value and cycle count mask

            Buffer.GetParameter("CycleCountValue").Value = Convert.ToUInt32(ECULPDU.GetParameter("BaseCycle").Value, formatProvider);

            // Mask is the repetition minus one; for example, a CycleRepetition of 4 with BaseCycle
            // 1 gives value 1 and mask 3.
            Buffer.GetParameter("CycleCountMask").Value = Convert.ToUInt32(Convert.ToUInt32(ECULPDU.GetParameter("CycleRepetition").Value, formatProvider) - 1u, formatProvider);

            Buffer.GetParameter("CycleFilteringEnable").Value = true;

        }



        /// <summary>
        /// Creates at most one controller for the batch. It is created only when the first buffer
        /// with a BufferNumber is met, and it is connected to the first Channel element and to the
        /// node. Each numbered buffer is then attached and contributes key-slot and dynamic-payload
        /// data. With no numbered buffer, CC stays null and nothing is created.
        /// </summary>
        private void AssignBuffersToCC(string nodeId, IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement> BuffersToBeAssigned, out torneTec.FlexRayMM.DataManager.Interfaces.IElement CC, torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType BoardType, torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType CCType)

        {

            // The out parameter must be assigned on every path; the null also drives the lazy
            // creation below.
            CC = null;



            // Every controller is connected to the first Channel element in the node graph.
            torneTec.FlexRayMM.DataManager.Interfaces.IElement flexRayChannel = this.m_torneTecNodeData.GetElements(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.Channel)[0] as torneTec.FlexRayMM.DataManager.Interfaces.IElement;



            double BufferCountProCC;



            // Buffer capacity per controller comes from the matching memory-description class; an
            // unknown type reports a message and throws before anything is created.
            switch (CCType)

            {

                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.MFR4200:

                    BufferCountProCC = Convert.ToUInt32(MFR4200Memory.BuffersCount, formatProvider);

                    break;



                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.MFR4300:

                    BufferCountProCC = Convert.ToUInt32(MFR4300Memory.BuffersCount, formatProvider);

                    break;



                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.FPGAv11:

                    BufferCountProCC = Convert.ToUInt32(MFR4300Memory.FPGAv11BuffersCount, formatProvider);

                    break;



                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.ERay:

                    BufferCountProCC = Convert.ToUInt32(ERayMemory.BuffersCount, formatProvider);

                    break;



                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType.PFR4310:

                    BufferCountProCC = Convert.ToUInt32(MFR4300Memory.PFR4310BuffersCount, formatProvider);

                    break;



                // Unlike the other abort paths, this one does not delete the existing
                // configuration before throwing.
                default:

                    m_SendMessage(MessageIDList.MSG27469, MessagePriority.Exception, this, null);

                    throw new ArgumentException();



            }



            // Largest PayloadLength among dynamic Out buffers; it stays 0 when the batch has none,
            // which sets pLatestTx to 0 below.
            uint maxPayloadLength = 0;

            // Calculate CC properties.

            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement buffer in BuffersToBeAssigned)

            {

                // Unnumbered buffers are skipped and remain in the pool for a later batch.
                if (buffer.GetParameter("BufferNumber").Value != null)

                {

                    // Prepare new CC.

                    if (CC == null)

                    {

                        // Create new CC with specified buffer count in it.

                        CC = this.CreateCC(CCType, (uint)BufferCountProCC, BoardType);

                        CC.GetParameter("pKeySlotUsedForSync").Value = false;

                        CC.GetParameter("pKeySlotUsedForStartup").Value = false;



                        // Connect the CC with the channel.

                        this.m_torneTecNodeData.ConnectElements(flexRayChannel.Id, CC.Id);



                        // Connect the CC with the node.

                        this.m_torneTecNodeData.ConnectElements(nodeId, CC.Id);

                    }

                    // Parent-child link that lets later passes reach the buffer through
                    // GetChilds(HILCCBuffer).
                    this.m_torneTecNodeData.ConnectElements(CC.Id, buffer.Id);



                    torneTec.FlexRayMM.DataManager.Interfaces.IElement HILLPDU = buffer.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILLPDU)[0];

                    torneTec.FlexRayMM.DataManager.Interfaces.IElement ECULPDU = HILLPDU.GetParameter("ECULPDURef").Value as torneTec.FlexRayMM.DataManager.Interfaces.IElement;



                    // Only Out buffers set the key slot. A Startup frame sets both sync and
                    // startup flags, a Sync frame sets only sync, and a later key buffer in the
                    // batch overwrites an earlier one.
                    if ((torneTec.FlexRayMM.DataManager.Interfaces.EBufferDirection)buffer.GetParameter("BufferDirection").Value == torneTec.FlexRayMM.DataManager.Interfaces.EBufferDirection.Out)
                    {
                        // The key frame type is read from the HIL LPDU, while the slot id comes
                        // from the ECU LPDU it references.
                        if ((torneTec.FlexRayMM.DataManager.Interfaces.EFlexRayKeySlotType)HILLPDU.GetParameter("FlexRayKeyFrameType").Value == torneTec.FlexRayMM.DataManager.Interfaces.EFlexRayKeySlotType.Startup)
                        {
                            CC.GetParameter("pKeySlotId").Value = Convert.ToUInt32(ECULPDU.GetParameter("SlotId").Value, formatProvider);
                            CC.GetParameter("pKeySlotUsedForSync").Value = true;
                            CC.GetParameter("pKeySlotUsedForStartup").Value = true;
                        }
                        else if ((torneTec.FlexRayMM.DataManager.Interfaces.EFlexRayKeySlotType)HILLPDU.GetParameter("FlexRayKeyFrameType").Value == torneTec.FlexRayMM.DataManager.Interfaces.EFlexRayKeySlotType.Sync)
                        {
                            CC.GetParameter("pKeySlotId").Value = Convert.ToUInt32(ECULPDU.GetParameter("SlotId").Value, formatProvider);
                            CC.GetParameter("pKeySlotUsedForSync").Value = true;
                            CC.GetParameter("pKeySlotUsedForStartup").Value = false;
                        }
                    }


                    // Calculate CC gPayloadLengthDyn.
                    if ((torneTec.FlexRayMM.DataManager.Interfaces.EFrameTriggeringType)buffer.GetParameter("FrameTriggeringType").Value != torneTec.FlexRayMM.DataManager.Interfaces.EFrameTriggeringType.Static)
                    // Only OutBuffers of non-static frames.
                        if ((torneTec.FlexRayMM.DataManager.Interfaces.EBufferDirection)buffer.GetParameter("BufferDirection").Value == torneTec.FlexRayMM.DataManager.Interfaces.EBufferDirection.Out)
                        {
                            // Uses the halved length that AssignFrameToBuffer stored for dynamic
                            // frames.
                            uint currentPayloadLength = Convert.ToUInt32(buffer.GetParameter("PayloadLength").Value, this.formatProvider);
                            if (currentPayloadLength > maxPayloadLength)
                            {
                                maxPayloadLength = currentPayloadLength;
                            }
                        }
                }
            }

            // No buffer in the batch had a number, so no controller exists to parametrize.
            if (CC == null)
            {
                return;
            }

            // finalize CC property calculation using the results from previous for loop
            uint LAST = 0;
            // Written even when 0, so every created controller carries an explicit value.
            CC.GetParameter("pPayloadLengthDynMax").Value = Convert.ToUInt32(maxPayloadLength, formatProvider);
            if (maxPayloadLength > 0)
            {
                // Reaches the cluster through the controller's first Channel parent, connected
                // earlier in this method.
                torneTec.FlexRayMM.DataManager.Interfaces.IElement fleayRayNode = CC.GetParents(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.Channel)[0].GetParents(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.Cluster)[0];

                uint gNumberOfMinislots = Convert.ToUInt32(fleayRayNode.GetParameter("gNumberOfMinislots").Value, formatProvider);
                // pdSendMTS, pdListenTimeout and pdAllowHaltDelay all derive from the cluster's
                // gdBit; the drift constant scales both the halt delay and the macrotick.
                double pdMaxDrift = 0.0015;
                double pdSendMTS = Convert.ToDouble(fleayRayNode.GetParameter("gdBit").Value, formatProvider);
                double pdListenTimeout = pdSendMTS;
                double pdAllowHaltDelay = pdSendMTS * (1.0 + pdMaxDrift);
                double gdMacroTick = Convert.ToDouble(fleayRayNode.GetParameter("gdMacrotick").Value, formatProvider);

                uint gdMinislot = Convert.ToUInt32(fleayRayNode.GetParameter("gdMinislot").Value, formatProvider);
                uint gdDynamicSlotIdlePhase = Convert.ToUInt32(fleayRayNode.GetParameter("gdDynamicSlotIdlePhase").Value, formatProvider);

                uint gPayloadLengthDyn = maxPayloadLength;

                double gdTSSTransmitter = Convert.ToUInt32(fleayRayNode.GetParameter("gdTSSTransmitter").Value, formatProvider);
                double gdFES = 1.0;
                double charSequenceBITS = 2.0;
                double charSequenceDECODING = 80.0;
                // For example, gdTSSTransmitter 5 and a maximum payload of 10 give 5 + 1 + 80 +
                // 200 + 2 = 288.
                double gdFrameTransmissionTime = (gdTSSTransmitter + gdFES + charSequenceDECODING + gPayloadLengthDyn * 20 + charSequenceBITS);

                // Continuing the example with gdBit 0.1, gdMacrotick 1, gdMinislot 5, 100
                // minislots and idle phase 1: 288.1 × 0.10015 / (1 × 0.9985 × 5) ≈ 5.78, and
                // floor(100 − 5.78 − 1) = 93. A negative result makes Convert.ToUInt32 throw
                // OverflowException.
                LAST = Convert.ToUInt32(Math.Floor(gNumberOfMinislots - (gdFrameTransmissionTime + pdListenTimeout) * pdAllowHaltDelay / (gdMacroTick * (1.0 - pdMaxDrift) * gdMinislot) - gdDynamicSlotIdlePhase), formatProvider);

            }

            // 0 when the batch has no dynamic Out buffer, otherwise the value computed above.
            CC.GetParameter("pLatestTx").Value = LAST;



        }



        /// <summary>
        /// Creates a controller element under a fresh GUID and copies every parameter of the ECU
        /// graph's first controller onto it. It then sets name, number, board index, type, buffer
        /// count and key-slot defaults. The index is the number of controllers already in the node
        /// graph, so after the initial delete the first one is CTR0 with ControllerNo 0.
        /// </summary>
        private torneTec.FlexRayMM.DataManager.Interfaces.IElement CreateCC(

            torneTec.FlexRayMM.DataManager.Interfaces.ESupportedCCType CCType,

            uint BufferCountProCC,

            torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType HILBoardType

            )

        {



            // zjisteni indexu budouciho CC - " pocet CC v node ++" = " index budouciho CCMu"

            int currentCCCount = this.m_torneTecNodeData.GetElements(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.CommunicationController).Count;



            // vytvoreni CCka v souladu s ECU

            torneTec.FlexRayMM.DataManager.Interfaces.IElement communicationController = this.m_torneTecNodeData.CreateElement(System.Guid.NewGuid().ToString(), torneTec.FlexRayMM.DataManager.Interfaces.EElementType.CommunicationController) as torneTec.FlexRayMM.DataManager.Interfaces.IElement;



            // Copies by parameter id, so the new controller must expose every parameter id that
            // the ECU template controller has.
            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IParameter currentECUParameter in this.m_ECUNetworkData.GetElements(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.CommunicationController)[0].GetParameters().Values)

            {

                communicationController.GetParameter(currentECUParameter.Id).Value = currentECUParameter.Value;

            }



            // mapovani parametru jmenaCC, pocetBufferu

            communicationController.GetParameter("ShortName").Value = "CTR" + currentCCCount;

            // BuffersNumber is written again further down with the same value.
            communicationController.GetParameter("BuffersNumber").Value = BufferCountProCC;



            // mapovani - serilove cislo - index - ctr 

            communicationController.GetParameter("ControllerNo").Value = Convert.ToUInt32(currentCCCount, formatProvider);



            // Controllers per board and the highest allowed board index for the chosen I/O board
            // type; an unknown type throws ArgumentException.
            short boardNumberOfCC;

            short maxBoardIndex;



            // parametrizace BoardNo DS2855/DS2210

            switch (HILBoardType)

            {

                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType.DS2855A1:

                    boardNumberOfCC = 4;

                    maxBoardIndex = 15;

                    break;



                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType.DS2855A2:

                    boardNumberOfCC = 4;

                    maxBoardIndex = 15;

                    break;



                case torneTec.FlexRayMM.DataManager.Interfaces.ESupportedIOBoardType.DS2210:

                    boardNumberOfCC = 2;

                    maxBoardIndex = 0;

                    break;



                default:

                    throw new System.ArgumentException();

            }



            // Board index is floor(index / controllers per board). For example, with DS2855A1,
            // index 5 gives board 1; with DS2210, index 2 gives board 1, which exceeds its maximum
            // of 0.
            communicationController.GetParameter("BoardNo").Value = Convert.ToUInt32(Math.Floor(Convert.ToDouble(currentCCCount) / Convert.ToDouble(boardNumberOfCC)), formatProvider);

            // Exceeding the board limit reports the same message as the key-slot limit, clears the
            // configuration and throws.
            if ((uint)communicationController.GetParameter("BoardNo").Value > maxBoardIndex)

            {

                this.m_SendMessage(MessageIDList.MSG27504, MessagePriority.Exception, this, null);



                this.DeleteExistingHardwareConfiguration();

                throw new System.ApplicationException();

            }



            // parametrizace CC typem vstupniho CCka

            communicationController.GetParameter("CCType").Value = CCType;



            // mapovani - pocet bufferu na CC

            communicationController.GetParameter("BuffersNumber").Value = BufferCountProCC;



            // Resets the key-slot values copied from the template, so only AssignBuffersToCC can
            // set pKeySlotId and the later count of key-slot controllers is not inflated.
            communicationController.GetParameter("pKeySlotId").Value = null;



            communicationController.GetParameter("pKeySlotUsedForStartup").Value = false;



            communicationController.GetParameter("pKeySlotUsedForSync").Value = false;





            // vraceni noveho CC objektu

            return communicationController;

        }



        /// <summary>
        /// Deletes every CommunicationController and then every HILCCBuffer in the node graph. The
        /// main run calls it first and on each abort path, which keeps controller numbering
        /// starting from 0.
        /// </summary>
        private void DeleteExistingHardwareConfiguration()

        {

            // Snapshots the controllers into an array so the loop walks a fixed copy while
            // elements are deleted from the graph.
            torneTec.FlexRayMM.DataManager.InternalData.Interfaces.IElementSuperUser[] buffer = new torneTec.FlexRayMM.DataManager.InternalData.Interfaces.IElementSuperUser[this.m_torneTecNodeData.GetElements(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.CommunicationController).Count];

            this.m_torneTecNodeData.GetElements(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.CommunicationController).CopyTo(buffer, 0);

            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement item in buffer)

            {

                // Skips ids that are no longer present by the time they are reached.
                if (this.m_torneTecNodeData.ContainsElement(item.Id))

                {

                    this.m_torneTecNodeData.DeleteElement(item.Id);

                }

            }



            // Buffers

            torneTec.FlexRayMM.DataManager.InternalData.Interfaces.IElementSuperUser[] tempArray = new torneTec.FlexRayMM.DataManager.InternalData.Interfaces.IElementSuperUser[this.m_torneTecNodeData.GetElements(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILCCBuffer).Count];

            // Same snapshot-then-delete pattern for buffers, done after the controllers.
            this.m_torneTecNodeData.GetElements(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILCCBuffer).CopyTo(tempArray, 0);



            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement item in tempArray)

            {

                if (this.m_torneTecNodeData.ContainsElement(item.Id))

                {

                    this.m_torneTecNodeData.DeleteElement(item.Id);

                }

            }

        }



        /// <summary>
        /// Appends to outBuffers every unassigned buffer of inBuffers whose ECU LPDU uses slotID
        /// and which is not already there, in inBuffers order.
        /// </summary>
        private void CollectSameSlotIdBuffers(IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement> inBuffers, IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement> outBuffers, uint slotID)

        {

            // get buffers with the same SlotId

            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement buffer in inBuffers)

            {

                // Buffers that already have a BufferNumber belong to an earlier controller and are
                // never collected again.
                if (buffer.GetParameter("BufferNumber").Value == null)

                {

                    torneTec.FlexRayMM.DataManager.Interfaces.IElement HILLPDU = buffer.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILLPDU)[0];

                    torneTec.FlexRayMM.DataManager.Interfaces.IElement ECULPDU = HILLPDU.GetParameter("ECULPDURef").Value as torneTec.FlexRayMM.DataManager.Interfaces.IElement;

                    uint currentSlotID = Convert.ToUInt32(ECULPDU.GetParameter("SlotId").Value, formatProvider);



                    // The Contains check keeps a buffer from entering the batch twice when several
                    // trigger buffers share its slot.
                    if (currentSlotID == slotID && !outBuffers.Contains(buffer))

                    {

                        outBuffers.Add(buffer);

                    }

                }

            }

        }



        /// <summary>
        /// Builds the next batch from the unassigned buffers of inBuffers. The first pass adds all
        /// buffers of the first slot that has an unassigned Out key-frame buffer. The second pass
        /// adds the full slot group of every unassigned buffer that is not an Out key-frame buffer.
        /// Key-slot groups beyond the first are left for later rounds unless a non-key buffer
        /// shares their slot.
        /// </summary>
        private void PrepareBufferList(IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement> inBuffers, out IList<torneTec.FlexRayMM.DataManager.Interfaces.IElement> outBuffers)

        {

            // A new list each call; an empty result is what ends the caller's do-while.
            outBuffers = new List<torneTec.FlexRayMM.DataManager.Interfaces.IElement>();



            // First pass over unassigned buffers only.
            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement buffer in inBuffers)

            {

                if (buffer.GetParameter("BufferNumber").Value == null)

                {

                    torneTec.FlexRayMM.DataManager.Interfaces.IElement HILLPDU = buffer.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILLPDU)[0];

                    torneTec.FlexRayMM.DataManager.Interfaces.IElement ECULPDU = HILLPDU.GetParameter("ECULPDURef").Value as torneTec.FlexRayMM.DataManager.Interfaces.IElement;

                    uint slotID = Convert.ToUInt32(ECULPDU.GetParameter("SlotId").Value, formatProvider);



                    bool conditionA = buffer.GetParameter("BufferDirection").Value.Equals(torneTec.FlexRayMM.DataManager.Interfaces.EBufferDirection.Out);

                    bool conditionB = !(((torneTec.FlexRayMM.DataManager.Interfaces.EFlexRayKeySlotType)HILLPDU.GetParameter("FlexRayKeyFrameType").Value) ==

                        torneTec.FlexRayMM.DataManager.Interfaces.EFlexRayKeySlotType.Null);





                    // conditionA: the buffer is Out; conditionB: its HIL LPDU key frame type is
                    // not Null. Both together mark a key-frame sender.
                    if (conditionA && conditionB)

                    {

                        // collect buffers with same slot id

                        this.CollectSameSlotIdBuffers(inBuffers, outBuffers, slotID);

                        // Stops after one key-slot group, so at most one group is taken through
                        // this pass per batch.
                        break;

                    }

                }

            }



            // Second pass: every remaining non-key-sender triggers collection of its whole slot
            // group, key senders in that slot included.
            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement buffer in inBuffers)

            {

                if (buffer.GetParameter("BufferNumber").Value == null)

                {

                    torneTec.FlexRayMM.DataManager.Interfaces.IElement HILLPDU = buffer.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILLPDU)[0];

                    torneTec.FlexRayMM.DataManager.Interfaces.IElement ECULPDU = HILLPDU.GetParameter("ECULPDURef").Value as torneTec.FlexRayMM.DataManager.Interfaces.IElement;

                    uint slotID = Convert.ToUInt32(ECULPDU.GetParameter("SlotId").Value, formatProvider);





                    bool conditionA = buffer.GetParameter("BufferDirection").Value.Equals(torneTec.FlexRayMM.DataManager.Interfaces.EBufferDirection.Out);

                    bool conditionB = !(((torneTec.FlexRayMM.DataManager.Interfaces.EFlexRayKeySlotType)HILLPDU.GetParameter("FlexRayKeyFrameType").Value) ==

                        torneTec.FlexRayMM.DataManager.Interfaces.EFlexRayKeySlotType.Null);





                    // Buffers already collected are skipped as triggers, which avoids rescanning a
                    // slot group already in the batch.
                    if (!(conditionA && conditionB) && !outBuffers.Contains(buffer))

                    {

                        this.CollectSameSlotIdBuffers(inBuffers, outBuffers, slotID);

                    }

                }

            }

        }



        /// <summary>
        /// True only when the first Cluster in the node graph has a non-null XCPMasterNodeId and
        /// the ECU LPDU's first ECUFrame child has FrameContentType CCP_RUNTIME_CONFIGURED.
        /// </summary>
        private bool IsLPDUXCPRuntimeConfiguredAndIsUsedForXCP(torneTec.FlexRayMM.DataManager.Interfaces.IElement ECULPDU)

        {

            bool returnValue = false;



            // Both GetElements(Cluster) and GetChilds(ECUFrame) are indexed at 0, so the call
            // needs at least one cluster in the node graph and at least one ECU frame on the LPDU.
            if (this.m_torneTecNodeData.GetElements(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.Cluster)[0].GetParameter("XCPMasterNodeId").Value != null &&

                ((torneTec.FlexRayMM.DataManager.Interfaces.EFrameContentType)ECULPDU.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.ECUFrame)[0].GetParameter("FrameContentType").Value) ==

                torneTec.FlexRayMM.DataManager.Interfaces.EFrameContentType.CCP_RUNTIME_CONFIGURED) // XCP

            {

                returnValue = true;

            }

            return returnValue;

        }



        /// <summary>
        /// Marks as OutSpecial those Out buffers of every controller whose HIL LPDU also has an
        /// HILInPort parent and whose frame passes the XCP check.
        /// </summary>
        private void XCPRelevantSettings()

        {

            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement CC in this.m_torneTecNodeData.GetElements(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.CommunicationController))

            {

                foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement Buffer in CC.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILCCBuffer))

                {

                    if ((torneTec.FlexRayMM.DataManager.Interfaces.EBufferDirection)Buffer.GetParameter("BufferDirection").Value == torneTec.FlexRayMM.DataManager.Interfaces.EBufferDirection.Out)

                    {

                        torneTec.FlexRayMM.DataManager.Interfaces.IElement LPDU = Buffer.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILLPDU)[0];

                        torneTec.FlexRayMM.DataManager.Interfaces.IElement ECULPDU = LPDU.GetParameter("ECULPDURef").Value as torneTec.FlexRayMM.DataManager.Interfaces.IElement;



                        // Only LPDUs that are also received through an in port qualify; pure
                        // senders stay Out.
                        if (LPDU.GetParents(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILInPort).Count > 0)

                        {

                            if (this.IsLPDUXCPRuntimeConfiguredAndIsUsedForXCP(ECULPDU))

                            {

                                // After this change, passes that test for Out, such as
                                // SetStaticTXBuffersTransmissionMode, no longer select these
                                // buffers.
                                Buffer.GetParameter("BufferDirection").Value = torneTec.FlexRayMM.DataManager.Interfaces.EBufferDirection.OutSpecial;

                            }

                        }

                    }

                }

            }



        }



        /// <summary>
        /// Gives each controller's buffers the numbers 0, 1, 2, … in child order and sets their
        /// Channel letter from the controller's first Channel parent.
        /// </summary>
        private void ParametrizeCCBuffersMFR4200(string nodeId)

        {

            if (!this.m_torneTecNodeData.ContainsElement(nodeId))

            {

                throw new torneTec.FlexRayMM.DataManager.Interfaces.ElementDoesNotExistException(nodeId);

            }



            torneTec.FlexRayMM.DataManager.Interfaces.IElement tornetecNode = this.m_torneTecNodeData.GetElement(nodeId) as torneTec.FlexRayMM.DataManager.Interfaces.IElement;

            torneTec.FlexRayMM.DataManager.Interfaces.IElement flexRayNode = tornetecNode.GetParents(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.Cluster)[0];



            // Numbering restarts at 0 for each controller, so buffer numbers are unique only
            // within a controller.
            uint bufferNumber = 0;

            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement cc in tornetecNode.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.CommunicationController))

            {

                torneTec.FlexRayMM.DataManager.Interfaces.IElement flexRayChannel = cc.GetParents(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.Channel)[0];



                foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement buff in cc.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILCCBuffer))

                {

                    // Post-increment stores the current value and then advances; three buffers get
                    // 0, 1 and 2.
                    buff.GetParameter("BufferNumber").Value = bufferNumber++;

                    buff.GetParameter("Channel").Value =

                        Convert.ToChar(flexRayChannel.GetParameter("FlexRayChannelName").Value, formatProvider);

                }



                // Reset after each controller so the next one starts again at 0.
                bufferNumber = 0;

            }

        }



        /// <summary>
        /// Shared by MFR4300, PFR4310 and FPGAv11. Buffer numbers are left as assigned during
        /// batching; only the Channel letter is set here.
        /// </summary>
        private void ParametrizeCCBuffersMFR4300(string nodeId)

        {

            if (!this.m_torneTecNodeData.ContainsElement(nodeId))

            {

                throw new torneTec.FlexRayMM.DataManager.Interfaces.ElementDoesNotExistException(nodeId);

            }



            torneTec.FlexRayMM.DataManager.Interfaces.IElement tornetecNode = this.m_torneTecNodeData.GetElement(nodeId) as torneTec.FlexRayMM.DataManager.Interfaces.IElement;

            torneTec.FlexRayMM.DataManager.Interfaces.IElement flexRayNode = tornetecNode.GetParents(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.Cluster)[0];



            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement cc in tornetecNode.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.CommunicationController))

            {

                torneTec.FlexRayMM.DataManager.Interfaces.IElement flexRayChannel = cc.GetParents(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.Channel)[0];



                foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement buff in cc.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILCCBuffer))

                {

                    // Convert.ToChar needs a channel name that converts to a single character, for
                    // example "A".
                    buff.GetParameter("Channel").Value =

                        Convert.ToChar(flexRayChannel.GetParameter("FlexRayChannelName").Value, formatProvider);

                }

            }

        }



        /// <summary>
        /// Sets the Channel letter on each ERay buffer from the controller's first Channel parent,
        /// keeping the numbers from the ERay memory helper.
        /// </summary>
        private void ParametrizeCCBuffersERay(string nodeId)

        {

            if (!this.m_torneTecNodeData.ContainsElement(nodeId))

            {

                throw new torneTec.FlexRayMM.DataManager.Interfaces.ElementDoesNotExistException(nodeId);

            }



            torneTec.FlexRayMM.DataManager.Interfaces.IElement tornetecNode = this.m_torneTecNodeData.GetElement(nodeId) as torneTec.FlexRayMM.DataManager.Interfaces.IElement;

            torneTec.FlexRayMM.DataManager.Interfaces.IElement flexRayNode = tornetecNode.GetParents(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.Cluster)[0];



            foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement cc in tornetecNode.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.CommunicationController))

            {

                torneTec.FlexRayMM.DataManager.Interfaces.IElement flexRayChannel = cc.GetParents(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.Channel)[0];



                foreach (torneTec.FlexRayMM.DataManager.Interfaces.IElement buff in cc.GetChilds(torneTec.FlexRayMM.DataManager.Interfaces.EElementType.HILCCBuffer))

                {

                    buff.GetParameter("Channel").Value =

                        Convert.ToChar(flexRayChannel.GetParameter("FlexRayChannelName").Value, formatProvider);

                }

            }

        }



        #endregion

    }

}
