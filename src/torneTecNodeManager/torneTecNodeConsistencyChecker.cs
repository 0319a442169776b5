/*
 * Decides whether signals, frames and tasks of a HIL node configuration may be created, linked or
 * kept, by checking the node data against the ECU network data it takes elements from. Each public
 * entry point forwards to an internal overload with silentMode false. The internal overloads throw
 * for unknown Ids or wrong element types, and they report rule violations through the SendMessage
 * delegate unless silentMode is set. SetDataStructuresReferences must supply both data structures
 * before any check runs. RefreshAfterECUNetworkRead must run before the timing checks, because the
 * placement and wizard-task rules read the segment lengths it caches. The two whole-configuration
 * checks run that refresh themselves and then walk every task, port, frame and signal;
 * CheckProjectDataConsistency also rewrites key-slot, value and validity-port parameters of the
 * node.
 */
using System;
using System.Collections;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.ProjectManager.Interfaces;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using torneTec.FlexRayMM.MessageManager.Interfaces;


namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager
{
    /// <summary>
    /// Keeps no check state of its own apart from the two data structure references and the cached
    /// segment lengths. Every check reads the current element trees, so its result follows any edit
    /// to those trees at once.
    /// </summary>
    internal class torneTecNodeConsistencyChecker :
      IdSPACENodeConsistencyChecker
    {
        /// <summary>
        /// ECU network data: the source ECU signal instances, frames, ports and the ECU cluster.
        /// Lookups here validate the ECU side of each request, and its cluster parameters are the
        /// reference values that the node cluster must match in CheckProjectDataConsistency.
        /// </summary>
        private IDataStructureSuperUser m_ECUNetworkData;
        /// <summary>
        /// Node data: the HIL ECU, its tasks, HIL ports, frames and signals, and the node cluster.
        /// Several checks look up an ECU element's Id in this structure as well; a hit means that
        /// element has already been taken over into the node.
        /// </summary>
        private IDataStructureSuperUser m_torneTecNodeData;
        /// <summary>
        /// Delegate that receives the warnings. It is called with a message id, a priority, this
        /// checker as sender, and the names or Ids to insert into the message text.
        /// </summary>
        private SendMessage m_SendMessage;
        /// <summary>
        /// Fixed en-US culture for the Convert and TryParse calls, so numeric text such as "0.5" in
        /// parameter values is read the same way under any regional settings of the user.
        /// </summary>
        private IFormatProvider formatProvider;
        /// <summary>
        /// Cached cycle timing values. All four stay 0 until RefreshAfterECUNetworkRead runs, so
        /// any placement or wizard-task bound that reads them before then is computed from 0.
        /// </summary>
        private double gdStaticSlot = 0;
        private double gdStaticPart = 0;
        private double gdDynamicPart = 0;
        private double gdCycle = 0;

        /// <summary>
        /// Stores the delegate as given. The data structures are attached later through
        /// SetDataStructuresReferences, so no check can run on a new instance until that call has
        /// been made.
        /// </summary>
        public torneTecNodeConsistencyChecker(SendMessage sendMessage)
        {
            this.m_SendMessage = sendMessage;
            this.formatProvider = System.Globalization.CultureInfo.GetCultureInfo("en-US");
        }

        /// <summary>
        /// Recomputes the cached segment lengths from the node cluster, which is the first Cluster
        /// child of the node data root. Example: gdMacrotick 1.375, gdStaticSlot 40,
        /// gNumberOfStaticSlots 50, gdMinislot 8 and gNumberOfMinislots 200 give gdStaticSlot 55,
        /// gdStaticPart 2750 and gdDynamicPart 2200. gdCycle is taken over as it is stored.
        /// </summary>
        public void RefreshAfterECUNetworkRead()
        {
            IElementSuperUser clusterElement
                = (IElementSuperUser)(this.m_torneTecNodeData.GetRootElement().GetChilds(EElementType.Cluster)[0]);
            
            double macroTick = Convert.ToDouble(clusterElement.GetParameter("gdMacrotick").Value, this.formatProvider);
            // The slot length is scaled by the macrotick here, and gdStaticPart on the next step
            // multiplies this scaled value, so the order of these two assignments matters.
            this.gdStaticSlot = Convert.ToUInt32(clusterElement.GetParameter("gdStaticSlot").Value, this.formatProvider)* macroTick;
            this.gdStaticPart = (Convert.ToUInt32(clusterElement.GetParameter("gNumberOfStaticSlots").Value, this.formatProvider))*this.gdStaticSlot;
            uint minislot=Convert.ToUInt32(clusterElement.GetParameter("gdMinislot").Value, this.formatProvider);
            // The minislot count and the minislot length are both converted as uint and multiplied
            // with each other before the double macrotick scales the product.
            this.gdDynamicPart = Convert.ToUInt32(clusterElement.GetParameter("gNumberOfMinislots").Value, this.formatProvider) * minislot*macroTick;
            this.gdCycle = Convert.ToDouble(clusterElement.GetParameter("gdCycle").Value, this.formatProvider);
        }

        /// <summary>
        /// Must be called before any check, because every method dereferences both fields, and a
        /// check on an unset field stops with a NullReferenceException. Only the references are
        /// stored, so later edits to either structure are seen by the next check.
        /// </summary>
        internal void SetDataStructuresReferences(IDataStructureSuperUser ECUNetworkData, IDataStructureSuperUser torneTecNodeData)
        {
            this.m_ECUNetworkData = ECUNetworkData;
            this.m_torneTecNodeData = torneTecNodeData;
        }

        /// <summary>
        /// Interface entry point that forwards with silentMode false. ElementDoesNotExistException
        /// and IncorrectElementTypeException thrown by the internal overload reach the caller
        /// unchanged.
        /// </summary>
        public bool CanSignalBeSimulated(string nodeId, string signalInstanceId, string portId)
        {
            bool result = this.CanSignalBeSimulated(nodeId, signalInstanceId, portId, false);
            return result;
        }

        /// <summary>
        /// Interface entry point for simulating a whole frame; it forwards in the same way as the
        /// signal variant.
        /// </summary>
        public bool CanFrameBeSimulated(string nodeId, string frameId, string portId)
        {
            bool result = this.CanFrameBeSimulated(nodeId, frameId, portId, false);
            return result;
        }

        /// <summary>
        /// Interface entry point for monitoring a signal. The monitoring rules differ from the
        /// simulation rules in accepting only ECU in ports.
        /// </summary>
        public bool CanSignalBeMonitored(string nodeId, string signalInstanceId, string portId)
        {
            bool result = this.CanSignalBeMonitored(nodeId, signalInstanceId, portId, false);
            return result;
        }

        /// <summary>
        /// Interface entry point for monitoring a whole frame, with silentMode false.
        /// </summary>
        public bool CanFrameBeMonitored(string nodeId, string frameId, string portId)
        {
            bool result = this.CanFrameBeMonitored(nodeId, frameId, portId, false);
            return result;
        }

        /// <summary>
        /// Interface entry point. All three Ids must name node-data elements, not ECU network
        /// elements.
        /// </summary>
        public bool IsSignalWithTaskCompatible(string signalInstanceId, string taskId, string portId)
        {
            bool result = this.IsSignalWithTaskCompatible(signalInstanceId, taskId, portId, false);
            return result;
        }

        /// <summary>
        /// Frame counterpart of the signal/task entry point; all three Ids must likewise name
        /// node-data elements.
        /// </summary>
        public bool IsFrameWithTaskCompatible(string frameId, string taskId, string portId)
        {
            bool result = this.IsFrameWithTaskCompatible(frameId, taskId, portId, false);
            return result;
        }

        /// <summary>
        /// Forwards to the overload, which rejects only ground-state tasks.
        /// </summary>
        public bool CanTaskBeRemoved(string taskId)
        {
            bool result = this.CanTaskBeRemoved(taskId, false);
            return result;
        }

        /// <summary>
        /// Passes fullCheck false, so the internal check stops at the first timing rule that fails.
        /// It also passes silentMode false, so that one violation is reported.
        /// </summary>
        public bool IsTaskTimingValid(string taskId)
        {
            bool result = this.IsTaskTimingValid(taskId, false, false);
            return result;
        }

        /// <summary>
        /// Non-silent name check: format problems and duplicate names are both reported as
        /// warnings.
        /// </summary>
        public bool IsTaskNameValid(string taskId)
        {
            bool result = this.IsTaskNameValid(taskId, false);
            return result;
        }

        /// <summary>
        /// The internal overload takes (silentMode, allowIncorrectTaskTiming), so silentMode comes
        /// first here; keep this argument order when either signature changes.
        /// </summary>
        public bool CheckConfigurationConsistency(bool allowIncorrectTaskTiming)
        {
            bool result = this.CheckConfigurationConsistency(false, allowIncorrectTaskTiming);
            return result;
        }

        /// <summary>
        /// Non-silent project check. The internal overload also writes key-slot, value and
        /// validity-port parameters, so calling it changes the node data.
        /// </summary>
        public bool CheckProjectDataConsistency()
        {
            bool result = this.CheckProjectDataConsistency(false);
            return result;
        }

        /// <summary>
        /// Decides whether an ECU signal instance, reached through the given ECU port, may be added
        /// to the node as a simulated signal. Unknown Ids and wrong element types throw. A valid
        /// request that breaks a rule returns false and sends no message. Example: an instance in a
        /// CCP runtime-configured frame whose port belongs to an ECU other than the XCP master node
        /// returns false.
        /// </summary>
        internal bool CanSignalBeSimulated(string nodeId, string signalInstanceId, string portId, bool silentMode)
        {
            bool result = true;
            // The existence checks run before any GetElement cast, in this order: the node Id in
            // the node data, then the signal instance and the port in the ECU network data. The
            // first missing Id is therefore the one named in the exception.
            if (!this.m_torneTecNodeData.ContainsElement(nodeId))
            {
                throw new ElementDoesNotExistException(nodeId);
            }
            if (!this.m_ECUNetworkData.ContainsElement(signalInstanceId))
            {
                throw new ElementDoesNotExistException(signalInstanceId);
            }
            if (!this.m_ECUNetworkData.ContainsElement(portId))
            {
                throw new ElementDoesNotExistException(portId);
            }
            IElement signalInstance = (IElement)this.m_ECUNetworkData.GetElement(signalInstanceId);
            IElement ECUPort = (IElement)this.m_ECUNetworkData.GetElement(portId);
            IElement HILEcu = (IElement)this.m_torneTecNodeData.GetElement(nodeId);
            // The type checks follow the existence checks. A port is accepted as either an OutPort
            // or an InPort, so a simulated signal can be taken from either side of the ECU.
            if (!this.IsReferencedECUElementOk(HILEcu, EElementType.ECU))
            {
                throw new IncorrectElementTypeException(nodeId, EElementType.ECU);
            }
            if (!this.IsReferencedECUElementOk(signalInstance, EElementType.ECUSignalInstance))
            {
                throw new IncorrectElementTypeException(signalInstanceId, EElementType.ECUSignalInstance);
            }
            if ((!this.IsReferencedECUElementOk(ECUPort, EElementType.OutPort)) &&
                (!this.IsReferencedECUElementOk(ECUPort, EElementType.InPort)))
            {
                throw new IncorrectElementTypeException(portId, EElementType.OutPort);
            }
            // The port must be a direct parent of the signal instance, on either side. A port of
            // the same ECU that does not carry this signal returns false instead of throwing.
            if ((!signalInstance.GetParents(EElementType.OutPort).Contains(ECUPort))&&
                (!signalInstance.GetParents(EElementType.InPort).Contains(ECUPort)))
            {
                result = false;
            }
            else
            {
                // If the node data already holds an element with the signal instance's Id, the
                // signal was added before. The simulate-mode duplicate check then decides whether
                // this port is already used or blocked.
                if (this.m_torneTecNodeData.ContainsElement(signalInstanceId))
                {
                    if
                       (this.SignalInstanceAndPortAlreadyExistIndSPACENode(signalInstanceId, portId, true))
                    {
                        result = false;
                    }
                }
                if (result)
                {
                    // Only CCP frame content needs the XCP master rules of CanFrameBeUsed; any
                    // other content leaves result true. The frame is the first ECUFrame parent of
                    // the instance, so the instance needs at least one frame parent.
                    if ((EFrameContentType)(signalInstance.GetParents(EElementType.ECUFrame)[0].GetParameter("FrameContentType").Value) ==
                        EFrameContentType.CCP_PRE_CONFIGURED ||
                        (EFrameContentType)(signalInstance.GetParents(EElementType.ECUFrame)[0].GetParameter("FrameContentType").Value) ==
                        EFrameContentType.CCP_RUNTIME_CONFIGURED)
                    {
                        // The ECU passed on is the first ECU parent of the port, which is the ECU
                        // that owns the port, and ShallBeSimulated is true.
                        if(!this.CanFrameBeUsed(signalInstance.GetParents(EElementType.ECUFrame)[0],
                           ECUPort.GetParents(EElementType.ECU)[0],
                           ECUPort, true))
                        {
                            result = false;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Whole-frame counterpart of CanSignalBeSimulated, with the same existence and type
        /// checks. Only frames without ECU signal instances can be simulated as a whole; a frame
        /// that has signal instances returns false.
        /// </summary>
        internal bool CanFrameBeSimulated(string nodeId, string frameId, string portId, bool silentMode)
        {
            bool result = true;
            if (!this.m_torneTecNodeData.ContainsElement(nodeId))
            {
                throw new ElementDoesNotExistException(nodeId);
            }
            if (!this.m_ECUNetworkData.ContainsElement(frameId))
            {
                throw new ElementDoesNotExistException(frameId);
            }
            if (!this.m_ECUNetworkData.ContainsElement(portId))
            {
                throw new ElementDoesNotExistException(portId);
            }
            IElement ECUFrame = (IElement)this.m_ECUNetworkData.GetElement(frameId);
            IElement ECUPort = (IElement)this.m_ECUNetworkData.GetElement(portId);
            IElement HILEcu = (IElement)this.m_torneTecNodeData.GetElement(nodeId);
            if (!this.IsReferencedECUElementOk(HILEcu, EElementType.ECU))
            {
                throw new IncorrectElementTypeException(nodeId, EElementType.ECU);
            }
            if (!this.IsReferencedECUElementOk(ECUFrame, EElementType.ECUFrame))
            {
                throw new IncorrectElementTypeException(frameId, EElementType.ECUFrame);
            }
            if ((!this.IsReferencedECUElementOk(ECUPort, EElementType.OutPort)) &&
                (!this.IsReferencedECUElementOk(ECUPort, EElementType.InPort)))
            {
                throw new IncorrectElementTypeException(portId, EElementType.OutPort);
            }
            // A frame that has the given port as neither out-port nor in-port parent returns false
            // before its signal instances are counted.
            if ((!ECUFrame.GetParents(EElementType.OutPort).Contains(ECUPort)) &&
                (!ECUFrame.GetParents(EElementType.InPort).Contains(ECUPort)))
            {
                result = false;
            }
            else if(ECUFrame.GetChilds(EElementType.ECUSignalInstance).Count==0)
            {
                if (this.m_torneTecNodeData.ContainsElement(frameId))
                {
                    // The frame Id is looked up in the node data; if the frame is already there,
                    // the simulate-mode duplicate rules decide.
                    if
                       (this.FrameAndPortAlreadyExistIndSPACENode(ECUFrame.Id, portId, true))
                    {
                        result = false;
                    }
                }
                if (result)
                {
                    if ((EFrameContentType)ECUFrame.GetParameter("FrameContentType").Value ==
                        EFrameContentType.CCP_PRE_CONFIGURED ||
                        (EFrameContentType)ECUFrame.GetParameter("FrameContentType").Value ==
                        EFrameContentType.CCP_RUNTIME_CONFIGURED)
                    {
                        if (!this.CanFrameBeUsed(ECUFrame,
                           ECUPort.GetParents(EElementType.ECU)[0],
                           ECUPort, true))
                        {
                            result = false;
                        }
                    }
                }
            }
            else
            {
                // A frame with at least one ECU signal instance is never simulated as a whole
                // frame.
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Monitoring counterpart of CanSignalBeSimulated. The node, existence and type checks are
        /// the same, but the port must be an InPort parent of the signal instance, and the
        /// duplicate and CCP checks run in monitor mode.
        /// </summary>
        internal bool CanSignalBeMonitored(string nodeId, string signalInstanceId, string portId, bool silentMode)
        {
            bool result = true;
            if (!this.m_torneTecNodeData.ContainsElement(nodeId))
            {
                throw new ElementDoesNotExistException(nodeId);
            }
            if (!this.m_ECUNetworkData.ContainsElement(signalInstanceId))
            {
                throw new ElementDoesNotExistException(signalInstanceId);
            }
            if (!this.m_ECUNetworkData.ContainsElement(portId))
            {
                throw new ElementDoesNotExistException(portId);
            }
            IElement signalInstance = (IElement)this.m_ECUNetworkData.GetElement(signalInstanceId);
            IElement ECUPort = (IElement)this.m_ECUNetworkData.GetElement(portId);
            IElement HILEcu = (IElement)this.m_torneTecNodeData.GetElement(nodeId);
            if (!this.IsReferencedECUElementOk(HILEcu, EElementType.ECU))
            {
                throw new IncorrectElementTypeException(nodeId, EElementType.ECU);
            }
            if (!this.IsReferencedECUElementOk(signalInstance, EElementType.ECUSignalInstance))
            {
                throw new IncorrectElementTypeException(signalInstanceId, EElementType.ECUSignalInstance);
            }
            if ((!this.IsReferencedECUElementOk(ECUPort, EElementType.OutPort)) &&
                (!this.IsReferencedECUElementOk(ECUPort, EElementType.InPort)))
            {
                throw new IncorrectElementTypeException(portId, EElementType.OutPort);
            }
            // An OutPort passes the type check above but fails this test, so monitoring through an
            // out port returns false instead of throwing.
            if (!signalInstance.GetParents(EElementType.InPort).Contains(ECUPort))
            {
                result = false;
            }
            else
            {
                if (this.m_torneTecNodeData.ContainsElement(signalInstanceId))
                {
                    // With IsSimulated false, an existing HIL out port only counts as a duplicate
                    // when it monitors this port. A HIL in port counts whenever it refers to the
                    // port.
                    if (this.SignalInstanceAndPortAlreadyExistIndSPACENode(signalInstanceId, portId, false))
                    {
                        result = false;
                    }
                }
                if (result)
                {
                    if ((EFrameContentType)signalInstance.GetParents(EElementType.ECUFrame)[0].GetParameter("FrameContentType").Value ==
                        EFrameContentType.CCP_PRE_CONFIGURED ||
                        (EFrameContentType)signalInstance.GetParents(EElementType.ECUFrame)[0].GetParameter("FrameContentType").Value ==
                        EFrameContentType.CCP_RUNTIME_CONFIGURED)
                    {
                        // In monitor mode a CCP frame can be used only when no XCP master node is
                        // set and the frame content is pre-configured.
                        if (!this.CanFrameBeUsed(signalInstance.GetParents(EElementType.ECUFrame)[0],
                           ECUPort.GetParents(EElementType.ECU)[0],
                           ECUPort, false))
                        {
                            result = false;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Monitoring counterpart of CanFrameBeSimulated. The frame must have the port as an InPort
        /// parent and must have no ECU signal instances.
        /// </summary>
        internal bool CanFrameBeMonitored(string nodeId, string frameId, string portId, bool silentMode)
        {
            bool result = true;
            if (!this.m_torneTecNodeData.ContainsElement(nodeId))
            {
                throw new ElementDoesNotExistException(nodeId);
            }
            if (!this.m_ECUNetworkData.ContainsElement(frameId))
            {
                throw new ElementDoesNotExistException(frameId);
            }
            if (!this.m_ECUNetworkData.ContainsElement(portId))
            {
                throw new ElementDoesNotExistException(portId);
            }
            IElement ECUFrame = (IElement)this.m_ECUNetworkData.GetElement(frameId);
            IElement ECUPort = (IElement)this.m_ECUNetworkData.GetElement(portId);
            IElement HILEcu = (IElement)this.m_torneTecNodeData.GetElement(nodeId);
            if (!this.IsReferencedECUElementOk(HILEcu, EElementType.ECU))
            {
                throw new IncorrectElementTypeException(nodeId, EElementType.ECU);
            }
            if (!this.IsReferencedECUElementOk(ECUFrame, EElementType.ECUFrame))
            {
                throw new IncorrectElementTypeException(frameId, EElementType.ECUFrame);
            }
            if ((!this.IsReferencedECUElementOk(ECUPort, EElementType.OutPort)) &&
                (!this.IsReferencedECUElementOk(ECUPort, EElementType.InPort)))
            {
                throw new IncorrectElementTypeException(portId, EElementType.OutPort);
            }
            if (!ECUFrame.GetParents(EElementType.InPort).Contains(ECUPort))
            {
                result = false;
            }
            else if(ECUFrame.GetChilds(EElementType.ECUSignalInstance).Count==0)
            {
                if (this.m_torneTecNodeData.ContainsElement(frameId))
                {
                    if
                       (this.FrameAndPortAlreadyExistIndSPACENode(ECUFrame.Id, portId, false))
                    {
                        result = false;
                    }
                }
                if (result)
                {
                    if ((EFrameContentType)ECUFrame.GetParameter("FrameContentType").Value ==
                        EFrameContentType.CCP_PRE_CONFIGURED ||
                        (EFrameContentType)ECUFrame.GetParameter("FrameContentType").Value ==
                        EFrameContentType.CCP_RUNTIME_CONFIGURED)
                    {
                        if (!this.CanFrameBeUsed(ECUFrame,
                           ECUPort.GetParents(EElementType.ECU)[0],
                           ECUPort, false))
                        {
                            result = false;
                        }
                    }
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Checks whether a HIL signal instance that is already in the node can be served by a task
        /// through a HIL port. Unlike the Can... methods, all three Ids are looked up in the node
        /// data. It returns false when the port already belongs to a communication task; otherwise
        /// the rules of AreSignalParametersWithTaskCompatible decide.
        /// </summary>
        internal bool IsSignalWithTaskCompatible(string signalInstanceId, string taskId, string portId, bool silentMode)
        {
            bool result = true;
            if (!this.m_torneTecNodeData.ContainsElement(signalInstanceId))
            {
                throw new ElementDoesNotExistException(signalInstanceId);
            }
            IElement signalInstance = (IElement)this.m_torneTecNodeData.GetElement(signalInstanceId);
            if (!this.m_torneTecNodeData.ContainsElement(taskId))
            {
                throw new ElementDoesNotExistException(taskId);
            }
            IElement task = (IElement)this.m_torneTecNodeData.GetElement(taskId);
            IElement HILPort;
            if (!this.m_torneTecNodeData.ContainsElement(portId))
            {
                throw new ElementDoesNotExistException(portId);
            }
            HILPort = (IElement)this.m_torneTecNodeData.GetElement(portId);
            // A HIL signal instance is required here, not an ECU signal instance.
            if (!this.IsReferencedECUElementOk(signalInstance, EElementType.HILSignalInstance))
            {
                throw new IncorrectElementTypeException(signalInstanceId, EElementType.HILSignalInstance);
            }
            // The task must be a communication task or an application task; a ground-state task
            // throws here.
            if ((!this.IsReferencedECUElementOk(task, EElementType.HILCommunicationTask)) &&
                (!this.IsReferencedECUElementOk(task, EElementType.HILApplicationTask)))
            {
                throw new IncorrectElementTypeException();
            }
            if ((!this.IsReferencedECUElementOk(HILPort, EElementType.HILOutPort)) &&
                (!this.IsReferencedECUElementOk(HILPort, EElementType.HILInPort)))
            {
                throw new IncorrectElementTypeException();
            }
            // A port that already has a communication task parent is taken. Example: a HIL out
            // port already assigned to any communication task gives false before any timing rule
            // is evaluated.
            if (HILPort.GetParents(EElementType.HILCommunicationTask).Count>0)
            {
                result = false;
            }
            if (result)
            {
                result = this.AreSignalParametersWithTaskCompatible((IElementSuperUser)signalInstance, 
                    (IElementSuperUser)task,(IElementSuperUser)HILPort);
            }
            return result;
        }

        /// <summary>
        /// Frame counterpart of IsSignalWithTaskCompatible. A HIL frame can only be linked to a
        /// task as a whole when it has no HIL signal instance children.
        /// </summary>
        internal bool IsFrameWithTaskCompatible(string frameId, string taskId, string portId, bool silentMode)
        {
            bool result = true;
            if (!this.m_torneTecNodeData.ContainsElement(frameId))
            {
                throw new ElementDoesNotExistException(frameId);
            }
            if (!this.m_torneTecNodeData.ContainsElement(taskId))
            {
                throw new ElementDoesNotExistException(taskId);
            }
            IElement HILFrame = (IElement)this.m_torneTecNodeData.GetElement(frameId);
            IElement task = (IElement)this.m_torneTecNodeData.GetElement(taskId);
            IElement HILPort;
            if (!this.m_torneTecNodeData.ContainsElement(portId))
            {
                throw new ElementDoesNotExistException(portId);
            }
            HILPort = (IElement)this.m_torneTecNodeData.GetElement(portId);
            if (!this.IsReferencedECUElementOk(HILFrame, EElementType.HILFrame))
            {
                throw new IncorrectElementTypeException(frameId, EElementType.HILFrame);
            }
            if ((!this.IsReferencedECUElementOk(task, EElementType.HILCommunicationTask)) &&
                (!this.IsReferencedECUElementOk(task, EElementType.HILApplicationTask)))
            {
                throw new IncorrectElementTypeException();
            }
            if ((!this.IsReferencedECUElementOk(HILPort, EElementType.HILOutPort)) &&
                (!this.IsReferencedECUElementOk(HILPort, EElementType.HILInPort)))
            {
                throw new IncorrectElementTypeException();
            }
            if (HILPort.GetParents(EElementType.HILCommunicationTask).Count > 0)
            {
                result = false;
            }
            if (result)
            {
                // Frames that carry HIL signal instances return false here; only frames without
                // signal instances reach the frame timing rules.
                if (HILFrame.GetChilds(EElementType.HILSignalInstance).Count == 0)
                {
                    result = this.AreFrameParametersWithTaskCompatible((IElementSuperUser)HILFrame,
                       (IElementSuperUser)task, (IElementSuperUser)HILPort);
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Checks only that the task exists and has a task type. Any application or communication
        /// task can be removed; a ground-state task never can. Example: asking for a ground-state
        /// task returns false even if other ground-state tasks exist.
        /// </summary>
        internal bool CanTaskBeRemoved(string taskId, bool silentMode)
        {
            if (!this.m_torneTecNodeData.ContainsElement(taskId))
            {
                throw new ElementDoesNotExistException(taskId);
            }
             
            bool result = true;
            IElementSuperUser taskSU = m_torneTecNodeData.GetElement(taskId);

            // Any other element type throws, and the exception names HILCommunicationTask as the
            // expected type.
            if ((!this.IsReferencedECUElementOk((IElement)taskSU, EElementType.HILApplicationTask)) &&
                (!this.IsReferencedECUElementOk((IElement)taskSU, EElementType.HILGroundStateTask))&&
                (!this.IsReferencedECUElementOk((IElement)taskSU, EElementType.HILCommunicationTask)))
            {
                throw new IncorrectElementTypeException(taskId, EElementType.HILCommunicationTask);
            }
            if (taskSU.Type == EElementType.HILGroundStateTask)
            {
                result = false;
            }
            
            return result;
        }
        /// <summary>
        /// Validates the timing of one task. With fullCheck false it returns at the first failed
        /// rule; with fullCheck true it runs every rule so that all problems are reported.
        /// silentMode suppresses the messages but not the result. Rule order: overlap with
        /// ground-state, stand-alone communication and application tasks of the same ECU, placement
        /// in the cycle, the cycle repetition and base cycle ranges, then the signal timing of the
        /// task's communication tasks.
        /// </summary>
        internal bool IsTaskTimingValid(string taskId, bool fullCheck, bool silentMode)
        {
            bool result = true;
            if (!this.m_torneTecNodeData.ContainsElement(taskId))
            {
                throw new ElementDoesNotExistException(taskId);
            }
            IElement task = (IElement)this.m_torneTecNodeData.GetElement(taskId);
            // The task's first ECU parent supplies the lists of sibling tasks used by the overlap
            // checks.
            IElement ECU = task.GetParents(EElementType.ECU)[0];
            IElementSuperUser clusterElement
                = (IElementSuperUser)(this.m_ECUNetworkData.GetRootElement().
                GetChilds(EElementType.Cluster)[0]);
            // CycleRepetition and BaseCycle are read here but only validated further down. The
            // overlap checks before that validation read the raw values again inside
            // AreTasksOverlapped.
            int cycleRepetition = Convert.ToInt32(task.GetParameter("CycleRepetition").Value, this.formatProvider);
            int baseCycle = Convert.ToInt32(task.GetParameter("BaseCycle").Value, this.formatProvider);
            IList<uint> relevantTimePointsVector = new List<uint>();
            uint wcetTemp = (uint)task.GetParameter("WCET").Value;
            uint temp = Convert.ToUInt32(task.GetParameter("Offset").Value, this.formatProvider);
            relevantTimePointsVector.Add(temp);
            if (task.Type == EElementType.HILApplicationTask)
            {
                IList<uint> tempVector = (IList<uint>)(task.GetParameter("OffsetsVector").Value);
                foreach (uint ui in tempVector)
                {
                    relevantTimePointsVector.Add(ui);
                }
            }


            // The task itself is contained in one of these three lists. AreTasksOverlapped skips
            // its cross comparison when both Ids are equal, so a task only conflicts with itself
            // when two of its own time points lie within its WCET of each other.
            foreach (IElement tpTask in ECU.GetChilds(EElementType.HILGroundStateTask))
            {
                if (this.AreTasksOverlapped(tpTask, task)) 
                {
                    result = false;
                    if (!silentMode)
                    {
                        this.m_SendMessage(MessageIDList.W176_TasksOverlapped,
                                  MessagePriority.High, this, (((IParameter)task.GetParameter("ShortName")).Value).ToString(),
                                  (((IParameter)tpTask.GetParameter("ShortName")).Value).ToString());
                    }
                    // With fullCheck false the first overlap returns at once, so the later
                    // overlap, range and signal rules are neither evaluated nor reported.
                    if (!fullCheck)
                    {
                        return result;
                    }
                }
            }
            // Communication tasks that have an application-task parent are skipped here.
            // AreTimingCompatible takes their time points from that application task, which the
            // next loop checks.
            foreach (IElement rcvTask in ECU.GetChilds(EElementType.HILCommunicationTask))
            {
                if (rcvTask.GetParents(EElementType.HILApplicationTask).Count == 0)
                {
                    if (this.AreTasksOverlapped(rcvTask, task))
                    {
                        result = false;
                        if (!silentMode)
                        {
                            this.m_SendMessage(MessageIDList.W176_TasksOverlapped,
                                      MessagePriority.High, this, (((IParameter)task.GetParameter("ShortName")).Value).ToString(),
                                      (((IParameter)rcvTask.GetParameter("ShortName")).Value).ToString());
                        }
                        if (!fullCheck)
                        {
                            return result;
                        }
                    }
                }
            }
            foreach (IElement sndTask in ECU.GetChilds(EElementType.HILApplicationTask))
            {
                if (this.AreTasksOverlapped(sndTask, task)) 
                {
                    result = false;
                    if (!silentMode)
                    {
                        this.m_SendMessage(MessageIDList.W176_TasksOverlapped,
                                  MessagePriority.High, this, (((IParameter)task.GetParameter("ShortName")).Value).ToString(),
                                  (((IParameter)sndTask.GetParameter("ShortName")).Value).ToString());
                    }
                    if (!fullCheck)
                    {
                        return result;
                    }
                }
            }
            // IsTaskPlacementCorrect sends its own messages, so only its result is recorded here.
            if (!this.IsTaskPlacementCorrect(task, silentMode))
            {
                result = false;
                if (!fullCheck)
                {
                    return result;
                }
            }
            // CycleRepetition must be at least 1. Example: 0 fails here and also fails the
            // power-of-two rule below, which gives two messages when fullCheck is true.
            if (cycleRepetition < 1)
            {
                result = false;
                if (!silentMode)
                {
                    this.m_SendMessage(MessageIDList.W181_CycleRepetitionTooSmall,
                        MessagePriority.High, this, (((IParameter)task.GetParameter("ShortName")).Value).ToString());
                }
                if (!fullCheck)
                {
                    return result;
                }
            }
            // BaseCycle must lie in the range 0..63. Example: 64 fails here, and because no
            // permitted repetition exceeds 64, it also fails the next rule.
            if (baseCycle < 0 || baseCycle > 63)
            {
                result = false;
                if (!silentMode)
                {
                    this.m_SendMessage(MessageIDList.W182_BaseCycleOutOfRange,
                           MessagePriority.High, this, (((IParameter)task.GetParameter("ShortName")).Value).ToString());
                }
                if (!fullCheck)
                {
                    return result;
                }
            }
            // BaseCycle must be smaller than CycleRepetition. Example: repetition 4 allows base
            // cycles 0 to 3, so base cycle 4 fails.
            if (baseCycle >= cycleRepetition)
            {
                result = false;
                if (!silentMode)
                {
                    this.m_SendMessage(MessageIDList.W183_BaseCycleTooBig,
                        MessagePriority.High, this, (((IParameter)task.GetParameter("ShortName")).Value).ToString());
                }
                if (!fullCheck)
                {
                    return result;
                }
            }
            // CycleRepetition must be one of the powers of two from 1 to 64. Example: 8 passes,
            // while 6 and 128 fail.
            if ((cycleRepetition != 1) && (cycleRepetition != 2) && (cycleRepetition != 4) &&
                    (cycleRepetition != 8) && (cycleRepetition != 16) && (cycleRepetition != 32) &&
                    (cycleRepetition != 64))
            {
                result = false;
                if (!silentMode)
                {
                    this.m_SendMessage(MessageIDList.W184_CycleRepetitionIncorrect,
                        MessagePriority.High, this, (((IParameter)task.GetParameter("ShortName")).Value).ToString());
                }
                if (!fullCheck)
                {
                    return result;
                }
            }
            // For an application task the signal timing of each child communication task is
            // checked; for a stand-alone communication task its own signals are checked.
            // Ground-state tasks get no signal check.
            if (task.Type == EElementType.HILApplicationTask)
            {
                foreach (IElement rcvTask in task.GetChilds(EElementType.HILCommunicationTask))
                {
                    // The child task is passed here, but AreTimingCompatible then takes the
                    // offsets and the WCET from the parent application task.
                    if (!this.AreSignalsOfTaskCompatible(rcvTask, fullCheck, silentMode))
                    {
                        result = false;
                        if (!fullCheck)
                        {
                            return result;
                        }
                    }

                }
            }
            else if (task.Type == EElementType.HILCommunicationTask)
            {
                if (!this.AreSignalsOfTaskCompatible(task, fullCheck, silentMode))
                {
                    result = false;
                    if (!fullCheck)
                    {
                        return result;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Checks the task's ShortName. Every task except a ground-state task needs an
        /// identifier-style name, and every task needs a name that no other application,
        /// stand-alone communication or ground-state task of the same ECU uses. Uniqueness is only
        /// checked when the format check passed.
        /// </summary>
        internal bool IsTaskNameValid(string taskId, bool silentMode)
        {
            bool result = true;
            if (!this.m_torneTecNodeData.ContainsElement(taskId))
            {
                throw new ElementDoesNotExistException(taskId);
            }
            IElement task = (IElement)this.m_torneTecNodeData.GetElement(taskId);
            IElement ECU = task.GetParents(EElementType.ECU)[0];
            if (task.Type != EElementType.HILGroundStateTask)
            {
                // Regex.Match returns the first matching substring, so a name is valid only when
                // that substring is the whole name. Examples: "Task_1" matches fully; "1Task"
                // matches only "Task" and fails; "my task" matches only "my" and fails; an empty
                // name gives an empty match equal to itself, which the Trim test then rejects.
                Regex rgx = new Regex("[_a-zA-Z]+[_a-zA-Z0-9]*");

                if ((rgx.Match(task.ShortName).ToString().CompareTo(task.ShortName) != 0) || (task.ShortName.Trim().Length == 0))
                {
                    result = false;
                    if (!silentMode)
                    {
                        this.m_SendMessage(MessageIDList.W177_TaskNameIncorrect,
                       MessagePriority.High, this, task.ShortName);
                    }
                }
            }
            // Each duplicate sends its own W179, so a name shared with two other tasks produces
            // two messages. Names are compared with ordinal, case-sensitive string equality, so
            // "Task" and "task" count as different.
            if (result)
            {
                foreach (IElement sndTask in ECU.GetChilds(EElementType.HILApplicationTask))
                {
                    if ((sndTask != task) && (((IParameter)task.GetParameter("ShortName")).Value).ToString() ==
                        (((IParameter)sndTask.GetParameter("ShortName")).Value).ToString())
                    {
                        result = false;
                        if (!silentMode)
                        {
                            this.m_SendMessage(MessageIDList.W179_TaskNameNotUnique,
                           MessagePriority.High, this, (((IParameter)task.GetParameter("ShortName")).Value).ToString());
                        }
                    }
                }
                // Communication tasks below an application task are left out of this comparison.
                foreach (IElement rcvTask in ECU.GetChilds(EElementType.HILCommunicationTask))
                {
                    if ((rcvTask != task) && rcvTask.GetParents(EElementType.HILApplicationTask).Count == 0 &&
                        (((IParameter)task.GetParameter("ShortName")).Value).ToString() ==
                        (((IParameter)rcvTask.GetParameter("ShortName")).Value).ToString())
                    {
                        result = false;
                        if (!silentMode)
                        {
                            this.m_SendMessage(MessageIDList.W179_TaskNameNotUnique,
                           MessagePriority.High, this, (((IParameter)task.GetParameter("ShortName")).Value).ToString());
                        }
                    }
                }
                // Ground-state task names count for uniqueness, even though their format is not
                // checked.
                foreach (IElement udpTask in ECU.GetChilds(EElementType.HILGroundStateTask))
                {
                    if ((udpTask != task) &&
                        (((IParameter)task.GetParameter("ShortName")).Value).ToString() ==
                        (((IParameter)udpTask.GetParameter("ShortName")).Value).ToString())
                    {
                        result = false;
                        if (!silentMode)
                        {
                            this.m_SendMessage(MessageIDList.W179_TaskNameNotUnique,
                           MessagePriority.High, this, (((IParameter)task.GetParameter("ShortName")).Value).ToString());
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Validates every task of the node. With no cluster in the ECU network data the result is
        /// true. Otherwise timing results and name results are collected separately. Bad timing
        /// fails the check only when allowIncorrectTaskTiming is false; bad names and too many
        /// tasks always fail it. Every task is checked even after a failure, so all messages are
        /// sent in one run.
        /// </summary>
        internal bool CheckConfigurationConsistency(bool silentMode, bool allowIncorrectTaskTiming)
        {
            bool result = true;
            bool taskTimingsCorrect = true;
            bool taskNamesCorrect = true;
            if (this.m_ECUNetworkData.GetRootElement().GetChilds(EElementType.Cluster).Count == 0)
            {
                result = true;
                return result;
            }

            // The refresh comes first so that IsTaskTimingValid compares against the current
            // segment lengths of the node cluster.
            this.RefreshAfterECUNetworkRead();
            foreach (IElement task in m_torneTecNodeData.GetElements(EElementType.HILGroundStateTask))
            {
                // fullCheck is false, so each task contributes at most one timing message while
                // the loop still visits every task.
                if (!this.IsTaskTimingValid(task.Id, false, silentMode))
                {
                    taskTimingsCorrect = false;
                }
                if (!this.IsTaskNameValid(task.Id, silentMode))
                {
                    taskNamesCorrect = false;
                }
            }
            
            // Only stand-alone communication tasks are validated directly; those below an
            // application task are covered by the signal checks of that application task.
            foreach (IElement task in m_torneTecNodeData.GetElements(EElementType.HILCommunicationTask))
            {
                if (task.GetParents(EElementType.HILApplicationTask).Count == 0)
                {
                    if (!this.IsTaskTimingValid(task.Id, false, silentMode))
                    {
                        taskTimingsCorrect = false;
                    }
                    if (!this.IsTaskNameValid(task.Id, silentMode))
                    {
                        taskNamesCorrect = false;
                    }
                }
            }

            foreach (IElement task in m_torneTecNodeData.GetElements(EElementType.HILApplicationTask))
            {
                if (!this.IsTaskTimingValid(task.Id, false, silentMode))
                {
                    taskTimingsCorrect = false;
                }
                if (!this.IsTaskNameValid(task.Id, silentMode))
                {
                    taskNamesCorrect = false;
                }
            }
            if (!taskTimingsCorrect && !allowIncorrectTaskTiming)
            {
                result = false;
            }
            if (!taskNamesCorrect)
            {
                result = false;
            }
            // Task count for the first HIL ECU: all communication tasks, including those below
            // application tasks, plus the application tasks plus 3. Example: 110 communication and
            // 16 application tasks give 129, which exceeds 128 and fails with W175; 109 and 16
            // give 128 and pass.
            IElement ECU = (IElement)m_torneTecNodeData.GetElements(EElementType.ECU)[0];
            uint numberOfTasks = Convert.ToUInt32(ECU.GetChilds(EElementType.HILCommunicationTask).Count +
                ECU.GetChilds(EElementType.HILApplicationTask).Count + 1 +2, this.formatProvider);
            if (numberOfTasks > 128)
            {
                if (!silentMode)
                {
                    this.m_SendMessage(MessageIDList.W175_TooManyHILTasks,
                           MessagePriority.High, this, null);
                }
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Checks the node against the ECU network in stages. The first stage verifies that every
        /// reference parameter of the HIL signals, signal instances, frames and ports, and the XCP
        /// master node Id, points to an element of the expected type. Only when all references hold
        /// does the second stage run: it compares cluster parameters and cross-references, and it
        /// normalises key-slot, value and validity-port parameters while dereferencing those
        /// references without null checks. If the result is still true afterwards, frame payload
        /// lengths are reported.
        /// </summary>
        internal bool CheckProjectDataConsistency(bool silentMode)
        {
            bool result = true;
            // Starts true and is cleared by any broken reference in the first stage. When it is
            // cleared, the result becomes false and the second stage is skipped.
            bool inconsistentHILSignalInstRefs = true;
            // Without an ECU cluster nothing is compared and the result stays true. The payload
            // stage at the end still runs in that case, because it only tests result.
            if (this.m_ECUNetworkData.GetRootElement().GetChilds(EElementType.Cluster).Count == 0)
            {
                result = true;
            }
            else
            {
                this.RefreshAfterECUNetworkRead();
                // A HIL signal's ECUSignalRef must be a non-null ECUSignal. Example: a null
                // reference is reported with W166 and the HIL signal's short name.
                foreach (IElement HILSignal in m_torneTecNodeData.GetElements(EElementType.HILSignal))
                {
                    if (!this.IsReferencedECUElementOk((IElement)HILSignal.GetParameter("ECUSignalRef").Value,
                        EElementType.ECUSignal))
                    {
                        inconsistentHILSignalInstRefs = false;
                        if (!silentMode)
                        {
                            this.m_SendMessage(MessageIDList.W166_InconsistentHILSignal, MessagePriority.High,this, HILSignal.ShortName);
                        }
                    }
                }
                // For an instance with a broken reference, the message names its HIL signal
                // parent, so with messages on, each such instance needs a HILSignal parent.
                foreach (IElement HILSignalInstance in m_torneTecNodeData.GetElements(EElementType.HILSignalInstance))
                {
                    if (!this.IsReferencedECUElementOk((IElement)HILSignalInstance.GetParameter("ECUSignalInstanceRef").Value,
                        EElementType.ECUSignalInstance))
                    {
                        inconsistentHILSignalInstRefs = false;
                        if (!silentMode)
                        {
                            IElement HILSignal = HILSignalInstance.GetParents(EElementType.HILSignal)[0];
                            this.m_SendMessage(MessageIDList.W167_InconsistentSignalInstRef,
                                  MessagePriority.High, this, HILSignal.ShortName);
                        }
                    }
                }

                foreach (IElement HILFrame in m_torneTecNodeData.GetElements(EElementType.HILFrame))
                {
                    if (!this.IsReferencedECUElementOk((IElement)HILFrame.GetParameter("ECUFrameRef").Value,
                        EElementType.ECUFrame))
                    {
                        inconsistentHILSignalInstRefs = false;
                        if (!silentMode)
                        {
                            this.m_SendMessage(MessageIDList.W168_InconsistentFrameRef,
                                  MessagePriority.High, this, HILFrame.ShortName);
                        }
                    }
                }
                // HIL out ports carry two flags. ECURef must always be an ECU. ECUPortRef must be
                // an ECU OutPort when IsSimulated is set and an ECU InPort when IsMonitored is
                // set, so a port with both flags set cannot pass both tests.
                foreach (IElement HILPort in m_torneTecNodeData.GetElements(EElementType.HILOutPort))
                {
                    if (!this.IsReferencedECUElementOk((IElement)HILPort.GetParameter("ECURef").Value,
                        EElementType.ECU))
                    {
                        inconsistentHILSignalInstRefs = false;
                        if (!silentMode)
                        {
                            this.m_SendMessage(MessageIDList.W169_InconsistentECURef, MessagePriority.High,this, null);
                        }
                    }
                    if ((Convert.ToBoolean(HILPort.GetParameter("IsSimulated").Value, this.formatProvider))&&
                        (!this.IsReferencedECUElementOk((IElement)HILPort.GetParameter("ECUPortRef").Value,
                        EElementType.OutPort)))
                    {
                        inconsistentHILSignalInstRefs = false;
                        if (!silentMode)
                        {
                            this.m_SendMessage(MessageIDList.W171_InconsistentECUPortRef, MessagePriority.High, this, null);
                        }
                    }
                    if ((Convert.ToBoolean(HILPort.GetParameter("IsMonitored").Value, this.formatProvider))&&
                        (!this.IsReferencedECUElementOk((IElement)HILPort.GetParameter("ECUPortRef").Value,
                        EElementType.InPort)))
                    {
                        inconsistentHILSignalInstRefs = false;
                        if (!silentMode)
                        {
                            this.m_SendMessage(MessageIDList.W171_InconsistentECUPortRef, MessagePriority.High, this, null);
                        }
                    }
                }
                // HIL in ports are not tested for flags here: their ECUPortRef must always be an
                // ECU InPort.
                foreach (IElement HILPort in m_torneTecNodeData.GetElements(EElementType.HILInPort))
                {
                    if (!this.IsReferencedECUElementOk((IElement)HILPort.GetParameter("ECURef").Value,
                        EElementType.ECU))
                    {
                        inconsistentHILSignalInstRefs = false;
                        if (!silentMode)
                        {
                            this.m_SendMessage(MessageIDList.W169_InconsistentECURef, MessagePriority.High, this, null);
                        }
                    }
                    if (!this.IsReferencedECUElementOk((IElement)HILPort.GetParameter("ECUPortRef").Value,
                        EElementType.InPort))
                    {
                        inconsistentHILSignalInstRefs = false;
                        if (!silentMode)
                        {
                            this.m_SendMessage(MessageIDList.W171_InconsistentECUPortRef, MessagePriority.High, this, null);
                        }
                    }
                }
                // The XCPMasterNodeId of the node cluster is optional. A null value means no XCP
                // master and is accepted; any other value must be the Id of an ECU in the ECU
                // network data.
                IElement HILCluster = (IElement)m_torneTecNodeData.GetElements(EElementType.Cluster)[0];
                IParameter XCPMasterNodeIdParameter = HILCluster.GetParameter("XCPMasterNodeId");
                bool XCPMasterNodeIdInvalid = false;
                if (XCPMasterNodeIdParameter.Value != null)
                {
                    if (m_ECUNetworkData.ContainsElement(XCPMasterNodeIdParameter.Value.ToString()))
                    {
                        if (!this.IsReferencedECUElementOk(
                            (IElement)m_ECUNetworkData.GetElement(XCPMasterNodeIdParameter.Value.ToString()), EElementType.ECU))
                        {
                            XCPMasterNodeIdInvalid = true;
                        }
                    }
                    else
                    {
                        XCPMasterNodeIdInvalid = true;
                    }
                    if (XCPMasterNodeIdInvalid)
                    {
                        inconsistentHILSignalInstRefs = false;
                        if (!silentMode)
                        {
                            this.m_SendMessage(MessageIDList.W174_InconsistentXCPMasterNodeId, MessagePriority.High, this,
                                XCPMasterNodeIdParameter);
                        }
                    }
                }
                // Gate between the reference stage and the comparison stage; every loop after it
                // casts reference parameters to IElement and dereferences them.
                if (!inconsistentHILSignalInstRefs)
                {
                    result = false;
                }
                if (result)
                {
                    IElement ECUCluster = (IElement)m_ECUNetworkData.GetElements(EElementType.Cluster)[0]; 
                    // Every node cluster parameter except the names, the descriptions,
                    // NumberOfStaticCycles, NumberOfDynamicCycles and gMaxPayloadLengthDynamic
                    // must equal the ECU cluster parameter with the same Id, compared as strings.
                    // A null on either side skips that parameter. The ECU cluster must have a
                    // parameter for each compared Id. Example: "1" against "1.0" differs as text
                    // and fails.
                    foreach (IParameter HILParam in HILCluster.GetParameters().Values)
                    {   
                        if((HILParam.Id != "ShortName") &&
                            (HILParam.Id != "LongNameEn") && 
                            (HILParam.Id != "LongNameDe") &&
                            (HILParam.Id != "DescriptionEn") && 
                            (HILParam.Id != "DescriptionDe") &&
                            (HILParam.Id != "NumberOfStaticCycles") && 
                            (HILParam.Id != "NumberOfDynamicCycles")&&
                            (HILParam.Id != "gMaxPayloadLengthDynamic"))
                        {
                            if ((HILParam.Value != null) &&
                                ((ECUCluster.GetParameter(HILParam.Id)).Value != null) &&
                                (!HILParam.Value.ToString().Equals((ECUCluster.GetParameter(HILParam.Id)).Value.ToString())))
                            {
                                result = false;
                                if (!silentMode)
                                {
                                    this.m_SendMessage(MessageIDList.W172_InconsistentClusterParameter, MessagePriority.High, this, HILParam.Id);
                                }
                            }
                        }
                    }

                    // A frame counts as simulated when any of its HIL in-port parents has
                    // IsSimulated set. For such a frame, each ECU signal instance that also has an
                    // ECU InPort parent must be covered by a HIL signal instance of the frame. The
                    // first uncovered instance sends W198 at Normal priority and ends the search
                    // for that frame; this note does not change the result.
                    foreach (IElement HILFrm in m_torneTecNodeData.GetElements(EElementType.HILFrame))
                    {
                        bool IsFrameSimulated=false;
                        foreach (IElement HILInPort in HILFrm.GetParents(EElementType.HILInPort))
                        {
                            if ((bool)HILInPort.GetParameter("IsSimulated").Value)
                            {
                                IsFrameSimulated = true;
                                break;
                            }
                        }
                        if(IsFrameSimulated)
                        {
                            IElement ECU_Frm = (IElement)HILFrm.GetParameter("ECUFrameRef").Value;
                            foreach (IElement ECUSgnlInst in ECU_Frm.GetChilds(EElementType.ECUSignalInstance))
                            {
                                if(ECUSgnlInst.GetParents(EElementType.InPort).Count>0)
                                {
                                    bool temp = false;
                                    foreach (IElement HILSgnlInst in HILFrm.GetChilds(EElementType.HILSignalInstance))
                                    {
                                        IElement ECUSignalInstance = (IElement)HILSgnlInst.GetParameter("ECUSignalInstanceRef").Value;
                                        if (ECUSignalInstance == ECUSgnlInst)
                                        {
                                            temp = true;
                                            break;
                                        }
                                    }
                                    if (!temp)
                                    {
                                        this.m_SendMessage(MessageIDList.W198_FrameSimulatedButHasMonitoredSignal, MessagePriority.Normal,
                                            this, HILFrm.ShortName);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    //check, whether each HILSignalInstance refers to an ECUSignalInstance whose ECUSignal
                    //is the one referred to by the corresponding HILSignal.
                    foreach (IElement HILSignalInstance in m_torneTecNodeData.GetElements(EElementType.HILSignalInstance))
                    {
                        // The [0] lookups need a HILSignal parent for each HIL signal instance and
                        // an ECUSignal parent for each ECU signal instance. The comparison is by
                        // reference, so the ECU signal must be the very object that the HIL signal
                        // refers to.
                        IElement ECUSignalInstance = (IElement)HILSignalInstance.GetParameter("ECUSignalInstanceRef").Value;
                        IElement HILSignal = HILSignalInstance.GetParents(EElementType.HILSignal)[0];
                        IElement ECUSignal = ECUSignalInstance.GetParents(EElementType.ECUSignal)[0];
                        if ((IElement)HILSignal.GetParameter("ECUSignalRef").Value != ECUSignal)
                        {
                            result = false;
                            if (!silentMode)
                            {
                                this.m_SendMessage(MessageIDList.W184_InconsistentSignalLinkedToSignal, MessagePriority.High,
                                           this, HILSignalInstance.Id, HILSignal.ShortName);
                            }
                        }
                    }
                    //check, whether each HILSignalInstance refers to an ECUSignalInstance whose ECUFrame
                    //is the one referred to by the corresponding HILFrame.
                    foreach (IElement HILSignalInstance in m_torneTecNodeData.GetElements(EElementType.HILSignalInstance))
                    {
                        // Same pattern for frames: the ECU frame that owns the referenced ECU
                        // signal instance must be the object referenced by the HIL frame parent.
                        IElement ECUSignalInstance = (IElement)HILSignalInstance.GetParameter("ECUSignalInstanceRef").Value;
                        IElement HILFrame = HILSignalInstance.GetParents(EElementType.HILFrame)[0];
                        IElement ECUFrame = ECUSignalInstance.GetParents(EElementType.ECUFrame)[0];
                        if ((IElement)HILFrame.GetParameter("ECUFrameRef").Value != ECUFrame)
                        {
                            result = false;
                            if (!silentMode)
                            {
                                IElement HILSignal = HILSignalInstance.GetParents(EElementType.HILSignal)[0];
                                this.m_SendMessage(MessageIDList.W184_InconsistentSignalLinkedToFrame, MessagePriority.High,
                                           this, HILSignal.ShortName, HILFrame.ShortName);
                            }
                        }
                    }
                    //check, whether each ECU port referred to by a HILOutPort of a HILSignalInstance
                    //is a port of the referred ECUSignalInstance.
                    foreach (IElement HILSignalInstance in m_torneTecNodeData.GetElements(EElementType.HILSignalInstance))
                    {
                        IElement ECUSignalInstance = (IElement)HILSignalInstance.GetParameter("ECUSignalInstanceRef").Value;
                        // For each HIL out port of the instance, ECUPortRef must be one of the ECU
                        // ports that carry the referenced ECU signal instance: an InPort when the
                        // HIL port monitors, an OutPort when it simulates. IsMonitored is tested
                        // first, so a port with both flags is matched only against in ports. A
                        // port with neither flag never matches and is reported.
                        foreach (IElement HILOutPort in HILSignalInstance.GetParents(EElementType.HILOutPort))
                        {
                            bool temp = false;
                            if ((bool)HILOutPort.GetParameter("IsMonitored").Value)
                            {
                                foreach (IElement ECUInPort in ECUSignalInstance.GetParents(EElementType.InPort))
                                {
                                    if ((IElement)HILOutPort.GetParameter("ECUPortRef").Value == ECUInPort)
                                    {
                                        temp = true;
                                    }
                                }
                            }
                            else if ((bool)HILOutPort.GetParameter("IsSimulated").Value)
                            {
                                foreach (IElement ECUOutPort in ECUSignalInstance.GetParents(EElementType.OutPort))
                                {
                                    if ((IElement)HILOutPort.GetParameter("ECUPortRef").Value == ECUOutPort)
                                    {
                                        temp = true;
                                    }
                                }
                            }
                            // With messages on, the first mismatch ends the scan of this
                            // instance's out ports after its message. In silent mode the scan
                            // continues, and the result is the same either way.
                            if (!temp)
                            {
                                result = false;
                                if (!silentMode)
                                {
                                    IElement HILSignal = HILSignalInstance.GetParents(EElementType.HILSignal)[0];
                                    this.m_SendMessage(MessageIDList.W185_InconsistentSignalInstanceNoRef, MessagePriority.High,
                                               this, HILSignal.ShortName, HILOutPort.GetParameter("ECUPortId").Value.ToString());
                                    break;
                                }
                            }
                        }
                    }
                    // HIL in ports of each instance are matched against ECU in ports only.
                    foreach (IElement HILSignalInstance in m_torneTecNodeData.GetElements(EElementType.HILSignalInstance))
                    {
                        IElement ECUSignalInstance = (IElement)HILSignalInstance.GetParameter("ECUSignalInstanceRef").Value;
                        foreach (IElement HILInPort in HILSignalInstance.GetParents(EElementType.HILInPort))
                        {
                            bool temp = false;
                            foreach (IElement ECUInPort in ECUSignalInstance.GetParents(EElementType.InPort))
                            {
                                if ((IElement)HILInPort.GetParameter("ECUPortRef").Value == ECUInPort)
                                {
                                    temp = true;
                                }
                            }
                            if (!temp)
                            {
                                result = false;
                                if (!silentMode)
                                {
                                    IElement HILSignal = HILSignalInstance.GetParents(EElementType.HILSignal)[0];
                                    this.m_SendMessage(MessageIDList.W185_InconsistentSignalInstanceNoInPortRef, MessagePriority.High, this,
                                                  HILSignal.ShortName, HILInPort.GetParameter("ECUPortId").Value.ToString());
                                    break;
                                }
                            }
                        }
                    }
                    //check, whether each ECU port referred to by a HILPort of a HILFrame
                    //is a port of the referred ECUFrame.
                    foreach (IElement HILFrame in m_torneTecNodeData.GetElements(EElementType.HILFrame))
                    {
                        // Frame counterpart of the signal-instance port checks: every HIL out-port
                        // and HIL in-port parent of a HIL frame must refer to an ECU port of the
                        // referenced ECU frame, with the same flag rules.
                        IElement ECUFrame = (IElement)HILFrame.GetParameter("ECUFrameRef").Value;
                        foreach (IElement HILOutPort in HILFrame.GetParents(EElementType.HILOutPort))
                        {
                            bool temp = false;
                            if ((bool)HILOutPort.GetParameter("IsMonitored").Value)
                            {
                                foreach (IElement ECUInPort in ECUFrame.GetParents(EElementType.InPort))
                                {
                                    if ((IElement)HILOutPort.GetParameter("ECUPortRef").Value == ECUInPort)
                                    {
                                        temp = true;
                                    }
                                }
                            }
                            else if ((bool)HILOutPort.GetParameter("IsSimulated").Value)
                            {
                                foreach (IElement ECUOutPort in ECUFrame.GetParents(EElementType.OutPort))
                                {
                                    if ((IElement)HILOutPort.GetParameter("ECUPortRef").Value == ECUOutPort)
                                    {
                                        temp = true;
                                    }
                                }
                            }
                            if (!temp)
                            {
                                result = false;
                                if (!silentMode)
                                {
                                    this.m_SendMessage(MessageIDList.W186_InconsistentSignalInstanceNoRef, MessagePriority.High,
                                               this, HILFrame.ShortName, HILOutPort.GetParameter("ECUPortId").Value.ToString());
                                    break;
                                }
                            }
                        }
                    }
                    foreach (IElement HILFrame in m_torneTecNodeData.GetElements(EElementType.HILFrame))
                    {
                        IElement ECUFrame = (IElement)HILFrame.GetParameter("ECUFrameRef").Value;
                        foreach (IElement HILInPort in HILFrame.GetParents(EElementType.HILInPort))
                        {
                            bool temp = false;
                            foreach (IElement ECUInPort in ECUFrame.GetParents(EElementType.InPort))
                            {
                                if ((IElement)HILInPort.GetParameter("ECUPortRef").Value == ECUInPort)
                                {
                                    temp = true;
                                }
                            }
                            if (!temp)
                            {
                                result = false;
                                if (!silentMode)
                                {
                                    this.m_SendMessage(MessageIDList.W186_InconsistentFrameNoInPortRef, MessagePriority.High, this,
                                                  HILFrame.ShortName, HILInPort.GetParameter("ECUPortId").Value.ToString());
                                    break;
                                }
                            }
                        }
                    }
                    //check, whether each HILPort has as ECUPort as ECU child one port, that is pointed on by HILPort.ECUPortRef
                    foreach (IElement HILPort in m_torneTecNodeData.GetElements(EElementType.HILOutPort))
                    {
                        // For each HIL out port, ECUPortRef must fit the flags (an OutPort when
                        // simulated, an InPort when monitored), and the ECU that owns that port
                        // must be the object in ECURef. Example: a HIL out port whose ECURef names
                        // one ECU while its ECUPortRef is a port of another ECU fails with W187.
                        IElement HILPortECUPort = (IElement)HILPort.GetParameter("ECUPortRef").Value;
                        IElement HILPortECU = (IElement)HILPort.GetParameter("ECURef").Value;
                        bool temp = true;
                        if((bool)(HILPort.GetParameter("IsSimulated").Value)&&(HILPortECUPort.Type!=EElementType.OutPort))
                        {
                            temp = false;
                        }
                        if ((bool)(HILPort.GetParameter("IsMonitored").Value) && (HILPortECUPort.Type != EElementType.InPort))
                        {
                            temp = false;
                        }
                        if (HILPortECUPort.GetParents(EElementType.ECU)[0] != HILPortECU)
                        {
                            temp = false;
                        }
                        if (!temp)
                        {
                            result = false;
                            if (!silentMode)
                            {
                                this.m_SendMessage(MessageIDList.W187_InconsistentHILNodeECURef, MessagePriority.High,
                                           this, HILPortECU.ShortName, HILPort.GetParameter("ECUPortId").Value.ToString());
                                break;
                            }
                        }
                    }
                    foreach (IElement HILPort in m_torneTecNodeData.GetElements(EElementType.HILInPort))
                    {
                        // For HIL in ports, ECUPortRef must be an InPort that belongs to the ECU
                        // in ECURef.
                        IElement HILPortECUPort = (IElement)HILPort.GetParameter("ECUPortRef").Value;
                        IElement HILPortECU = (IElement)HILPort.GetParameter("ECURef").Value;
                        bool temp = true;
                        if (HILPortECUPort.Type != EElementType.InPort)
                        {
                            temp = false;
                        }
                        if (HILPortECUPort.GetParents(EElementType.ECU)[0] != HILPortECU)
                        {
                            temp = false;
                        }
                        if (!temp)
                        {
                            result = false;
                            if (!silentMode)
                            {
                                this.m_SendMessage(MessageIDList.W187_InconsistentHILInPortECURef, MessagePriority.High,
                                           this, HILPortECU.ShortName, HILPort.GetParameter("ECUPortId").Value.ToString());
                                break;
                            }
                        }
                    }
                    foreach (IElement HILFrame in m_torneTecNodeData.GetElements(EElementType.HILFrame))
                    {
                        // Key-slot normalisation. This loop writes FlexRayKeyFrameType and its
                        // Configurable flag, so running the check changes the node data. Nothing
                        // in this loop sets result to false; problems are only sent as
                        // Normal-priority notes.
                        IElement HILFrameECUFrame = (IElement)HILFrame.GetParameter("ECUFrameRef").Value;
                        // A null KeySlotWasUsed skips the key-type derivation; the slot range test
                        // further down still runs for the frame.
                        if (HILFrame.GetParameter("KeySlotWasUsed").Value != null)
                        {
                            // When KeySlotWasUsed is configurable, its value selects the key frame
                            // type from the ECU frame's flags: sync and startup give Startup, sync
                            // only gives Sync, anything else gives Null. KeySlotWasUsed false
                            // always gives Null. An ECU frame that is neither sync nor startup
                            // also gets W191.
                            if (HILFrame.GetParameter("KeySlotWasUsed").Configurable)
                            {
                                if(
                                    (!(bool)HILFrameECUFrame.GetParameter("IsSyncFrame").Value)&&
                                    (!(bool)HILFrameECUFrame.GetParameter("IsStartUpFrame").Value)
                                    && !silentMode)
                                {
                                    this.m_SendMessage(MessageIDList.W191_InvalidIsSyncIsStartUp,
                                        MessagePriority.Normal, this, HILFrameECUFrame.ShortName);
                                }
                                if ((bool)(HILFrame.GetParameter("KeySlotWasUsed").Value))
                                {
                                    if ((bool)HILFrameECUFrame.GetParameter("IsSyncFrame").Value && (bool)HILFrameECUFrame.GetParameter("IsStartUpFrame").Value)
                                    {
                                        HILFrame.GetParameter("FlexRayKeyFrameType").Value = EFlexRayKeySlotType.Startup;
                                    }
                                    else if ((bool)HILFrameECUFrame.GetParameter("IsSyncFrame").Value)
                                    {
                                        HILFrame.GetParameter("FlexRayKeyFrameType").Value = EFlexRayKeySlotType.Sync;
                                    }
                                    else
                                    {
                                        HILFrame.GetParameter("FlexRayKeyFrameType").Value = EFlexRayKeySlotType.Null;
                                    }
                                }
                                else
                                {
                                    HILFrame.GetParameter("FlexRayKeyFrameType").Value = EFlexRayKeySlotType.Null;
                                }
                            }
                            else
                            {
                                // When KeySlotWasUsed is not configurable, the key frame type is
                                // forced to Null, and an ECU frame that is sync or startup is
                                // reported with W192.
                                if ((bool)HILFrameECUFrame.GetParameter("IsSyncFrame").Value ||
                                    (bool)HILFrameECUFrame.GetParameter("IsStartUpFrame").Value)
                                {
                                    if (!silentMode)
                                    {
                                        this.m_SendMessage(MessageIDList.W192_KeySlotNotConfigurable,
                                            MessagePriority.Normal, this, HILFrameECUFrame.ShortName);
                                    }
                                }
                                HILFrame.GetParameter("FlexRayKeyFrameType").Value = EFlexRayKeySlotType.Null;
                            }
                        }
                        // FlexRayKeyFrameType is configurable only when the ECU frame's SlotId is
                        // at most gNumberOfStaticSlots of the node cluster. Example: with 60
                        // static slots, slot 60 is configurable and slot 61 is not.
                        uint numberOfStaticSlots = Convert.ToUInt32(m_torneTecNodeData.GetRootElement().GetChilds(
                            EElementType.Cluster)[0].
                            GetParameter("gNumberOfStaticSlots").
                            Value, this.formatProvider);
                        uint HILFrameSlotId = Convert.ToUInt32(
                           ((IParameter)(HILFrameECUFrame.GetParameter("SlotId"))).Value,this.formatProvider);
                        if(HILFrameSlotId<=numberOfStaticSlots)
                        {
                            ((Parameter)HILFrame.GetParameter("FlexRayKeyFrameType")).Configurable = true;
                        }
                        else
                        {
                            ((Parameter)HILFrame.GetParameter("FlexRayKeyFrameType")).Configurable = false;
                        }

                        // After the update, a frame whose key slot was configurable gets W191 when
                        // its key frame type is now locked but not Null. Example: a sync and
                        // startup frame in slot 61 with 60 static slots keeps Startup and gets the
                        // note.
                        if((HILFrame.GetParameter("KeySlotWasUsed").Configurable) &&
                            (!(((Parameter)(HILFrame.GetParameter("FlexRayKeyFrameType"))).Configurable)) &&
                            ((EFlexRayKeySlotType)(((Parameter)(HILFrame.GetParameter("FlexRayKeyFrameType"))).Value)
                            !=EFlexRayKeySlotType.Null))
                        {
                            if (!silentMode)
                            {
                                this.m_SendMessage(MessageIDList.W191_InvalidIsSyncIsStartUp,
                                    MessagePriority.Normal, this, HILFrameECUFrame.ShortName);
                            }
                        }
                    }
                    //check validity of signal value, etc
                    foreach (IElement HILSignal in m_torneTecNodeData.GetElements(EElementType.HILSignal))
                    {
                        // The default and initial values of each HIL signal are checked against
                        // the coded data type and bit length of the first ECUCoding child of its
                        // ECU signal. Both values must be non-null. An invalid value is replaced
                        // by 0 and reported, without failing the check. Example: a
                        // CodedDefaultValue of "300" for UInt8 with 8 bits fails parsing, so it
                        // becomes 0 and W193 is sent.
                        IElement ECUSignal = (IElement)HILSignal.GetParameter("ECUSignalRef").Value;
                        IElement ECUCompuMethod = ECUSignal.GetChilds(EElementType.ECUCoding)[0];
                        EDataTypes dataType = (EDataTypes)ECUCompuMethod.GetParameter("CodedDataType").Value;
                        uint codedBitLength = Convert.ToUInt32(ECUCompuMethod.GetParameter("CodedBitLength").Value,
                            this.formatProvider);
                        if (this.CheckValueCorrectness(
                            HILSignal.GetParameter("CodedDefaultValue").Value.ToString(),
                            dataType, codedBitLength) == null)
                        {
                            HILSignal.GetParameter("CodedDefaultValue").Value = 0;
                            if (!silentMode)
                            {
                                this.m_SendMessage(MessageIDList.W193_DefaultValueInvalid, MessagePriority.Normal, this, 
                                    ECUSignal.ShortName);
                            }
                        }
                        if (this.CheckValueCorrectness(
                            HILSignal.GetParameter("CodedInitialValue").Value.ToString(),
                            dataType, codedBitLength) == null)
                        {
                            HILSignal.GetParameter("CodedInitialValue").Value = 0;
                            if (!silentMode)
                            {
                                this.m_SendMessage(MessageIDList.W194_InitialValueInvalid, MessagePriority.Normal, this,
                                    ECUSignal.ShortName);
                            }
                        }
                    }
                    // Keeps ValidityPort in step with the coding's InvalidValueCorrectness. When
                    // the coding does not allow it, a configurable ValidityPort is set to false
                    // and locked (W195). When it does, a locked ValidityPort is unlocked without
                    // changing its value (W196).
                    foreach (IElement HILSignal in m_torneTecNodeData.GetElements(EElementType.HILSignal))
                    {
                        IElement ECUSignal = (IElement)HILSignal.GetParameter("ECUSignalRef").Value;
                        IElement ECUCompuMethod = ECUSignal.GetChilds(EElementType.ECUCoding)[0];
                        bool invalidValueCorrectness = (bool)ECUCompuMethod.GetParameter("InvalidValueCorrectness").Value;
                        if (HILSignal.GetParameter("ValidityPort").Configurable)
                        {
                            if (!invalidValueCorrectness)
                            {
                                HILSignal.GetParameter("ValidityPort").Value = false;
                                ((Parameter)HILSignal.
                                    GetParameter("ValidityPort")).Configurable = false;
                                if (!silentMode)
                                {
                                    this.m_SendMessage(MessageIDList.W195_ValidityPortSetToFalse,
                                           MessagePriority.Normal, this, ECUSignal.ShortName);
                                }
                            }
                        }
                        else
                        {
                            if (invalidValueCorrectness)
                            {
                                ((Parameter)HILSignal.GetParameter("ValidityPort")).Configurable = true;
                                if (!silentMode)
                                {
                                    this.m_SendMessage(MessageIDList.W196_ValidityPortSettableToTrue,
                                           MessagePriority.Normal, this, ECUSignal.ShortName);
                                }
                            }
                        }
                    }
                }
            }

            // Payload stage: for the HIL frames of each communication task, a frame whose LPDU
            // payload exceeds the controller limit only triggers signal reports; the result is not
            // changed.
            if (result)
            {
                foreach (IElement HILTask in m_torneTecNodeData.GetElements(EElementType.HILCommunicationTask))
                {
                    foreach (IElement HILFrame in HILTask.GetChilds(EElementType.HILFrame))
                    {
                        if (!this.CheckCompatibilityOfFramePayloadLength(HILFrame))
                        {
                            if (!silentMode)
                            {
                                // Reports are sent only when not silent;
                                // CheckCompatibilityOfFramePayloadLength itself sends nothing.
                                this.ReportSignalsOfTooBigPayloadFrame(HILFrame);
                            }
                        }

                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Searches the given HIL ports for one whose ECUPortRef is the ECU port with ECUPortId and
        /// whose IsSimulated flag is set, or whose IsMonitored flag is set when IsSimulated is
        /// false. The loop does not stop at a match, so with several matches the last one in the
        /// list is returned. Returns null when nothing matches or the Id is not found in the ECU
        /// network data.
        /// </summary>
        internal IElementSuperUser FindHILPort(IList<IElement> HILPorts, string ECUPortId, bool IsSimulated)
        {
            IElementSuperUser  result = null;
            if (this.m_ECUNetworkData.GetElement(ECUPortId) == null)
            {
                return result;
            }
            IElement ECUPort = (IElement)this.m_ECUNetworkData.GetElement(ECUPortId);
            foreach (IElementSuperUser HILPort in HILPorts)
            {
                if (IsSimulated)
                {
                    if (((IElement)HILPort.GetParameter("ECUPortRef").Value == ECUPort) &&
                    (Convert.ToBoolean(HILPort.GetParameter("IsSimulated").Value, this.formatProvider)))
                    {
                        result = HILPort;
                    }
                }
                else
                {
                    if (((IElement)HILPort.GetParameter("ECUPortRef").Value == ECUPort) &&
                    (Convert.ToBoolean(HILPort.GetParameter("IsMonitored").Value, this.formatProvider)))
                    {
                        result = HILPort;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Resolves the HIL port for an element. If PortId already names a node-data element, that
        /// element is returned as it is. Otherwise PortId is treated as an ECU port Id, and the
        /// element's HIL out-port parents are searched first, then its HIL in-port parents. Returns
        /// null when neither search finds a match.
        /// </summary>
        internal IElementSuperUser DetermineHILPort(IElementSuperUser portConnectedElement,
            string PortId, bool IsSimulated)
        {
            IElementSuperUser result = null;
            if (!this.m_torneTecNodeData.ContainsElement(PortId))
            {
                IElement relatedPort = (IElement)this.m_ECUNetworkData.GetElement(PortId);
             
                result = this.FindHILPort(portConnectedElement.GetParents(EElementType.HILOutPort), PortId, IsSimulated);
                if (result == null)
                {   
                    result = this.FindHILPort(portConnectedElement.GetParents(EElementType.HILInPort), PortId, IsSimulated);
                }
            }
                    
            else
            {
                result = this.m_torneTecNodeData.GetElement(PortId);
            }
            return result;
        }

        /// <summary>
        /// Checks every HIL signal instance on the task's HIL out ports, then those on its HIL in
        /// ports, against the task. Each incompatible instance sends W178 with its frame, signal
        /// and task short names; with fullCheck false the method returns at the first one.
        /// </summary>
        internal bool AreSignalsOfTaskCompatible(IElement task, bool fullCheck, bool silentMode)
        {
            bool result = true;
            foreach (IElementSuperUser HILSendOutPort in task.GetChilds(EElementType.HILOutPort))
            {
                IElement SendOutPort = (IElement)HILSendOutPort.GetParameter("ECUPortRef").Value;
                foreach (IElementSuperUser HILSendSignalInstance in HILSendOutPort.GetChilds
                    (EElementType.HILSignalInstance))
                {
                    if (!this.AreSignalParametersWithTaskCompatible(HILSendSignalInstance,
                        (IElementSuperUser)task, HILSendOutPort))
                    {
                        result = false;
                        if (!silentMode)
                        {
                            m_SendMessage(MessageIDList.W178_TimingOverlappinSignalInstances,
                      MessagePriority.High, this, HILSendSignalInstance.GetParents(EElementType.HILFrame)[0].GetParameter("ShortName").Value.ToString(),
                      HILSendSignalInstance.GetParents(EElementType.HILSignal)[0].GetParameter("ShortName").Value.ToString(),
                      task.GetParameter("ShortName").Value.ToString());

                        }
                        if (!fullCheck)
                        {
                            return result;
                        }
                    }
                }
            }
            foreach (IElementSuperUser HILSendInPort in task.GetChilds(EElementType.HILInPort))
            {
                IElement SendInPort = (IElement)HILSendInPort.GetParameter("ECUPortRef").Value;
                foreach (IElementSuperUser HILSendSignalInstance in HILSendInPort.GetChilds(EElementType.HILSignalInstance))
                {
                    if (!this.AreSignalParametersWithTaskCompatible(HILSendSignalInstance, (IElementSuperUser)task,
                        HILSendInPort))
                    {
                        result = false;
                        if (!silentMode)
                        {
                            m_SendMessage(MessageIDList.W178_TimingOverlappinSignalInstances, 
                                MessagePriority.High, this, HILSendSignalInstance.GetParents(EElementType.HILFrame)[0].GetParameter("ShortName").Value.ToString(),
                      HILSendSignalInstance.GetParents(EElementType.HILSignal)[0].GetParameter("ShortName").Value.ToString(),
                      task.GetParameter("ShortName").Value.ToString());

                        }
                        if (!fullCheck)
                        {
                            return result;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true when Task overlaps any ground-state, stand-alone communication or
        /// application task of the first ECU of the node cluster. Task itself is in that list, but
        /// the overlap test skips equal Ids in its cross comparison, so a self-hit only comes from
        /// Task's own offsets lying too close together.
        /// </summary>
        internal bool IsPreemptionPresent(IElement Task)
        {
            bool result = false;
            IElement ECU = m_torneTecNodeData.GetRootElement().GetChilds(EElementType.Cluster)[0].GetChilds(EElementType.ECU)[0];
            IList<IElement> Tasks = new List<IElement>();
            foreach (IElement HILUDPRecvTask in ECU.GetChilds(EElementType.HILGroundStateTask))
            {
                Tasks.Add(HILUDPRecvTask);
            }
            foreach (IElement HILRecvTask in ECU.GetChilds(EElementType.HILCommunicationTask))
            {
                if (HILRecvTask.GetParents(EElementType.HILApplicationTask).Count == 0)
                {
                    Tasks.Add(HILRecvTask);
                }
            }
            foreach (IElement HILSendTask in ECU.GetChilds(EElementType.HILApplicationTask))
            {
                Tasks.Add(HILSendTask);
            }
            for (int i = 0; i < Tasks.Count; i++)
            {
                if(this.AreTasksOverlapped(Task,Tasks[i]))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Checks where a task's time points lie in the cycle. The time points are Offset plus, for
        /// application tasks, every entry of OffsetsVector. Rules: no point lies before the
        /// FreeSpaceAfterStaticPartStart bound, no point plus WCET runs past gdCycle, communication
        /// and ground-state tasks have their own limits, and every stand-alone communication and
        /// application task of the ECU must end before the first ground-state task's offset minus
        /// FreeSpaceBeforeGST. Each violation sets false; messages are suppressed when silent.
        /// </summary>
        internal bool IsTaskPlacementCorrect(IElement task, bool silentMode)
        {
            bool result = true;
            IList<uint> relevantTimePointsVector = new List<uint>();
            IElement ECU = task.GetParents(EElementType.ECU)[0];
            uint WCET = Convert.ToUInt32(task.GetParameter("WCET").Value, this.formatProvider);
            uint HILUDPTasks;
            ESupportedBoardType currentBoardtype = (ESupportedBoardType)(ECU.GetParameter("BoardType").Value);
            // Task count passed to FreeSpaceAfterStaticPartStart: the application tasks plus 1
            // plus the stand-alone communication tasks counted in the loop below. Example: 3
            // application tasks and 2 stand-alone communication tasks give 6.
            HILUDPTasks = Convert.ToUInt32
                    (ECU.GetChilds(EElementType.HILApplicationTask).Count + 1,this.formatProvider);

            foreach (IElement ECUTask in ECU.GetChilds(EElementType.HILCommunicationTask))
            {
                if (ECUTask.GetParents(EElementType.HILApplicationTask).Count == 0)
                {
                    HILUDPTasks++;
                }
            }
            relevantTimePointsVector.Add(Convert.ToUInt32(task.GetParameter("Offset").Value, this.formatProvider));
            if (task.Type == EElementType.HILApplicationTask)
            {
                IList<uint> tempVector = (IList<uint>)(task.GetParameter("OffsetsVector").Value);
                foreach (uint ui in tempVector)
                {
                    relevantTimePointsVector.Add(ui);
                }
            }

            foreach (uint timePoint in relevantTimePointsVector)
            {
                // Each time point must lie at or after the bound that
                // FreeSpaceAfterStaticPartStart returns for this task count and board type. Each
                // point that violates it sends its own W180, which includes the bound.
                if (timePoint < TimingAnalyzer.FreeSpaceAfterStaticPartStart(HILUDPTasks, currentBoardtype))
                {
                    result = false;
                    if (!silentMode)
                    {
                        this.m_SendMessage(MessageIDList.W180_TaskPlacementIncorrectOverlappingPlanes,
                            MessagePriority.High, this, 
                            TimingAnalyzer.FreeSpaceAfterStaticPartStart(HILUDPTasks,currentBoardtype).ToString(this.formatProvider), 
                            ((IParameter)task.GetParameter("ShortName")).Value.ToString());
                    }
                }
            }
            foreach (uint timePoint in relevantTimePointsVector)
            {
                // gdCycle is converted to int for this comparison. Example: offset 4800 with WCET
                // 300 ends at 5100 and exceeds a gdCycle of 5000.
                if ((timePoint + WCET) > Convert.ToInt32(gdCycle, this.formatProvider))
                {
                    result = false;
                    if (!silentMode)
                    {
                        this.m_SendMessage(MessageIDList.W177_TaskPlacementIncorrectOverlappingCycleEnd,
                            MessagePriority.High, this, ((IParameter)task.GetParameter("ShortName")).Value.ToString());
                    }
                }
            }
            if (task.Type == EElementType.HILCommunicationTask) //Lesetask
            {
                // STANDARD communication tasks must also end before gdStaticPart minus
                // FreeSpaceBeforeStaticPartEnd, which is computed from gdStaticSlot and the
                // current macrotick.
                ECommunciationTaskType taskType = (ECommunciationTaskType)(task.GetParameter("TaskType").Value);
                if (taskType == ECommunciationTaskType.STANDARD)
                {
                    foreach (uint timePoint in relevantTimePointsVector)
                    {
                        if ((timePoint + WCET) > (this.gdStaticPart - TimingAnalyzer.FreeSpaceBeforeStaticPartEnd(this.gdStaticSlot, this.gdMacrotick)))
                        {
                            if (!silentMode)
                            {
                                this.m_SendMessage(MessageIDList.W182_ReceiveTaskPlacementIncorrectOverlappingDynamicCycleEnd,
                                    MessagePriority.High, this,((IParameter)task.GetParameter("ShortName")).Value.ToString());
                            }
                            result = false;
                        }
                    }
                }
            }
            //Wizard-Tasks
            if (task.Type == EElementType.HILCommunicationTask)
            {
                // Every communication task also goes through the wizard-task window check, without
                // the preemption test; task types that check does not handle pass it.
                if (!this.IsWizardTaskValid(task, false))
                {
                    if (!silentMode)
                    {
                        this.m_SendMessage(MessageIDList.W182_ReceiveTaskPlacementIncorrectOverlappingDynamicCycleEnd,
                                    MessagePriority.High, this, ((IParameter)task.GetParameter("ShortName")).Value.ToString());
                    }
                    result = false;
                }
            }
            // Ground-state tasks must start at or after the FreeSpaceAfterStaticPartStart bound
            // and end by gdCycle minus the board-specific FreeSpaceBeforeCycleEnd.
            if (task.Type == EElementType.HILGroundStateTask)
            {
                foreach (uint timePoint in relevantTimePointsVector)
                {
                    if ((timePoint < TimingAnalyzer.FreeSpaceAfterStaticPartStart(HILUDPTasks, currentBoardtype)) ||
                        (timePoint + WCET > gdCycle -
                        TimingAnalyzer.FreeSpaceBeforeCycleEnd(currentBoardtype))
                        )

                    {
                        if (!silentMode)
                        {
                            this.m_SendMessage(MessageIDList.W182_ReceiveTaskPlacementIncorrectOverlappingDynamicCycleEnd,
                                MessagePriority.High, this, ((IParameter)task.GetParameter("ShortName")).Value.ToString());
                        }
                        result = false;
                    }
                }
            }

            // The first ground-state task's Offset is the end limit for all other tasks, so the
            // ECU needs at least one ground-state task. WCET is reused below for each other task,
            // so the rules that use the checked task's WCET must stay before this point.
            IElement firstHILUDPRecvTask = ECU.GetChilds(EElementType.HILGroundStateTask)[0];
            uint gdStaticSlotStart = (uint)firstHILUDPRecvTask.GetParameter("Offset").Value;
            IList<IElement> otherTasks = new List<IElement>();
            foreach (IElement HILRecvTask in ECU.GetChilds(EElementType.HILCommunicationTask))
            {
                if (HILRecvTask.GetParents(EElementType.HILApplicationTask).Count == 0)
                {
                    otherTasks.Add(HILRecvTask);
                }
            }
            foreach (IElement HILSndTask in ECU.GetChilds(EElementType.HILApplicationTask))
            {
                otherTasks.Add(HILSndTask);
            }
            // This loop checks all stand-alone communication and application tasks of the ECU, not
            // only the given one, so one misplaced task makes the placement check fail whichever
            // task is being checked.
            foreach (IElement aTask in otherTasks)
            {
                relevantTimePointsVector.Clear();
                relevantTimePointsVector.Add(Convert.ToUInt32
                    (aTask.GetParameter("Offset").Value, this.formatProvider));
                if (aTask.Type == EElementType.HILApplicationTask)
                {
                    IList<uint> tempVector = (IList<uint>)(aTask.GetParameter("OffsetsVector").Value);
                    foreach (uint ui in tempVector)
                    {
                        relevantTimePointsVector.Add(ui);
                    }
                }
                WCET = (uint)(aTask.GetParameter("WCET").Value);
                foreach (uint timePoint in relevantTimePointsVector)
                {
                    if ((timePoint + WCET) > (gdStaticSlotStart - TimingAnalyzer.FreeSpaceBeforeGST))
                    {
                        if (!silentMode)
                        {
                            this.m_SendMessage(MessageIDList.W182_ReceiveTaskPlacementIncorrectOverlappingDynamicCycleEnd,
                                MessagePriority.High, this, ((IParameter)task.GetParameter("ShortName")).Value.ToString());
                        }
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns false for null and for any type other than ReferencedType; the type must match
        /// exactly.
        /// </summary>
        internal bool IsReferencedECUElementOk(IElement Reference, EElementType ReferencedType)
        {
            bool result = true;
            if (Reference == null)
            {
                result = false;
            }
            else if (Reference.Type != ReferencedType)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Checks whether a communication task fits the window that its TaskType allows.
        /// checkPreemption true first rejects any overlap with another task. DynamicFetch and
        /// DynamicDeliver must start at or after the FreeSpaceAfterStaticPartStart bound and end
        /// before the static part end margin. StaticDeliver and StaticFetch must start at or after
        /// gdStaticPart plus a margin and end before the dynamic part end margin. All four must end
        /// before the first ground-state offset minus FreeSpaceBeforeGST; other task types pass.
        /// </summary>
        internal bool IsWizardTaskValid(IElement task, bool checkPreemption)
        {
            bool result = true;
            uint WCET = (uint)((IParameter)task.GetParameter("WCET")).Value;
            uint Offset = (uint)((IParameter)task.GetParameter("Offset")).Value;
            IElement ECU = task.GetParents(EElementType.ECU)[0];
            IElement firstHILUDPRecvTask = ECU.GetChilds(EElementType.HILGroundStateTask)[0];
            uint gdStaticSlotStart = (uint)firstHILUDPRecvTask.GetParameter("Offset").Value;
            // Counts every communication task, including those below an application task, plus the
            // application tasks plus 1.
            uint numberOfHILUDPTasks = Convert.ToUInt32
                        (ECU.GetChilds(EElementType.HILCommunicationTask).Count +
                        ECU.GetChilds(EElementType.HILApplicationTask).Count + 1, this.formatProvider);
            ESupportedBoardType taskECUBoardType = (ESupportedBoardType)(ECU.GetParameter("BoardType").Value);
            if (checkPreemption)
            {
                // Preemption means any overlap with another task of the ECU, as decided by
                // IsPreemptionPresent. IsTaskPlacementCorrect passes false here.
                if (this.IsPreemptionPresent(task))
                {
                    result = false;
                }
            }
            if (result)
            {
                switch ((ECommunciationTaskType)(task.GetParameter("TaskType").Value))
                {

                    // Example with gdStaticPart 2750, a static-part-end margin of 100 and a start
                    // bound of 300: a DynamicFetch task at offset 400 with WCET 200 passes the
                    // first two tests, because 600 does not exceed 2650 and 400 is not below 300.
                    case ECommunciationTaskType.DynamicFetch:
                        if (!((Offset + WCET) > this.gdStaticPart - TimingAnalyzer.FreeSpaceBeforeStaticPartEnd(this.gdStaticSlot, this.gdMacrotick)) &&
                            Offset >= TimingAnalyzer.FreeSpaceAfterStaticPartStart(numberOfHILUDPTasks, taskECUBoardType) &&
                            Offset + WCET <= gdStaticSlotStart - TimingAnalyzer.FreeSpaceBeforeGST)
                        {
                            //is ok
                        }
                        else
                        {
                            result = false;
                        }
                        break;
                    case ECommunciationTaskType.DynamicDeliver:
                        if (!((Offset + WCET) > this.gdStaticPart - TimingAnalyzer.FreeSpaceBeforeStaticPartEnd(this.gdStaticSlot, this.gdMacrotick)) &&
                            Offset >= TimingAnalyzer.FreeSpaceAfterStaticPartStart(numberOfHILUDPTasks, taskECUBoardType) &&
                            Offset + WCET <= gdStaticSlotStart - TimingAnalyzer.FreeSpaceBeforeGST)
                        {
                            //is ok
                        }
                        else
                        {
                            result = false;
                        }
                        break;
                    case ECommunciationTaskType.StaticDeliver:
                        // Example with gdStaticPart 2750, gdDynamicPart 2200, and both margins
                        // taken as 50: a task at offset 2780 is rejected because it starts before
                        // 2800. At offset 2800 with WCET 200 it passes the first two tests, since
                        // 3000 does not exceed 4900.
                        if (!((Offset + WCET) > this.gdStaticPart + this.gdDynamicPart - TimingAnalyzer.FreeSpaceBeforeDynamicPartEnd) &&
                            !(Offset < this.gdStaticPart + TimingAnalyzer.FreeSpaceAfterDynamicPartStart(this.gdStaticSlot, this.gdMacrotick)) &&
                            (Offset + WCET) <= gdStaticSlotStart - TimingAnalyzer.FreeSpaceBeforeGST)
                        {
                            //is ok
                        }
                        else
                        {
                            result = false;
                        }
                        break;
                    case ECommunciationTaskType.StaticFetch:
                        if (!((Offset + WCET) > this.gdStaticPart + this.gdDynamicPart - TimingAnalyzer.FreeSpaceBeforeDynamicPartEnd) &&
                            !(Offset < this.gdStaticPart + TimingAnalyzer.FreeSpaceAfterDynamicPartStart(this.gdStaticSlot, this.gdMacrotick)) &&
                            (Offset + WCET) <= gdStaticSlotStart - TimingAnalyzer.FreeSpaceBeforeGST)
                        {
                            //is ok
                        }
                        else
                        {
                            result = false;
                        }

                        break;
                }   
            }
            return result;
        }

        /// <summary>
        /// Read from the node cluster at every access instead of being cached like the other
        /// segment values; the timing methods pass it to TimingAnalyzer together with gdStaticSlot.
        /// </summary>
        internal double gdMacrotick
        {
            get
            {
                IElementSuperUser clusterElement
                    = (IElementSuperUser)(this.m_torneTecNodeData.GetRootElement().GetChilds(EElementType.Cluster)[0]);
                return Convert.ToDouble(clusterElement.GetParameter("gdMacrotick").Value, this.formatProvider);
            }
        }

        /// <summary>
        /// Sends W199 for one HIL signal instance when its bits, placed in any absolutely scheduled
        /// timing of the referenced ECU frame, reach beyond the payload limit of the HIL ECU's
        /// communication controller. CC types other than the four handled here never report.
        /// </summary>
        internal void ReportSignalInstanceOfTooBigPayloadFrame(IElement HILSignalInstance)
        {
            IElement HILEcu = (IElement)m_torneTecNodeData.GetElements(EElementType.ECU)[0];
            IElement frame = HILSignalInstance.GetParents(EElementType.HILFrame)[0];
            ESupportedCCType activeCCType = (ESupportedCCType)(HILEcu.GetParameter("CCType").Value);
            IElement ECUSigInst = (IElement)HILSignalInstance.GetParameter("ECUSignalInstanceRef").Value;
            IElement ECUSig = ECUSigInst.GetParents(EElementType.ECUSignal)[0];
            IElement CompuM = ECUSig.GetChilds(EElementType.ECUCoding)[0];
            IElement ECUFrm = (IElement)frame.GetParameter("ECUFrameRef").Value;
            bool simulatedPayloadTooBig = false;
            bool monitoredPayloadTooBig = false;
            
            foreach (IElement ECUFrmPDU in ECUFrm.GetChilds(EElementType.ECUAbsolutelyScheduledTiming))
            {
                int endBitPosition = 0;
                int updateBitPosition = 0;
                // End bit = PDUPosition + BitPosition + CodedBitLength, with a missing PDU value
                // taken as 0. Example: PDUPosition 64, BitPosition 100 and CodedBitLength 16 give
                // 180, which is compared with MaxFramePayload times 8, the limit in bits.
                int bitPosition = Convert.ToInt32(ECUSigInst.GetParameter("BitPosition").Value);
                int codedBitLength = Convert.ToInt32((CompuM.GetParameter("CodedBitLength").Value));
                if((ECUFrmPDU.GetParameter("PDUUpdateBitPosition").Value)!=null)
                {
                    updateBitPosition = Convert.ToInt32(ECUFrmPDU.GetParameter("PDUUpdateBitPosition").Value, this.formatProvider);
                }
                if ((ECUFrmPDU.GetParameter("PDUPosition").Value) != null)
                {
                    endBitPosition = Convert.ToInt32(ECUFrmPDU.GetParameter("PDUPosition").Value, this.formatProvider);
                }
                endBitPosition = endBitPosition + bitPosition + codedBitLength;
                switch (activeCCType)
                {
                    case ESupportedCCType.MFR4300:
                        if (endBitPosition > MFR4300Memory.MaxFramePayload * 8)
                        {
                            simulatedPayloadTooBig = true;
                        }
                        if (updateBitPosition > MFR4300Memory.MaxFramePayload * 8)
                        {
                            monitoredPayloadTooBig = true;
                        }
                        break;
                    case ESupportedCCType.MFR4302:
                        if (endBitPosition > MFR4300Memory.MaxFramePayload * 8)
                        {
                            simulatedPayloadTooBig = true;
                        }
                        if (updateBitPosition > MFR4300Memory.MaxFramePayload * 8)
                        {
                            monitoredPayloadTooBig = true;
                        }
                        break;
                    case ESupportedCCType.MFR4200:
                        if (endBitPosition > MFR4200Memory.MaxFramePayload * 8)
                        {
                            simulatedPayloadTooBig = true;
                        }
                        if (updateBitPosition > MFR4200Memory.MaxFramePayload * 8)
                        {
                            monitoredPayloadTooBig = true;
                        }
                        break;
                    case ESupportedCCType.ERay:
                        if (endBitPosition > ERayMemory.MaxFramePayload * 8)
                        {
                            simulatedPayloadTooBig = true;
                        }
                        if (updateBitPosition > ERayMemory.MaxFramePayload * 8)
                        {
                            monitoredPayloadTooBig = true;
                        }
                        break;
                    default:
                        break;
                }
                // PDUUpdateBitPosition is compared against the same bit limit on its own. Only
                // that overflow ends the loop early; an end-bit overflow lets the scan go on
                // through the remaining timings.
                if(monitoredPayloadTooBig)
                {
                    break;
                }
            }
            // At most one W199 is sent per instance, naming the HIL frame and the ECU signal,
            // whichever bound was exceeded.
            if ((simulatedPayloadTooBig) || (monitoredPayloadTooBig))
            {
                this.m_SendMessage(MessageIDList.W199_PayloadTooBigDownloadAllowed,
                   MessagePriority.Normal, this, frame.ShortName, ECUSig.ShortName);
            }
        }

        /// <summary>
        /// Reports only those signal instances of the frame that a communication task serves,
        /// meaning instances with a HIL out-port or in-port parent that itself has a
        /// HILCommunicationTask parent.
        /// </summary>
        internal void ReportSignalsOfTooBigPayloadFrame(IElement HILFrame)
        {
            IElement HILEcu = (IElement)m_torneTecNodeData.GetElements(EElementType.ECU)[0];
            ESupportedCCType activeCCType = (ESupportedCCType)(HILEcu.GetParameter("CCType").Value);
            foreach (IElement HILFrameSignal in HILFrame.GetChilds(EElementType.HILSignalInstance))
            {
                bool signalMonitored=false;
                foreach (IElement monitored in HILFrameSignal.GetParents(EElementType.HILOutPort))
                {
                    if (monitored.GetParents(EElementType.HILCommunicationTask).Count > 0)
                    {
                        signalMonitored = true;
                        break;
                    }
                }
                if(!signalMonitored)
                {
                    foreach (IElement monitored in HILFrameSignal.GetParents(EElementType.HILInPort))
                    {
                        if (monitored.GetParents(EElementType.HILCommunicationTask).Count > 0)
                        {
                            signalMonitored = true;
                            break;
                        }
                    }
                }
                if (signalMonitored)
                {
                    this.ReportSignalInstanceOfTooBigPayloadFrame(HILFrameSignal);
                }
            }
        }

        /// <summary>
        /// Returns false when any HILLPDU parent of the frame refers to an ECU LPDU whose
        /// PayloadLength exceeds MaxFramePayload for the HIL ECU's controller type. The length is
        /// compared directly, without the times 8 of the bit checks. A frame with no LPDU parents,
        /// or a CC type that is not handled, returns true.
        /// </summary>
        internal bool CheckCompatibilityOfFramePayloadLength(IElement HILFrame)
        {
            IElement HILEcu = (IElement)m_torneTecNodeData.GetElements(EElementType.ECU)[0];
            ESupportedCCType activeCCType = (ESupportedCCType)(HILEcu.GetParameter("CCType").Value);
            bool result = true;
            IList<IElement> lpdus = HILFrame.GetParents(EElementType.HILLPDU);
            foreach (IElement lpdu in lpdus)
            {
                IElement ECU_Frm = (IElement)lpdu.GetParameter("ECULPDURef").Value;
                int payloadLength = Convert.ToInt32(ECU_Frm.GetParameter("PayloadLength").Value);
                switch (activeCCType)
                {
                    case ESupportedCCType.MFR4300:
                        if (payloadLength > MFR4300Memory.MaxFramePayload)
                        {
                            result = false;
                        }
                        break;
                    case ESupportedCCType.MFR4302:
                        if (payloadLength > MFR4300Memory.MaxFramePayload)
                        {
                            result = false;
                        }
                        break;
                    case ESupportedCCType.MFR4200:
                        if (payloadLength > MFR4200Memory.MaxFramePayload)
                        {
                            result = false;
                        }
                        break;
                    case ESupportedCCType.ERay:
                        if (payloadLength > ERayMemory.MaxFramePayload)
                        {
                            result = false;
                        }
                        break;
                    default:
                        break;
                }
                if(!result)
                {
                    break;
                }
            }

           return result;
        }

        /// <summary>
        /// Decides whether the HIL signal instance with this Id already uses the ECU port in the
        /// given mode. A HIL in-port parent that refers to the port counts in both modes. HIL
        /// out-port parents count only when they refer to the port and carry the matching
        /// IsSimulated or IsMonitored flag. Example: a HIL out port on P with only IsMonitored set
        /// blocks monitoring on P but not simulating on P, while a HIL in port on P blocks both.
        /// </summary>
        private bool SignalInstanceAndPortAlreadyExistIndSPACENode(string signalInstanceId, string ECUPortId, bool IsSimulated)
        {
            bool result = false;
            IElementSuperUser HILSignalInstance = this.m_torneTecNodeData.GetElement(signalInstanceId);
            IElement ECUPort = (IElement)this.m_ECUNetworkData.GetElement(ECUPortId);
            IList<IElement> HILPorts;
            IElement ECU = ECUPort.GetParents(EElementType.ECU)[0]; 
            
            HILPorts = HILSignalInstance.GetParents(EElementType.HILInPort);
            if (HILPorts.Count > 0)
            {
                foreach (IElementSuperUser HILPort in HILPorts)
                {
                    if ((IElement)HILPort.GetParameter("ECUPortRef").Value == ECUPort)
                    {
                        result = true;
                        break;
                    }
                    else
                    {
                        // Simulating through an ECU InPort is also refused once the instance has a
                        // HIL in port that refers to a different ECU.
                        if ((IsSimulated) && (ECUPort.Type == EElementType.InPort) &&
                            ((IElement)HILPort.GetParameter("ECURef").Value != ECU))
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            if (!result)
            {
                // HIL out ports are consulted only when no HIL in port has matched.
                HILPorts = HILSignalInstance.GetParents(EElementType.HILOutPort);
                if (HILPorts.Count > 0)
                {
                    foreach (IElementSuperUser HILPort in HILPorts)
                    {
                        if (IsSimulated)
                        {
                            if (((IElement)HILPort.GetParameter("ECUPortRef").Value == ECUPort) &&
                            (Convert.ToBoolean(HILPort.GetParameter("IsSimulated").Value, this.formatProvider)))
                            {
                                result = true;
                                break;
                            }
                        }
                        else
                        {
                            if (((IElement)HILPort.GetParameter("ECUPortRef").Value == ECUPort) &&
                            (Convert.ToBoolean(HILPort.GetParameter("IsMonitored").Value, this.formatProvider)))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Frame counterpart of the signal-instance duplicate check, with the same rules applied to
        /// the HIL frame with this Id.
        /// </summary>
        private bool FrameAndPortAlreadyExistIndSPACENode(string frameId, string ECUPortId, bool IsSimulated)
        {
            bool result = false;
            IElementSuperUser HILFrame = this.m_torneTecNodeData.GetElement(frameId);
            IElement ECUPort = (IElement)this.m_ECUNetworkData.GetElement(ECUPortId);
            IList<IElement> HILPorts;
            IElement ECU = ECUPort.GetParents(EElementType.ECU)[0];

            HILPorts = HILFrame.GetParents(EElementType.HILInPort);
            if (HILPorts.Count > 0)
            {
                foreach (IElementSuperUser HILPort in HILPorts)
                {
                    if ((IElement)HILPort.GetParameter("ECUPortRef").Value == ECUPort)
                    {
                        result = true;
                        break;
                    }
                    else
                    {
                        if ((IsSimulated) && (ECUPort.Type == EElementType.InPort) &&
                            ((IElement)HILPort.GetParameter("ECURef").Value != ECU))
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            if (!result)
            {
                HILPorts = HILFrame.GetParents(EElementType.HILOutPort);
                if (HILPorts.Count > 0)
                {
                    foreach (IElementSuperUser HILPort in HILPorts)
                    {
                        if (IsSimulated)
                        {
                            if (((IElement)HILPort.GetParameter("ECUPortRef").Value == ECUPort) &&
                            (Convert.ToBoolean(HILPort.GetParameter("IsSimulated").Value, this.formatProvider)))
                            {
                                result = true;
                                break;
                            }
                        }
                        else
                        {
                            if (((IElement)HILPort.GetParameter("ECUPortRef").Value == ECUPort) &&
                            (Convert.ToBoolean(HILPort.GetParameter("IsMonitored").Value, this.formatProvider)))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Checks a task's execution window against every ECU LPDU that carries the ECU frame, one
        /// LPDU timing at a time, and stops at the first conflict. The window starts at the
        /// earliest time point for outgoing data and at the latest for incoming data, and it lasts
        /// WCET. It is compared with the frame slot widened by TimingAnalyzer margins: static
        /// frames use their own slot, dynamic frames the whole dynamic part. The cycle rules
        /// compare the base cycles and repetitions of frame and task.
        /// </summary>
        private bool AreTimingCompatible(IElementSuperUser Task, IElementSuperUser HILSignalInstance,
            IElementSuperUser ECUFrame, bool SignalInstanceIsOut,bool SignalInstanceIsStatic)
        {
            // gdStaticSlotStart is subtracted from a frame start and gdStaticSlotEnd is added to
            // it, which gives the blocked window around a slot.
            int gdStaticSlotEnd = TimingAnalyzer.FreeSpaceAfterSlot(this.gdStaticSlot, gdMacrotick);
            int gdStaticSlotStart = TimingAnalyzer.FreeSpaceBeforeSlot(this.gdStaticSlot, gdMacrotick);
            bool result = true;
            ArrayList relevantTimePointsVector = new ArrayList();
            uint signalInstanceStartTime;
            int frameBaseCycle;
            int frameCycleRepetition;
            int signalBaseCycle = (int)Task.GetParameter("BaseCycle").Value;
            int signalCycleRepetition = (int)Task.GetParameter("CycleRepetition").Value;
            uint WCET = (uint)Task.GetParameter("WCET").Value;
            // For an application task, its Offset and OffsetsVector are the time points, and its
            // WCET grows by the WCET of each child communication task. Example: WCET 100 with
            // child tasks of 20 and 30 gives 150.
            if (Task.Type == EElementType.HILApplicationTask)
            {
                relevantTimePointsVector.Add(Convert.ToUInt32(
                              ((IElement)Task).GetParameter("Offset").Value, this.formatProvider));

                IList<uint> tempVector = (IList<uint>)(((IElement)Task).GetParameter("OffsetsVector").Value);
                foreach (uint ui in tempVector)
                {
                    relevantTimePointsVector.Add(ui);
                }
                foreach (IElement HILRecvTask in Task.GetChilds(EElementType.HILCommunicationTask))
                {
                    WCET = WCET + (uint)(HILRecvTask.GetParameter("WCET").Value);
                }
            }
            else if(Task.GetParents(EElementType.HILApplicationTask).Count>0)
            {
                // For a communication task below an application task, the time points and the WCET
                // come from the parent application task only, and the task's own WCET is replaced.
                IElement snd = Task.GetParents(EElementType.HILApplicationTask)[0];
                relevantTimePointsVector.Add(Convert.ToUInt32(snd.GetParameter("Offset").Value, this.formatProvider));

                IList<uint> tempVector = (IList<uint>)(snd.GetParameter("OffsetsVector").Value);
                foreach (uint ui in tempVector)
                {
                    relevantTimePointsVector.Add(ui);
                }
                WCET = (uint)snd.GetParameter("WCET").Value;
            }
            else
            {
                // For a stand-alone task, its single Offset is the only time point.
                relevantTimePointsVector.Add(Convert.ToUInt32(
                              ((IElement)Task).GetParameter("Offset").Value, this.formatProvider));
            }
            // Sorted in ascending order, so index 0 holds the earliest time point and the last
            // index the latest; the sort works because every entry is a boxed uint.
            relevantTimePointsVector.Sort();
            // Outgoing data uses the earliest time point and incoming data the latest. Example:
            // points 300, 100 and 700 sort to 100, 300, 700, so an out signal starts at 100 and an
            // in signal at 700.
            if (SignalInstanceIsOut)
            {
                signalInstanceStartTime = (uint)relevantTimePointsVector[0];
            }
            else
            {
                signalInstanceStartTime = (uint)relevantTimePointsVector[relevantTimePointsVector.Count - 1];
            }
    
            // The loop variable walks the ECULPDU parents of the ECU frame, and each of them has
            // its own Offset, BaseCycle and CycleRepetition.
            foreach (IElement ECUFrm in ECUFrame.GetParents(EElementType.ECULPDU))
            {
                uint frameStart = Convert.ToUInt32(ECUFrm.GetParameter("Offset").Value, this.formatProvider);
                frameBaseCycle = (int)(ECUFrm.GetParameter("BaseCycle").Value);
                frameCycleRepetition = (int)(ECUFrm.GetParameter("CycleRepetition").Value);
                // The C# remainder keeps the sign of the dividend: frame base 1, task base 3 and
                // repetition 4 give -2. Only 0 triggers the same-cycle checks below. A task
                // CycleRepetition of 0 makes this modulo throw DivideByZeroException.
                int baseCycleDifference = (frameBaseCycle - signalBaseCycle) % signalCycleRepetition;

                if (SignalInstanceIsStatic)
                {
                    if (SignalInstanceIsOut)
                    {
                        // The window [start, start+WCET] must not intersect
                        // (frameStart-gdStaticSlotStart, frameStart+gdStaticSlotEnd). Example with
                        // both margins 30 and frameStart 200: start 100 with WCET 50 ends at 150,
                        // which is not past 170, so it passes. With frameStart 160, 150 > 130 and
                        // 100 < 190, which is a conflict.
                        if (signalCycleRepetition == 1)
                        {
                            if (((signalInstanceStartTime + WCET) >
                                (frameStart - gdStaticSlotStart)) &&
                            (signalInstanceStartTime < (frameStart + gdStaticSlotEnd)))
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            // Outgoing data with a repetition above 1: the frame must not start in
                            // an earlier base cycle or repeat more often than the task. When the
                            // base cycles align (difference 0), the task must finish before the
                            // frame's widened start.
                            if (frameBaseCycle < signalBaseCycle)
                            {
                                result = false;
                            }
                            else if (frameCycleRepetition < signalCycleRepetition)
                            {
                                result = false;
                            }
                            else
                            {
                                if (baseCycleDifference == 0)
                                {
                                    if (signalInstanceStartTime + WCET > (frameStart - gdStaticSlotStart))
                                    {
                                        result = false;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (signalCycleRepetition == 1)
                        {
                            if (((signalInstanceStartTime + WCET) >
                                (frameStart - gdStaticSlotStart)) && 
                                (signalInstanceStartTime < (frameStart + gdStaticSlotEnd)))
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            // Incoming data mirrors this: the frame's base cycle must not be later
                            // than the task's, and when the cycles align the task may only start
                            // after the frame's widened end.
                            if (frameBaseCycle > signalBaseCycle)
                            {
                                result = false;
                            }
                            else if (frameCycleRepetition < signalCycleRepetition)
                            {
                                result = false;
                            }
                            else
                            {
                                if (baseCycleDifference == 0)
                                {
                                    if (signalInstanceStartTime < (frameStart + gdStaticSlotEnd))
                                    {
                                        result = false;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Dynamic frames: the frame's own offset is not used in the repetition-1 test.
                    // The blocked window spans the whole dynamic part, from gdStaticPart minus the
                    // start margin to gdStaticPart plus gdDynamicPart plus the end margin.
                    if (signalCycleRepetition == 1)
                    {
                        if ((signalInstanceStartTime + WCET >
                            (gdStaticPart - gdStaticSlotStart)) && 
                            signalInstanceStartTime < (gdStaticPart + gdDynamicPart + gdStaticSlotEnd))
                        {
                            result = false;
                        }
                    }
                    else if (SignalInstanceIsOut)
                    {
                        // Outgoing data to a dynamic frame allows a frame base cycle one below the
                        // task's. Example: with task base 2, frame base 1 passes this test and
                        // frame base 0 fails.
                        if (frameBaseCycle < signalBaseCycle - 1)
                        {
                            result = false;
                        }
                        else if (frameCycleRepetition < signalCycleRepetition)
                        {
                            result = false;
                        }
                        else
                        {
                            if (baseCycleDifference == 0)
                            {
                                if (signalInstanceStartTime + WCET > (gdStaticPart - gdStaticSlotStart))
                                {
                                    result = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (frameBaseCycle > signalBaseCycle)
                        {
                            result = false;
                        }
                        else if (frameCycleRepetition < signalCycleRepetition)
                        {
                            result = false;
                        }
                    }
                }
                // With several time points, every point is tested against the frame slot window
                // again in cycles where the base cycles align. This uses the static-slot window
                // for dynamic frames as well.
                if (result && (relevantTimePointsVector.Count > 1))
                {
                    foreach (uint time in relevantTimePointsVector)
                    {
                        signalInstanceStartTime = time;
                        if(baseCycleDifference == 0)
                        {
                            if (((signalInstanceStartTime + WCET) >
                                (frameStart - gdStaticSlotStart)) &&
                            (signalInstanceStartTime < (frameStart + gdStaticSlotEnd)))
                            {
                                result = false;
                                break;
                            }
                        }
                    }
                }
                // The first LPDU timing that conflicts decides the result, and later LPDUs are not
                // examined.
                if(!result)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Takes the direction from the HIL port type (a HIL in port means incoming, anything else
        /// outgoing), and the frame kind from the ECU frame referenced by the instance's first HIL
        /// frame parent. Application tasks accept only static frames. Communication tasks of type
        /// Time, StaticDeliver or StaticFetch accept only static frames; all other types accept
        /// only non-static ones. Pairs that match go on to AreTimingCompatible.
        /// </summary>
        private bool AreSignalParametersWithTaskCompatible(IElementSuperUser signalInstance,
            IElementSuperUser task, IElementSuperUser HILPort)
        {
            bool result = true;
            bool signalIsOut;
            bool signalStatic = false;
            if (HILPort.Type == EElementType.HILInPort)
            {
                signalIsOut = false;
            }
            else
            {
                signalIsOut = true;
            }
            // Ground-state tasks are never compatible with a signal.
            if (task.Type == EElementType.HILGroundStateTask)
            {
                result = false;
            }
            else
            {
                IElementSuperUser ECUFrame =
                    (IElementSuperUser)(signalInstance.GetParents(
                    EElementType.HILFrame)[0].GetParameter("ECUFrameRef").Value);
                // Any FrameTriggeringType other than Static counts as non-static.
                if ((EFrameTriggeringType)(ECUFrame.GetParameter("FrameTriggeringType").Value)!=
                    EFrameTriggeringType.Static)
                {
                    signalStatic = false;
                }
                else
                {
                    signalStatic = true;
                }
                if (task.Type == EElementType.HILApplicationTask)
                {
                    if (!signalStatic)
                    {
                        result = false;
                    }
                    else
                    {
                        result = this.AreTimingCompatible(task, signalInstance, ECUFrame, signalIsOut, signalStatic);

                    }
                }
                else
                {
                    if (((ECommunciationTaskType)(task.GetParameter("TaskType").Value)
                        == ECommunciationTaskType.Time) ||
                        ((ECommunciationTaskType)(task.GetParameter("TaskType").Value)
                        == ECommunciationTaskType.StaticDeliver) ||
                        ((ECommunciationTaskType)(task.GetParameter("TaskType").Value) ==
                        ECommunciationTaskType.StaticFetch))
                    {
                        if (!signalStatic)
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        if (signalStatic)
                        {
                            result = false;
                        }
                    }
                    if (result)
                    {
                        result = this.AreTimingCompatible(task, signalInstance, ECUFrame, signalIsOut, signalStatic);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Applies the same rules as AreSignalParametersWithTaskCompatible to a whole HIL frame,
        /// using its ECUFrameRef directly; no signal instance is passed to the timing check.
        /// </summary>
        private bool AreFrameParametersWithTaskCompatible(IElementSuperUser frame,
            IElementSuperUser task, IElementSuperUser HILPort)
        {
            bool result = true;
            bool signalIsOut;
            bool signalStatic = false;
            IElementSuperUser ECUFrame = (IElementSuperUser)(frame.GetParameter("ECUFrameRef").Value);
            if (HILPort.Type == EElementType.HILInPort)
            {
                signalIsOut = false;
            }
            else
            {
                signalIsOut = true;
            }
            if (task.Type == EElementType.HILGroundStateTask)
            {
                result = false;
            }
            else
            {
                if ((EFrameTriggeringType)(ECUFrame.GetParameter("FrameTriggeringType").Value) !=
                    EFrameTriggeringType.Static)
                {
                    signalStatic = false;
                }
                else
                {
                    signalStatic = true;
                }
                if (task.Type == EElementType.HILApplicationTask)
                {
                    if (!signalStatic)
                    {
                        result = false;
                    }
                    else
                    {
                        result = this.AreTimingCompatible(task, null, ECUFrame, signalIsOut, signalStatic);

                    }
                }
                else
                {
                    if (((ECommunciationTaskType)(task.GetParameter("TaskType").Value) 
                        == ECommunciationTaskType.Time) ||
                        ((ECommunciationTaskType)(task.GetParameter("TaskType").Value)
                        == ECommunciationTaskType.StaticDeliver) || ((ECommunciationTaskType)(task.GetParameter("TaskType").Value) ==
                        ECommunciationTaskType.StaticFetch))
                    {
                        if (!signalStatic)
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        if (signalStatic)
                        {
                            result = false;
                        }
                    }
                    if (result)
                    {
                        result = this.AreTimingCompatible(task, null, ECUFrame, signalIsOut, signalStatic);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Two tasks overlap when their base cycles coincide modulo the smaller repetition and some
        /// pair of their time points lies within the earlier point's WCET, with the end included.
        /// Example: repetitions 4 and 2 with base cycles 1 and 3 give |1-3| % 2 = 0. Then offsets
        /// 100 and 140 with WCET1 50 overlap because 150 &gt;= 140, while offset 100 with WCET1 40
        /// against offset 150 does not, since 140 &lt; 150.
        /// </summary>
        private bool AreTasksOverlapped(IElement Task1, IElement Task2)
        {
            bool result = false;
            int Task1CycleRepetition = Convert.ToInt32(Task1.GetParameter("CycleRepetition").Value, this.formatProvider);
            int Task1BaseCycle = Convert.ToInt32(Task1.GetParameter("BaseCycle").Value, this.formatProvider);
            IList<uint> Offsets1 = new List<uint>();
            uint WCET1 = (uint)Task1.GetParameter("WCET").Value;
            int Task2CycleRepetition = Convert.ToInt32(Task2.GetParameter("CycleRepetition").Value, this.formatProvider);
            int Task2BaseCycle = Convert.ToInt32(Task2.GetParameter("BaseCycle").Value, this.formatProvider);
            IList<uint> Offsets2 = new List<uint>();
            uint WCET2 = (uint)Task2.GetParameter("WCET").Value;
            Offsets1.Add(Convert.ToUInt32(Task1.GetParameter("Offset").Value, this.formatProvider));
            if (Task1.Type == EElementType.HILApplicationTask)
            {
                IList<uint> tempVector = (IList<uint>)(Task1.GetParameter("OffsetsVector").Value);
                foreach (uint ui in tempVector)
                {
                    Offsets1.Add(ui);
                }
            }
            Offsets2.Add(Convert.ToUInt32(Task2.GetParameter("Offset").Value, this.formatProvider));
            if (Task2.Type == EElementType.HILApplicationTask)
            {
                IList<uint> tempVector = (IList<uint>)(Task2.GetParameter("OffsetsVector").Value);
                foreach (uint ui in tempVector)
                {
                    Offsets2.Add(ui);
                }
            }
            int baseCycleDifference;
            // A repetition of 0 on either side ends the test with no overlap, before the modulo
            // below could divide by zero.
            if ((Task1CycleRepetition == 0) || (Task2CycleRepetition == 0))
            {
                return result;
            }
            // The modulo uses the smaller repetition; with equal repetitions either one gives the
            // same value.
            if (Task1CycleRepetition > Task2CycleRepetition)
            {
                baseCycleDifference = Math.Abs(Task1BaseCycle - Task2BaseCycle) % Task2CycleRepetition;
            }
            else
            {
                baseCycleDifference = Math.Abs(Task1BaseCycle - Task2BaseCycle) % Task1CycleRepetition;
            }

            if (baseCycleDifference == 0)
            {
                foreach (uint addr1 in Offsets1)
                {
                    foreach (uint addr2 in Offsets2)
                    {
                        // The cross comparison is skipped when both tasks have the same Id, so
                        // comparing a task with itself does not count all of its points as
                        // overlapping.
                        if (Task1.Id.CompareTo(Task2.Id) != 0)
                        {
                            if (addr1 < addr2)
                            {
                                if ((addr1 + WCET1) >= addr2)
                                {
                                    result = true;
                                }
                            }
                            else
                            {
                                if ((addr2 + WCET2) >= addr1)
                                {
                                    result = true;
                                }
                            }
                        }
                    }
                }
                // Also detects overlaps among Task1's own time points using WCET1; equal offsets
                // are skipped, and Task2's own points are not checked. Example: an Offset or
                // OffsetsVector entry of 500 and another of 520 with WCET1 30 overlap, because 530
                // >= 520.
                foreach (uint addr1 in Offsets1)
                {
                    foreach (uint addr2 in Offsets1)
                    {
                        if (addr1 != addr2)
                        {
                            if (addr1 < addr2)
                            {
                                if ((addr1 + WCET1) >= addr2)
                                {
                                    result = true;
                                }
                            }
                            else
                            {
                                if ((addr2 + WCET1) >= addr1)
                                {
                                    result = true;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Parses a value text for a coded data type and checks that the value fits into
        /// codedBitLength bits. It returns the parsed value boxed in its own type, or null when
        /// parsing fails, the bit length is out of range for the type, the value needs more bits,
        /// or the type has no case. Float requires exactly 32 bits and Double exactly 64.
        /// NumberStyles.Float admits a sign, surrounding white space, a decimal point and an
        /// exponent in the text.
        /// </summary>
        private object CheckValueCorrectness(string value, EDataTypes dataType, uint codedBitLength)
        {
            bool result;
            object resultObject = null;
            float newVarSingle;
            double newVarDouble;
            short newVarInt16;
            ushort newVarUint16;
            int newVarInt32;
            uint newVarUint32;
            long newVarInt64;
            ulong newVarUInt64;
            long range;
            sbyte newVarSbyte;
            byte newVarByte;
            ushort range16;
            ushort checkerInt16;
            uint range32;
            uint checkerInt32;
            ulong range64;
            byte rangeByte;
            long newVarMotorolaInt64;
            long newVarMotorolaInt64Checker;
            ulong newVarMotorolaUint64;
            ulong newVarMotorolaUInt64Checker;
            switch (dataType)
            {
                case EDataTypes.Float:
                    result = Single.TryParse(value, System.Globalization.NumberStyles.Float, this.formatProvider, 
                        out newVarSingle);
                    if (codedBitLength != 32)
                    {
                        result = false;
                    }
                    if (result)
                    {
                        resultObject = newVarSingle;
                    }
                    break;
                case EDataTypes.Double:
                    result = Double.TryParse(value, System.Globalization.NumberStyles.Float, this.formatProvider, 
                        out newVarDouble);
                    if (codedBitLength != 64)
                    {
                        result = false;
                    }
                    if (result)
                    {
                        resultObject = newVarDouble;
                    }
                    break;
                // Signed check: range16 has the lowest codedBitLength-1 bits set, and a value fits
                // when keeping those bits and sign-extending gives the value back. Example for 4
                // bits: range 7; -3 & 7 = 5 and 5 | ~7 = -3, so -3 is accepted. -9 gives -1 and is
                // rejected; 8 & 7 = 0, so 8 is rejected. The valid range is -8..7.
                case EDataTypes.SInt16:
                    newVarInt16 = 0;

                    result = Int16.TryParse(value, System.Globalization.NumberStyles.Float, this.formatProvider, out newVarInt16);
                    
                    // codedBitLength is unsigned, so the <= 0 test catches exactly 0. range16 is
                    // only computed while result is still true, so a length of 0 never reaches the
                    // codedBitLength - 1 subtraction.
                    if ((codedBitLength > 16) || (codedBitLength <= 0))
                    {
                        result = false;
                    }
                    if (result)
                    {
                        range16 = Convert.ToUInt16(Math.Pow(2, codedBitLength - 1) - 1, this.formatProvider);
                        if (newVarInt16 < 0)
                        {
                            if ((decimal)(newVarInt16) !=
                                Convert.ToDecimal((newVarInt16 & range16) | (~range16), this.formatProvider))
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            if ((decimal)(newVarInt16) !=
                                Convert.ToDecimal(newVarInt16 & range16, this.formatProvider))
                            {
                                result = false;
                            }
                        }
                    }
                    if (result)
                    {
                        resultObject = newVarInt16;
                    }
                    break;
                // Same sign-extension test as the 16-bit case, with the mask cast to int. For 32
                // bits the mask is int.MaxValue, and every parsed Int32 fits.
                case EDataTypes.SInt32:
                    newVarInt32 = 0;

                    result = Int32.TryParse(value, System.Globalization.NumberStyles.Float, this.formatProvider, out newVarInt32);
                
                    if ((codedBitLength > 32) || (codedBitLength <= 0))
                    {
                        result = false;
                    }
                    if (result)
                    {
                        range32 = Convert.ToUInt32(Math.Pow(2, codedBitLength - 1) - 1, this.formatProvider);
                        if (newVarInt32 < 0)
                        {
                            if ((decimal)(newVarInt32) !=
                                Convert.ToDecimal((newVarInt32 & (int)range32) | (~(int)range32), this.formatProvider))
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            if ((decimal)(newVarInt32) !=
                                Convert.ToDecimal(newVarInt32 & (int)range32, this.formatProvider))
                            {
                                result = false;
                            }
                        }
                    }
                    if (result)
                    {
                        resultObject = newVarInt32;
                    }
                    break;
                // The 64-bit mask is built by shifting instead of with Math.Pow, because a double
                // cannot hold 2^63 - 1 exactly. For 64 bits the mask equals long.MaxValue.
                case EDataTypes.SInt64:
                    newVarInt64 = 0;

                    result = Int64.TryParse(value, System.Globalization.NumberStyles.Float, this.formatProvider, 
                        out newVarInt64);
                    if ((codedBitLength > 64) || (codedBitLength <= 0))
                    {
                        result = false;
                    }
                    if (result)
                    {
                        range = 0;
                        for (int i = 0; i < (codedBitLength - 1); i++)
                        {
                            range |= (1L << i);
                        }
                        if (newVarInt64 < 0)
                        {
                            if ((decimal)(newVarInt64) !=
                                Convert.ToDecimal((newVarInt64 & range) | ~range, this.formatProvider))
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            if ((decimal)(newVarInt64) !=
                                Convert.ToDecimal(newVarInt64 & range, this.formatProvider))
                            {
                                result = false;
                            }
                        }
                    }
                    if (result)
                    {
                        resultObject = newVarInt64;
                    }
                    break;
                // 8-bit signed variant. Example for 3 bits: the valid range is -4..3, so -5 and 4
                // are rejected.
                case EDataTypes.SInt8:
                    newVarSbyte = 0;

                    result = SByte.TryParse(value, System.Globalization.NumberStyles.Float, this.formatProvider, 
                        out newVarSbyte);
                    if ((codedBitLength > 8) || (codedBitLength <= 0))
                    {
                        result = false;
                    }
                    if (result)
                    {
                        byte rangeSbyte = Convert.ToByte(Math.Pow(2, codedBitLength - 1) - 1, this.formatProvider);
                        if (newVarSbyte < 0)
                        {
                            if ((decimal)(newVarSbyte) !=
                                Convert.ToDecimal((newVarSbyte & rangeSbyte) | (~rangeSbyte), this.formatProvider))
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            if ((decimal)(newVarSbyte) !=
                                Convert.ToDecimal(newVarSbyte & rangeSbyte, this.formatProvider))
                            {
                                result = false;
                            }
                        }
                    }
                    if (result)
                    {
                        resultObject = newVarSbyte;
                    }
                    break;
                // Unsigned check: the mask has the lowest codedBitLength bits set, and a value
                // fits when masking leaves it unchanged. Example for 10 bits: the mask is 1023;
                // 1000 passes, while 1024 & 1023 = 0, so 1024 fails.
                case EDataTypes.UInt16:
                    newVarUint16 = 0;

                    result = UInt16.TryParse(value, System.Globalization.NumberStyles.Float, this.formatProvider, 
                        out newVarUint16);


                    if ((codedBitLength > 16) || (codedBitLength <= 0))
                    {
                        result = false;
                    }
                    if (result)
                    {
                        checkerInt16 = Convert.ToUInt16(Math.Pow(2, codedBitLength) - 1, this.formatProvider);
                        if ((decimal)(newVarUint16) != Convert.ToDecimal(newVarUint16 & checkerInt16, this.formatProvider))
                        {
                            result = false;
                        }
                    }
                    if (result)
                    {
                        resultObject = newVarUint16;
                    }
                    break;
                case EDataTypes.UInt32:
                    newVarUint32 = 0;

                    result = UInt32.TryParse(value, System.Globalization.NumberStyles.Float, this.formatProvider, 
                        out newVarUint32);
                    if ((codedBitLength > 32) || (codedBitLength <= 0))
                    {
                        result = false;
                    }
                    if (result)
                    {
                        checkerInt32 = Convert.ToUInt32(Math.Pow(2, codedBitLength) - 1, this.formatProvider);
                        if ((decimal)(newVarUint32) !=
                            Convert.ToDecimal(newVarUint32 & checkerInt32, this.formatProvider))
                        {
                            result = false;
                        }
                    }
                    if (result)
                    {
                        resultObject = newVarUint32;
                    }
                    break;
                // The mask is built by shifting, as for SInt64. For 64 bits it has all bits set,
                // and every UInt64 fits.
                case EDataTypes.UInt64:
                    result = UInt64.TryParse(value, System.Globalization.NumberStyles.Float, this.formatProvider, 
                        out newVarUInt64);
                    if ((codedBitLength > 64) || (codedBitLength <= 0))
                    {
                        result = false;
                    }
                    if (result)
                    {
                        range64 = 0;
                        for (int i = 0; i < (codedBitLength); i++)
                        {
                            range64 |= (1UL << i);
                        }
                        if ((decimal)(newVarUInt64) != Convert.ToDecimal((newVarUInt64 & range64), this.formatProvider))
                        {
                            result = false;
                        }
                    }
                    if (result)
                    {
                        resultObject = newVarUInt64;
                    }
                    break;
                case EDataTypes.UInt8:
                    newVarByte = 0;

                    result = Byte.TryParse(value, System.Globalization.NumberStyles.Float, this.formatProvider, 
                        out newVarByte);
                    if ((codedBitLength > 8) || (codedBitLength <= 0))
                    {
                        result = false;
                    }
                    if (result)
                    {
                        rangeByte = Convert.ToByte(Math.Pow(2, codedBitLength) - 1, this.formatProvider);
                        if ((decimal)(newVarByte) != Convert.ToDecimal(newVarByte & rangeByte, this.formatProvider))
                        {
                            result = false;
                        }
                    }
                    if (result)
                    {
                        resultObject = newVarByte;
                    }
                    break;
                // Uses the same value test as SInt64, written as one conditional expression.
                case EDataTypes.MotorolaSigned64:
                    newVarMotorolaInt64 = 0;

                    result = Int64.TryParse(value, System.Globalization.NumberStyles.Float, this.formatProvider, 
                        out newVarMotorolaInt64);
                    if ((codedBitLength > 64) || (codedBitLength <= 0))
                    {
                        result = false;
                    }
                    if (result)
                    {
                        newVarMotorolaInt64Checker = 0;
                        for (int i = 0; i < (codedBitLength - 1); i++)
                        {
                            newVarMotorolaInt64Checker |= (1L << i);
                        }
                        if ((decimal)(newVarMotorolaInt64) !=
                            Convert.ToDecimal(newVarMotorolaInt64 < 0 ? (newVarMotorolaInt64 & newVarMotorolaInt64Checker) | ~newVarMotorolaInt64Checker : newVarMotorolaInt64 & newVarMotorolaInt64Checker, this.formatProvider))
                        {
                            result = false;
                        }
                    }
                    if (result)
                    {
                        resultObject = newVarMotorolaInt64;
                    }
                    break;
                // Uses the same mask test as UInt64.
                case EDataTypes.MotorolaUnsigned64:
                    newVarMotorolaUint64 = 0;

                    result = UInt64.TryParse(value, System.Globalization.NumberStyles.Float, this.formatProvider, 
                        out newVarMotorolaUint64);
                    if ((codedBitLength > 64) || (codedBitLength <= 0))
                    {
                        result = false;
                    }
                    if (result)
                    {
                        newVarMotorolaUInt64Checker = 0;
                        for (int i = 0; i < (codedBitLength); i++)
                        {
                            newVarMotorolaUInt64Checker |= (1UL << i);
                        }
                        if ((decimal)(newVarMotorolaUint64) !=
                            Convert.ToDecimal(newVarMotorolaUint64 & newVarMotorolaUInt64Checker, this.formatProvider))
                        {
                            result = false;
                        }
                    }
                    if (result)
                    {
                        resultObject = newVarMotorolaUint64;
                    }
                    break;
                // Any other EDataTypes value returns null, which CheckProjectDataConsistency
                // treats as an invalid value and resets to 0.
                default:
                    result = false;
                    resultObject = null;
                    break;
             
            }
            return resultObject;
        }

        private string EnumToString(object e)
        {
            System.Reflection.FieldInfo fieldInfo = e.GetType().GetField(e.ToString());

            System.ComponentModel.DescriptionAttribute[] attribute =
                (System.ComponentModel.DescriptionAttribute[])fieldInfo.GetCustomAttributes(
                typeof(System.ComponentModel.DescriptionAttribute), false);

            if (attribute.Length > 0)
            {
                return attribute[0].Description;
            }
            return e.ToString();
        }

        /// <summary>
        /// Decides whether a frame may be used, given its content type and the cluster's
        /// XCPMasterNodeId. Non-CCP content is always usable. For CCP content, simulating requires
        /// either that the port's ECU is the XCP master node (and, if the frame is already in the
        /// node data, that it has no HIL port of the same direction yet), or that no master is set
        /// and the content is pre-configured. Monitoring requires that no master is set and the
        /// content is pre-configured.
        /// </summary>
        private bool CanFrameBeUsed(IElement ECUFrame, IElement ECU, IElement ECUPort, bool ShallBeSimulated)
        {
            bool result = false;
            bool XCPMasterNodeIsAvailable = false;
            EFrameContentType frameContent;
            object XCPMasterId;
            // XCPMasterNodeId is read from the first Cluster of the node data; null means no
            // master is set.
            XCPMasterId = this.m_torneTecNodeData.GetElements(EElementType.Cluster)[0].GetParameter("XCPMasterNodeId").Value;
            frameContent = (EFrameContentType)ECUFrame.GetParameter("FrameContentType").Value;
            if ((frameContent != EFrameContentType.CCP_PRE_CONFIGURED) &&
                (frameContent != EFrameContentType.CCP_RUNTIME_CONFIGURED))
            {
                result = true;
            }
            if (!result)
            {
                if (XCPMasterId != null)
                {
                    XCPMasterNodeIsAvailable = true;
                }
                if (ShallBeSimulated)
                {
                    if(XCPMasterNodeIsAvailable)
                    {
                        uint Direction;//0 In
                        // The direction comes from the runtime type of the port: an InPort object
                        // is incoming (0), and any other type is outgoing (1).
                        if (ECUPort is InPort)
                        {
                            Direction = 0;
                        }
                        else
                        {
                            Direction = 1; //Out
                        }
                        // The ECU Id is compared with the text of XCPMasterNodeId, and a different
                        // ECU leaves result false. Example: a master Id equal to the port's ECU Id
                        // passes, any other ECU fails.
                        if (ECU.Id.Equals(XCPMasterId.ToString()))
                        {
                            // A frame that is already in the node data may gain one HIL in port
                            // and one HIL out port; a second port in the same direction is
                            // refused.
                            if (this.m_torneTecNodeData.ContainsElement(ECUFrame.Id))
                            {
                                if (Direction==0)
                                {
                                    if (this.m_torneTecNodeData.GetElement(ECUFrame.Id).GetParents(EElementType.HILInPort).Count == 0)
                                    {
                                        result = true; 
                                    }
                                }
                                else
                                {
                                    if (this.m_torneTecNodeData.GetElement(ECUFrame.Id).GetParents(EElementType.HILOutPort).Count == 0)
                                    {
                                        result = true; 
                                    }
                                }    
                            }
                            else
                            {
                                result = true;
                            }
                            
                        }
                        
                    }
                    else //XCPMaster not available
                    {
                        // With no master set, only pre-configured CCP frames can be simulated;
                        // runtime-configured ones are usable only through the master branch.
                        if (frameContent == EFrameContentType.CCP_PRE_CONFIGURED)
                        {
                            result = true;
                        }
                    }
                }
                else //Monitoring
                {
                    // Monitoring a CCP frame does not depend on the ECU or the direction, only on
                    // the master being unset and the content being pre-configured.
                    if (!XCPMasterNodeIsAvailable && (frameContent == EFrameContentType.CCP_PRE_CONFIGURED))
                    {
                        result = true;
                    }
                }

            }
            return result;
        }
    }
}
