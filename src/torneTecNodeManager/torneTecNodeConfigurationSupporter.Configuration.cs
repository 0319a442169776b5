/*
 * Mirrors ECU network frames into a node's HIL configuration and removes them again.
 * AssignFrameToConfiguration turns an ECU frame and port into an HIL port, an HIL frame and HIL
 * LPDU elements in m_torneTecNodeData and links them. RemoveSignalInstanceFromConfiguration and
 * RemoveFrameFromConfiguration undo this step by step, deleting a port, frame, LPDU or node once
 * nothing refers to it and recalculating WCET for the communication tasks involved. The task
 * helpers attach frames and their LPDUs to communication tasks. They keep each task's
 * "HILFrameDirection" dictionary (frame to RX, TX or TXRX) in step with the ports that contain the
 * frame. The last methods build C code strings from task parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager
{
    internal partial class torneTecNodeConfigurationSupporter : torneTec.FlexRayMM.DataManager.Interfaces.IdSPACENodeConfigurationSupporter
    {
        #region Methods
        /// <summary>
        /// Assigns an Frame to the HIL Configuration
        /// </summary>
        /// <param name="nodeId">ID of the torneTecNode</param>
        /// <param name="frameId">ID of the Frame which should be assigned</param>
        /// <param name="ECUPortId">ID of the Port which the Frame is ou</param>
        /// <param name="IsSimulated">Should the ou port be monitored or simulated?</param>
        private void AssignFrameToConfiguration(string nodeId, string frameId, string ECUPortId, bool IsSimulated)
        {
            // Im HIL Konfigurations Element;
            IElementSuperUser HILPDUInst;

            // in der ECU Konfiguration
            IElementSuperUser ECUPortInst;
            // Taken from the ECU network data. Its Id is reused as the Id of the HIL frame, which
            // is how later lookups find the HIL frame by ECUFrame.Id.
            IElementSuperUser ECUFrame;

            // Collects the HIL LPDUs that become parents of a newly created HIL frame. It is only
            // filled when the HIL frame does not exist yet.
            IList<IElementSuperUser> parents = new List<IElementSuperUser>();

            // hole den PDU aus der ECU Konfiguration
            ECUFrame = m_ECUNetworkData.GetElement(frameId);

            // wenn der PDU noch nicht in der HIL Konfiguration ist
            if(ECUFrame.GetChilds(EElementType.ECUSignalInstance).Count == 0)
            {
                // den Port aus der ECU Konfiguration holen
                ECUPortInst = m_ECUNetworkData.GetElement(ECUPortId);
                // je nach dem ob der Port outgoing oder ingoing ist
                // wird unterschiedlich konfiguriert.
                // zusätzlich macht es natürlich auch einen Unterschied 
                // ob das Signal überwacht oder simuliert werden soll
                if (ECUPortInst.Type == EElementType.InPort || !IsSimulated)
                {
                    // Reached only when the ECU frame has no ECUSignalInstance children; otherwise
                    // the whole method does nothing. Inbound ports, and outbound ports that are
                    // only monitored, both become an HILInPort under a fresh GUID.
                    HILPDUInst = m_torneTecNodeData.CreateElement(System.Guid.NewGuid().ToString(), EElementType.HILInPort);
                    ((Parameter)HILPDUInst.GetParameter("SLBlockGeneration")).Configurable = true;
                    // On the receiving side, Simulink block generation and the status port read
                    // are unlocked for the user but start switched off.
                    HILPDUInst.GetParameter("SLBlockGeneration").Value = false;    // RxSignal 
                    ((Parameter)HILPDUInst.GetParameter("ReadStatusPort")).Configurable = true;
                    HILPDUInst.GetParameter("ReadStatusPort").Value = false;
                }
                else
                {
                    // Only a simulated outbound port becomes an HILOutPort, with block generation
                    // unlocked and switched on.
                    HILPDUInst = m_torneTecNodeData.CreateElement(System.Guid.NewGuid().ToString(), EElementType.HILOutPort);
                    ((Parameter)HILPDUInst.GetParameter("SLBlockGeneration")).Configurable = true;
                    HILPDUInst.GetParameter("SLBlockGeneration").Value = true;    // TxSignal 
                }

                // dem Port die ECU Port Daten eintragen
                HILPDUInst.GetParameter("ECUPortId").Value = ECUPortInst.Id;
                // The port keeps both the ECU port Id and a direct reference to the ECU port
                // element.
                HILPDUInst.GetParameter("ECUPortRef").Value = ECUPortInst;
                // Uses the first ECU parent of the port and assumes at least one exists.
                HILPDUInst.GetParameter("ECUId").Value = ECUPortInst.GetParents(EElementType.ECU)[0].Id;
                HILPDUInst.GetParameter("ECURef").Value = ECUPortInst.GetParents(EElementType.ECU)[0];

                // IsSimulated and IsMonitored are always set to opposite values.
                HILPDUInst.GetParameter("IsSimulated").Value = IsSimulated;
                HILPDUInst.GetParameter("IsMonitored").Value = !IsSimulated;

                // The new port becomes a child of the node, so the slot search below can find its
                // frames later.
                m_torneTecNodeData.ConnectElements(nodeId, HILPDUInst.Id);                

                // Used only when the HIL frame has to be created. They carry the key slot type
                // over from a frame already configured on the same slot.
                EFlexRayKeySlotType PDUType;
                bool TYPFound;
                IElement frame;
                IElementSuperUser hilFrame;
                
                // The HIL frame shares the ECU frame's Id, so this checks whether an earlier call
                // already created it. If so it is reused in the else branch and no LPDUs are
                // created.
                if (!m_torneTecNodeData.ContainsElement(ECUFrame.Id))
                {
                    PDUType = EFlexRayKeySlotType.Null;
                    TYPFound = false;
                    // Searches the HIL frames under this node's outbound ports for one on the same
                    // slot. The break leaves only the inner loop, so a match under a later port
                    // overrides one found earlier.
                    foreach (IElement port in m_torneTecNodeData.GetElement(nodeId).GetChilds(EElementType.HILOutPort))
                    {
                        foreach (IElement existingFrame in port.GetChilds(EElementType.HILFrame))
                        {
                            frame = (IElement)existingFrame.GetParameter("ECUFrameRef").Value;
                            // Slot ids are compared as text, so "5" and "05" would not match.
                            if (ECUFrame.GetParameter("SlotId").Value.ToString().CompareTo(frame.GetParameter("SlotId").Value.ToString()) == 0)
                            {
                                TYPFound = true;
                                PDUType = (EFlexRayKeySlotType)existingFrame.GetParameter("FlexRayKeyFrameType").Value;
                                break;
                            }
                        }
                    }

                    // Created with the ECU frame's Id, which keeps the one-to-one mapping that
                    // ContainsElement relies on.
                    hilFrame = m_torneTecNodeData.CreateElement(ECUFrame.Id, EElementType.HILFrame);
                    hilFrame.GetParameter("ShortName").Value = ECUFrame.GetParameter("ShortName").Value;
                    hilFrame.GetParameter("ECUFrameId").Value = ECUFrame.Id;
                    hilFrame.GetParameter("ECUFrameRef").Value = ECUFrame;
                    if (TYPFound)
                    {
                        hilFrame.GetParameter("FlexRayKeyFrameType").Value = PDUType;
                    }
                    else
                    {
                        // With no frame on the same slot, the key slot type is derived from the
                        // ECU frame's sync and startup flags.
                        this.ConfigureFlexRayPDUType(ECUFrame, hilFrame);
                    }
                    
                    // Every ECU LPDU above the ECU frame gets an HILLPDU with the same Id. One
                    // that already exists, for example from another frame, is reused rather than
                    // created again.
                    foreach (IElement signal in ECUFrame.GetParents(EElementType.ECULPDU))
                    {
                        if (!m_torneTecNodeData.ContainsElement(signal.Id))
                        {
                            IElementSuperUser signalInst;
                            signalInst = m_torneTecNodeData.CreateElement(signal.Id, EElementType.HILLPDU);
                            signalInst.GetParameter("ShortName").Value = signal.GetParameter("ShortName").Value;
                            signalInst.GetParameter("ECULPDUId").Value = signal.Id;
                            signalInst.GetParameter("ECULPDURef").Value = signal;
                            if (TYPFound)
                            {
                                // A new LPDU takes the same key slot type as its frame, whether
                                // copied or derived.
                                signalInst.GetParameter("FlexRayKeyFrameType").Value = PDUType;
                            }
                            else
                            {
                                this.ConfigureFlexRayPDUType(ECUFrame, signalInst);
                            }
                            // Re-fetched from the node data so the list holds the stored element.
                            parents.Add(m_torneTecNodeData.GetElement(signalInst.Id));
                        }
                        else
                        {
                            parents.Add(m_torneTecNodeData.GetElement(signal.Id));
                        }
                    }
                    
                    // Connects each LPDU as a parent of the HIL frame, matching the ECU side where
                    // LPDUs sit above frames.
                    foreach (IElement parent in parents)
                    {
                        m_torneTecNodeData.ConnectElements(parent.Id, hilFrame.Id);
                    }
                    // Runs only for a newly created frame, so an existing HIL frame keeps its
                    // current parameters.
                    SetInitialFrameParameters((IElement)hilFrame, (IElement)HILPDUInst, IsSimulated, 1);
                }
                else
                {
                    hilFrame = m_torneTecNodeData.GetElement(ECUFrame.Id);
                }

                // The port is new on every call, so a new or existing HIL frame and all its LPDUs
                // are connected under it here.
                m_torneTecNodeData.ConnectElements(HILPDUInst.Id, hilFrame.Id);
                IElementSuperUser elLPDUInst;
                foreach (IElement ULPDUInst in ECUFrame.GetParents(EElementType.ECULPDU))
                {
                    // Finds the HIL LPDU by the ECU LPDU's Id. This depends on the shared Ids set
                    // up above or in the earlier call that created the frame.
                    elLPDUInst = m_torneTecNodeData.GetElement(ULPDUInst.Id);
                    m_torneTecNodeData.ConnectElements(HILPDUInst.Id, elLPDUInst.Id);
                }

                // Called for every new port, including one added to an existing frame.
                this.SetPayloadLengthManipulationProperty(hilFrame.Id, HILPDUInst.Id, true);
            }
        }

        /// <summary>
        /// Sets the key slot type: sync plus startup gives Startup, sync alone gives Sync, anything
        /// else gives Null. The type stays user-configurable only for a static slot whose
        /// FrameContentType is not Undefined. It is used for both HIL frames and HIL LPDUs.
        /// </summary>
        private void ConfigureFlexRayPDUType(IElementSuperUser ECUFrame, IElementSuperUser HILPDU)
        {
            if ((bool)ECUFrame.GetParameter("IsSyncFrame").Value && (bool)ECUFrame.GetParameter("IsStartUpFrame").Value)
            {
                HILPDU.GetParameter("FlexRayKeyFrameType").Value = EFlexRayKeySlotType.Startup;
            }
            else
            {
                if ((bool)ECUFrame.GetParameter("IsSyncFrame").Value)
                {
                    HILPDU.GetParameter("FlexRayKeyFrameType").Value = EFlexRayKeySlotType.Sync;
                }
                else
                {
                    HILPDU.GetParameter("FlexRayKeyFrameType").Value = EFlexRayKeySlotType.Null;
                }
            }
            // Reads the static slot count from the first cluster under the root. Example: with 60
            // static slots, SlotId 60 is static and SlotId 61 is dynamic, so slot 61 is never
            // configurable.
            uint StatSlotCount = Convert.ToUInt32(m_torneTecNodeData.GetRootElement().GetChilds(EElementType.Cluster)[0].GetParameter("gNumberOfStaticSlots").Value, this.formatProvider);
            uint SlotID = Convert.ToUInt32(ECUFrame.GetParameter("SlotId").Value, this.formatProvider);
            if (SlotID <= StatSlotCount)
            {
                if ((EFrameContentType)ECUFrame.GetParameter("FrameContentType").Value != EFrameContentType.Undefined)
                {
                    ((Parameter)HILPDU.GetParameter("FlexRayKeyFrameType")).Configurable = true;
                }
                else
                {
                    ((Parameter)HILPDU.GetParameter("FlexRayKeyFrameType")).Configurable = false;
                }
            }
            else
            {
                ((Parameter)HILPDU.GetParameter("FlexRayKeyFrameType")).Configurable = false;
            }
        }

        /// <summary>
        /// Removes a signal instance from one port in a fixed order. The signal is first taken out
        /// of the port's task; if the port still belongs to that task afterwards, the method stops.
        /// Otherwise the port goes, then the signal instance, frame, LPDUs and HIL signal node,
        /// each only once nothing is left under it.
        /// </summary>
        private void RemoveSignalInstanceFromConfiguration(IElementSuperUser signalInstance, IElementSuperUser HILPort)
        {
            // hier koennen eigentlich nur 0 oder 1 Tasks herauskommen da ein Signal
            // immer nur einmal in einem Port vorhanden ist
            IElement task;
            // Assumes the signal instance has at least one HILFrame parent and one HILSignal
            // parent. Only the first of each is handled.
            IElementSuperUser Frame = (IElementSuperUser)signalInstance.GetParents(EElementType.HILFrame)[0];
            IElementSuperUser aNode = (IElementSuperUser)signalInstance.GetParents(EElementType.HILSignal)[0];            

            // speicher den PDUInst
            IList<IElement> parents = new List<IElement>();
            // The LPDU parents are collected before anything is deleted, so they are still known
            // if the frame is removed below.
            foreach (IElement lpduInst in Frame.GetParents(EElementType.HILLPDU))
            {
                parents.Add(lpduInst);
            }

            // feststellen ob bei der Signal Instanz eine Task vorhanden ist
            if (HILPort.GetParents(EElementType.HILCommunicationTask).Count > 0)
            {
                // Only the first communication task above the port is considered.
                task = HILPort.GetParents(EElementType.HILCommunicationTask)[0];
            }
            else
            {
                task = null;
            }
            if (task != null)
            {
                this.RemoveSignalFromTask(task.Id, signalInstance.Id, HILPort.Id);
                // If RemoveSignalFromTask left the port in the task, the port is still in use and
                // nothing is deleted.
                if (HILPort.GetParents(EElementType.HILCommunicationTask).Contains(task))
                {
                    return;
                }
            }

            // wenn der Port noch im Datenmodell vorhanden ist und keine Task mehr dran hängt
            // wird der Port entfernt
            if (m_torneTecNodeData.ContainsElement(HILPort.Id))
            {
                EFrameDirection PortDirection;
                // The port's direction is recorded before deletion to decide which side's CRC
                // settings to reset afterwards.
                if (HILPort.Type == EElementType.HILInPort)
                {
                    PortDirection = EFrameDirection.RX;
                }
                else
                {
                    PortDirection = EFrameDirection.TX;
                }
                 
                m_torneTecNodeData.DeleteElement(HILPort.Id);

                if (PortDirection == EFrameDirection.RX)
                {                    
                    // Once the last inbound port of the frame is gone, RX CRC settings are locked
                    // and RX raw data generation is switched off; the TX branch does the same for
                    // outbound ports.
                    if (Frame.GetParents(EElementType.HILInPort).Count == 0)
                    {
                        ((Parameter)Frame.GetParameter("RXCRCAlgorithmId")).Configurable = false;
                        ((Parameter)Frame.GetParameter("RXCRCCalculationEnabled")).Configurable = false;
                        Frame.GetParameter("RXRawDataSLGeneration").Value = false;
                    }
                }
                else
                {
                    if (Frame.GetParents(EElementType.HILOutPort).Count == 0)
                    {
                        ((Parameter)Frame.GetParameter("TXCRCAlgorithmId")).Configurable = false;
                        ((Parameter)Frame.GetParameter("TXCRCCalculationEnabled")).Configurable = false;
                        Frame.GetParameter("TXRawDataSLGeneration").Value = false;
                    }
                }
            }


            // wenn keine Port Instanzen an der Signalinstanz hängen wird die Signalinstanz entfernt
            if (signalInstance.GetParents(EElementType.HILInPort).Count == 0 && signalInstance.GetParents(EElementType.HILOutPort).Count == 0)
            {
                // Guarded because the instance may already have been removed together with the
                // port.
                if (m_torneTecNodeData.ContainsElement(signalInstance.Id))
                {
                    m_torneTecNodeData.DeleteElement(signalInstance.Id);
                }
            }

            // wenn an dem HIL PDU kein Signal mehr hängt wird er entfernt
            // für alle parent Tasks muss die Belastung neu berechnet werden
            if (Frame.GetChilds(EElementType.HILSignalInstance).Count == 0)
            {
                if (m_torneTecNodeData.ContainsElement(Frame.Id))
                {
                    // While the frame is still in the model, each task holding it gets its
                    // direction entry recomputed and its WCET recalculated. Only then is the frame
                    // deleted.
                    foreach (IElement aT in Frame.GetParents(EElementType.HILCommunicationTask))
                    {
                        this.UpdateHILFrameDirection(aT, (IElement)Frame);
                        this.RecalculateWCET(aT.Id);
                    }
                    m_torneTecNodeData.DeleteElement(Frame.Id);
                }
                
                foreach (IElement parent in parents)
                {
                    // An LPDU with no HIL frame left is deleted after its tasks are recalculated.
                    // One still used by another frame stays, but its tasks are still recalculated.
                    if (parent.GetChilds(EElementType.HILFrame).Count == 0)
                    {
                        foreach (IElement aT in parent.GetParents(EElementType.HILCommunicationTask))
                        {
                            this.RecalculateWCET(aT.Id);
                        }
                        m_torneTecNodeData.DeleteElement(parent.Id);
                    }
                    else
                    {
                        foreach (IElement aT in parent.GetParents(EElementType.HILCommunicationTask))
                        {
                            this.RecalculateWCET(aT.Id);
                        }
                    }
                }            
            }
            else
            {
                // The frame still has signal instances, so only the load of its tasks is
                // recalculated.
                foreach (IElement aT in Frame.GetParents(EElementType.HILCommunicationTask))
                {
                    this.RecalculateWCET(aT.Id);
                }
            }
            // wenn der Node keine Signalinstanz mehr hat wird er entfernt
            if (aNode.GetChilds(EElementType.HILSignalInstance).Count == 0)
            {
                // The HIL signal node is deleted once its last signal instance is gone.
                if (m_torneTecNodeData.ContainsElement(aNode.Id))
                {
                    m_torneTecNodeData.DeleteElement(aNode.Id);
                }
            }
        }

        /// <summary>
        /// Removes a frame from a port, but only when the frame has no HILSignalInstance children
        /// left; otherwise nothing happens. Like the signal variant, it stops early if the port is
        /// still in its task after RemoveFrameFromTask.
        /// </summary>
        private void RemoveFrameFromConfiguration(IElementSuperUser frame, IElementSuperUser HILPort)
        {
            // Only the first communication task above the port is used.
            IElement task;

            // speicher den PDUInst
            IList<IElement> parents = new List<IElement>();
            // LPDU parents are saved before the frame may be deleted.
            foreach (IElement lpduInst in frame.GetParents(EElementType.HILLPDU))
            {
                parents.Add(lpduInst);
            }

            // wenn der Port noch in der Konfiguration ist und keine Signal Instanz mehr hat wird er enmfernt
            if (frame.GetChilds(EElementType.HILSignalInstance).Count == 0)
            {
                // feststellen ob bei der Signal Instanz eine Task vorhanden ist
                if (HILPort.GetParents(EElementType.HILCommunicationTask).Count > 0)
                {
                    task = HILPort.GetParents(EElementType.HILCommunicationTask)[0];
                }
                else
                {
                    task = null;
                }
                if (task != null)
                {
                    // Afterwards the port's task membership decides whether the port may be
                    // deleted.
                    this.RemoveFrameFromTask(task.Id, frame.Id, HILPort.Id);
                    if (HILPort.GetParents(EElementType.HILCommunicationTask).Contains(task))
                    {
                        return;
                    }
                }

                // The port is deleted only when it is no longer in the task.
                if (m_torneTecNodeData.ContainsElement(HILPort.Id))
                {
                    m_torneTecNodeData.DeleteElement(HILPort.Id);
                }

                // wenn keine Port Instanzen an der Signalinstanz hängen wird die Signalinstanz entfernt
                if (frame.GetParents(EElementType.HILInPort).Count == 0 && frame.GetParents(EElementType.HILOutPort).Count == 0)
                {
                    // The frame is deleted only when no inbound or outbound port holds it any
                    // more.
                    if (m_torneTecNodeData.ContainsElement(frame.Id))
                    {
                        m_torneTecNodeData.DeleteElement(frame.Id);
                    }
                }

                // wenn an dem HIL PDU kein Signal mehr hängt wird er entfernt
                // für alle parent Tasks muss die Belastung neu berechnet werden
                foreach (IElement parent in parents)
                {
                    // An LPDU without frames is deleted; either way its tasks' WCET is
                    // recalculated.
                    if (parent.GetChilds(EElementType.HILFrame).Count == 0)
                    {
                        foreach (IElement aT in parent.GetParents(EElementType.HILCommunicationTask))
                        {
                            this.RecalculateWCET(aT.Id);
                        }
                        m_torneTecNodeData.DeleteElement(parent.Id);
                    }
                    else
                    {
                        foreach (IElement aT in parent.GetParents(EElementType.HILCommunicationTask))
                        {
                            this.RecalculateWCET(aT.Id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the communication task to use. For an application task it looks for a child
        /// communication task with the given ShortName. If none exists, it creates a time-triggered
        /// task at an HIL port, using the application task's ECU parent and Offset, and hangs it
        /// under the application task. Any other task is returned as it is. The result can be null
        /// if CreateTask returns null.
        /// </summary>
        private IElementSuperUser GetCorrectTask(string taskName, IElementSuperUser task)
        {
            IElementSuperUser correctTask = null; 

            if (task.Type == EElementType.HILApplicationTask)
            {
                foreach (IElementSuperUser aComTask in task.GetChilds(EElementType.HILCommunicationTask))
                {
                    // There is no break, so with duplicate names the last matching child wins.
                    if (aComTask.GetParameter("ShortName").Value.ToString() == taskName)
                    {
                        correctTask = aComTask;
                    }
                }
                if (correctTask == null)
                {
                    string nodeName = task.GetParents(EElementType.ECU)[0].Id;
                    // Converts without this.formatProvider, so the current culture applies.
                    uint offset = Convert.ToUInt32(task.GetParameter("Offset").Value);
                    correctTask = (IElementSuperUser)CreateTask(nodeName, ETaskType.TaskAtHILPort, ECommunciationTaskType.Time, taskName, false, offset, false, true);
                    if (correctTask != null)
                    {
                        m_torneTecNodeData.ConnectElements(task.Id, correctTask.Id);
                    }
                }
            }
            else
            {
                // это просто обычная таска
                correctTask = task;
            }
            return correctTask;
        }

        /// <summary>
        /// Adds a frame to a task as sent. A new frame gets a TX entry, is connected to the task,
        /// and brings along each of its LPDUs the task does not yet hold. A frame already in the
        /// task changes from RX to TXRX; TX or TXRX stay as they are. A null task is ignored.
        /// </summary>
        private void AssignTxFrameToTask(IElement task, IElement HILFrame)
        {
            if (task != null)
            {
                // The dictionary keys are expected to match the task's HILFrame children: Add
                // throws for an existing key, and the indexer below throws for a missing one.
                if (!task.GetChilds(EElementType.HILFrame).Contains(HILFrame))   
                {
                    ((IDictionary<IElement, EFrameDirection>)task.GetParameter("HILFrameDirection").Value).Add(HILFrame, EFrameDirection.TX);
                    // The dictionary entry is written before the connection is made.
                    m_torneTecNodeData.ConnectElements(task.Id, HILFrame.Id);
                    foreach (IElement HILLPDUInst in HILFrame.GetParents(EElementType.HILLPDU))
                    {
                        if (!task.GetChilds(EElementType.HILLPDU).Contains(HILLPDUInst))
                        {
                            m_torneTecNodeData.ConnectElements(task.Id, HILLPDUInst.Id);
                        }
                    }
                }
                else
                {
                    // The entry is removed and added again rather than changed through the
                    // indexer.
                    if (((IDictionary<IElement, EFrameDirection>)task.GetParameter("HILFrameDirection").Value)[HILFrame] == EFrameDirection.RX)
                    {
                        ((IDictionary<IElement, EFrameDirection>)task.GetParameter("HILFrameDirection").Value).Remove(HILFrame);
                        ((IDictionary<IElement, EFrameDirection>)task.GetParameter("HILFrameDirection").Value).Add(HILFrame, EFrameDirection.TXRX);
                    }
                }                
            }
        }

        /// <summary>
        /// Mirror of AssignTxFrameToTask: a new frame starts as RX, and a TX frame becomes TXRX.
        /// </summary>
        private void AssignRxFrameToTask(IElement task, IElement HILFrame)
        {
            
            if(task != null)
            {
                if (!task.GetChilds(EElementType.HILFrame).Contains(HILFrame))
                {
                    ((IDictionary<IElement, EFrameDirection>)task.GetParameter("HILFrameDirection").Value).Add(HILFrame, EFrameDirection.RX);
                    m_torneTecNodeData.ConnectElements(task.Id, HILFrame.Id);
                    foreach (IElement HILLPDUInst in HILFrame.GetParents(EElementType.HILLPDU))
                    {
                        if (!task.GetChilds(EElementType.HILLPDU).Contains(HILLPDUInst))
                        {
                            m_torneTecNodeData.ConnectElements(task.Id, HILLPDUInst.Id);
                        }
                    }
                }
                else
                {
                    // Only TX turns into TXRX; RX and TXRX entries are left as they are.
                    if (((IDictionary<IElement, EFrameDirection>)task.GetParameter("HILFrameDirection").Value)[HILFrame] == EFrameDirection.TX)
                    {
                        ((IDictionary<IElement, EFrameDirection>)task.GetParameter("HILFrameDirection").Value).Remove(HILFrame);
                        ((IDictionary<IElement, EFrameDirection>)task.GetParameter("HILFrameDirection").Value).Add(HILFrame, EFrameDirection.TXRX);
                    }
                }                
            }
        }

        /// <summary>
        /// Recomputes the task's direction entry for a frame from the inbound and outbound ports
        /// under the task. Example: found in one inbound and one outbound port gives TXRX; found in
        /// neither leaves the frame with no entry at all.
        /// </summary>
        private void UpdateHILFrameDirection(IElement task, IElement HILFrame)
        {
            // geht alle Empfangs- und Sende-Ports der Task ab
            // und prüft ob der Frame in diesem verwendet wird, wenn ja TX,RX,TXRX
            // wird trotzdem alles durchgetestet weil der Frame sowohl im Empfangs-, als auch im Sende-Port verwendet werden kann.
            bool Tx = false;
            bool Rx = false;

            foreach (IElement StatCont in task.GetChilds(EElementType.HILInPort))
            {
                if (StatCont.GetChilds(EElementType.HILFrame).Contains(HILFrame))
                {
                    Rx = true;
                }
            }
            foreach (IElement DynCont in task.GetChilds(EElementType.HILOutPort))
            {
                if (DynCont.GetChilds(EElementType.HILFrame).Contains(HILFrame))
                {
                    Tx = true;
                }
            }

            // remove frame first
            if( ((IDictionary<IElement, EFrameDirection>)task.GetParameter("HILFrameDirection").Value).ContainsKey(HILFrame) )
            {
                ((IDictionary<IElement, EFrameDirection>)task.GetParameter("HILFrameDirection").Value).Remove(HILFrame);
            }
            
            // The old entry has already been removed, so Add cannot collide with an existing key.
            if (Rx)
            {
                if (Tx)
                {
                    ((IDictionary<IElement, EFrameDirection>)task.GetParameter("HILFrameDirection").Value).Add(HILFrame, EFrameDirection.TXRX);
                }
                else
                {
                    ((IDictionary<IElement, EFrameDirection>)task.GetParameter("HILFrameDirection").Value).Add(HILFrame, EFrameDirection.RX);
                }
            }
            else if (Tx)
            {
                ((IDictionary<IElement, EFrameDirection>)task.GetParameter("HILFrameDirection").Value).Add(HILFrame, EFrameDirection.TX);
            }
        }

        /// <summary>
        /// Counts the task's ports that still contain the frame. If none do, the frame is
        /// disconnected from the task, along with each of its LPDUs that no other frame in the task
        /// uses. The direction entry is refreshed in every case.
        /// </summary>
        private void CheckAndRemoveFrameFromTask(IElement task, IElement HILFrame)
        {
            
            int ncounter = 0;
            foreach (IElement cont in task.GetChilds(EElementType.HILInPort))
            {
                if (cont.GetChilds(EElementType.HILFrame).Contains(HILFrame))
                {
                    ncounter++;
                }
            }
            foreach (IElement cont in task.GetChilds(EElementType.HILOutPort))
            {
                if (cont.GetChilds(EElementType.HILFrame).Contains(HILFrame))
                {
                    ncounter++;
                }
            }
            
            
            
            // wenn der HILFrame in keinem Port enthalten ist wird er aus der Task entfernt
            if (ncounter == 0)
            {
                // Disconnecting the frame first means the loop below only sees the task's other
                // frames when checking LPDU use.
                m_torneTecNodeData.DisconnectElements(task.Id, HILFrame.Id);
                // auch alle ULPDUInst die kein andrer Frame im Task nutzt entfernen
                foreach (IElement HILLPDUInst in HILFrame.GetParents(EElementType.HILLPDU))
                {
                    bool hilLPDUInstUsedByOtherFrame = false;
                    foreach (IElement usedFrame in task.GetChilds(EElementType.HILFrame))
                    {
                        if (usedFrame.GetParents(EElementType.HILLPDU).Contains(HILLPDUInst))
                        {
                            hilLPDUInstUsedByOtherFrame = true;
                            break;
                        }
                    }
                    if (!hilLPDUInstUsedByOtherFrame)
                    {
                        m_torneTecNodeData.DisconnectElements(task.Id, HILLPDUInst.Id);
                    }
                }
            }

            // When no port holds the frame, this drops its direction entry.
            this.UpdateHILFrameDirection(task, HILFrame);
        }

        /// <summary>
        /// Builds a task identifier from Offset, BaseCycle and CycleRepetition, in that order.
        /// Example: Offset 2, BaseCycle 1, CycleRepetition 4 gives "dsftcom_task_at_2_1_4".
        /// </summary>
        private string GetFTComTaskCCode(IElement FTComTask)
        {
            string taskID;
            string baseCycle    = FTComTask.GetParameter("BaseCycle").Value.ToString();
            string cycleRep     = FTComTask.GetParameter("CycleRepetition").Value.ToString();
            string offset       = FTComTask.GetParameter("Offset").Value.ToString();

            taskID = "dsftcom_task_at_" + offset + "_" + baseCycle + "_" + cycleRep;
            return taskID;
        }

        /// <summary>
        /// Get the EntryCCode-strings of the SyncTasks.
        /// </summary>
        /// <param name="GST">The GenerationSettingsTask, where the synctasks are assigned to.</param>
        private void AssignSyncTaskEntryCCodeString(IElement GST)
        {
            // Takes the application tasks of the first ECU above the generation settings element.
            IList<IElement> taskCollection = GST.GetParents(EElementType.ECU)[0].GetChilds(EElementType.HILApplicationTask);
            
            // The list held by the parameter is cleared and refilled in place, so its owner sees
            // the new entries without a new assignment.
            IList<string> entryCCodeCollection = (IList<string>)GST.GetParameter("EntryCCode").Value;
            entryCCodeCollection.Clear();

            StringBuilder sb = new StringBuilder();

            foreach (IElement task in taskCollection)
            {
                // The builder is reused for each task, and setting Length to zero empties it.
                sb.Length = 0;  // erase content of sb
                if (this.ApplTaskHasOffsetVectorAndEntryOrExitCode(task))
                {
                    // Example: an application task with ShortName "T1" adds
                    // "DSFTCOM_TASKCHAIN_CNT_RESET_T1".
                    sb.Append("DSFTCOM_TASKCHAIN_CNT_RESET_");
                    sb.Append(task.ShortName);
                    entryCCodeCollection.Add(sb.ToString());
                }
            }
        }

        /// <summary>
        /// Check if the ApplTask has an OffsetVector with min one entry.
        /// </summary>
        /// <param name="applTask">ApplTask</param>
        /// <returns>Return true, when min. one offset exist.</returns>
        private bool ApplTaskHasOffsetVectorAndEntryOrExitCode(IElement applTask)
        {
            // The "as" cast yields null when the parameter is not an IList<uint>, and this is then
            // treated like an empty vector.
            IList<uint> offsetVector = applTask.GetParameter("OffsetsVector").Value as IList<uint>;

            // True only when the offset vector has at least one entry and the task has at least
            // one communication task child.
            if ((offsetVector != null) && (offsetVector.Count > 0) && 
                (applTask.GetChilds(EElementType.HILCommunicationTask).Count > 0))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike GetCorrectTask, this returns the first communication task whose ShortName matches
        /// exactly (case-sensitive) and never creates one. It returns null for a non-application
        /// task or when no name matches.
        /// </summary>
        private static IElement GetCorrectComTask(IElement applTask, String ShortName)
        {
            if (applTask.Type == EElementType.HILApplicationTask)
            {
                IList<IElement> comTasks = applTask.GetChilds(EElementType.HILCommunicationTask);
                foreach (IElement comTask in comTasks)
                {
                    if (comTask.ShortName.Equals(ShortName))
                    {
                        return comTask;
                    }
                }
            }

            return null;
        }

        #endregion

    }

    
}
