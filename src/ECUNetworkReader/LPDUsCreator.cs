/*
 * Builds LPDU elements in the network data model from frames and their absolutely scheduled
 * timings (ASTs). Frames are grouped by SlotId, and each slot is handled on its own. Every AST of
 * the slot is spread over the 64 cycles it runs in. Cycles whose AST sets match, meaning the same
 * frames at the same positions, are merged into one GUID-named template LPDU. That template is
 * linked to the ASTs, their frames and the frames' ports. Slot, offset, dynamic flag and payload
 * length are then set on each template, ASTOptimizer supplies base cycle and repetition pairs, one
 * named copy is created per pair, and the templates are deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
    /// <summary>
    /// Contains the methods to create LPDUs and their instances.
    /// </summary>
    internal static class LPDUsCreator
    {
        /// <summary>
        /// IPDU parameters will be read.
        /// </summary>
        /// <param name="AST">IPDU.</param>
        /// <param name="IPDUPayloadLength">Payload length in byte.</param>
        /// <param name="IPDUUpdateBitPosition">Update bit position in bit.</param>
        /// <param name="IPDUStartBitPosition">Start bit position in bit.</param>
        private static void GetIPDUParameters(IElement AST, out int IPDUPayloadLength, out int IPDUUpdateBitPosition, out int IPDUStartBitPosition)
        {
            // en-US is used so that numeric parameter values stored as strings are parsed the same
            // way whatever the current thread culture is.
            IFormatProvider ifpCultureInfo = System.Globalization.CultureInfo.GetCultureInfo("en-US");
            IPDUUpdateBitPosition = 0;
            IPDUStartBitPosition = 0;
            IPDUPayloadLength = 0;

            // A null parameter value leaves the matching output at 0, so an AST without positions
            // is treated as starting at bit 0.
            if (AST.GetParameter("PDUUpdateBitPosition").Value != null)
            {
                IPDUUpdateBitPosition = Convert.ToInt32(AST.GetParameter("PDUUpdateBitPosition").Value, ifpCultureInfo);
            }
            if (AST.GetParameter("PDUPosition").Value != null)
            {
                IPDUStartBitPosition = Convert.ToInt32(AST.GetParameter("PDUPosition").Value, ifpCultureInfo);
            }
            // The payload length is taken from the first frame parent of the AST, so the AST must
            // have at least one frame parent.
            if (AST.GetParents(EElementType.ECUFrame)[0].GetParameter("PayloadLength").Value != null)
            {
                IPDUPayloadLength = Convert.ToInt32(AST.GetParents(EElementType.ECUFrame)[0].GetParameter("PayloadLength").Value, ifpCultureInfo);
            }
        }

        /// <summary>
        /// Initializes the list with a specific size.
        /// </summary>
        /// <param name="list">The list to initialize.</param>
        /// <param name="size">Size elements in the list.</param>
        private static void CreateEmptyList(IList<IList<IElement>> list, uint size)
        {
            // Clearing first and then adding nulls makes the list usable as a fixed array indexed
            // by cycle number, with null meaning no AST runs in that cycle.
            list.Clear();
            for (int i = 0; i < size; i++)
            {
                list.Add(null);
            }
        }

        /// <summary>
        /// Compares whether the two ASTlists are the same .
        /// </summary>
        /// <param name="AST1List">ASTList one.</param>
        /// <param name="AST2List">ASTList two.</param>
        /// <returns>Returns true if the ASTlists are the same; false otherwise.</returns>
        private static bool CompareASTLists(IList<IElement> AST1List, IList<IElement> AST2List)
        {
            bool success = true;
            int updateBitPosition1, updateBitPosition2, bitPosition1, bitPosition2, length1, length2;
            bool found = false;

            // A null list never matches anything. Lists of different length never match, even if
            // one only repeats entries of the other.
            if ((AST1List == null) || (AST2List == null))
            {
                success = false;
            }
            else
            {
                if (AST1List.Count != AST2List.Count)
                {
                    success = false;
                }
            }

            if (success)
            {
                IElement ipdu1, ipdu2;
                foreach (IElement AST1 in AST1List)
                {
                    // For each AST in the first list, a partner is searched in the second list
                    // that belongs to the same frame and has equal update bit position and start
                    // position. Payload length is read but not compared.
                    ipdu1 = AST1.GetParents(EElementType.ECUFrame)[0];
                    GetIPDUParameters(AST1, out length1, out updateBitPosition1, out bitPosition1);
                    foreach (IElement AST2 in AST2List)
                    {
                        ipdu2 = AST2.GetParents(EElementType.ECUFrame)[0];
                        if (ipdu1 == ipdu2)
                        {
                            GetIPDUParameters(AST2, out length2, out updateBitPosition2, out bitPosition2);
                            if ((updateBitPosition1 == updateBitPosition2) && (bitPosition1 == bitPosition2))
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                    // One AST without a partner ends the search with false. Otherwise found is
                    // reset before the next AST is checked. Two empty lists of equal count return
                    // true, because the loop body never runs.
                    if (!found)
                    {
                        success = false;
                        break;
                    }
                    else
                    {
                        success = true;
                        found = false;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Connects the LPDU with the respective IPDUs.
        /// </summary>
        /// <param name="LPDU">The LPDU to be connected.</param>
        /// <param name="ASTList">The list of ASTs connected to LPDU.</param>
        /// <param name="ECUNetworkData">The internal data.</param>
        private static void ConnectLPDUwithASTandIPDU(IElementSuperUser LPDU, IList<IElement> ASTList, IDataStructureSuperUser ECUNetworkData)
        {
            IElement AST, parentIPDU;
            for (int i = 0; i < ASTList.Count; i++)
            {
                AST = ASTList[i];
                // Each link is made only if it is not already present, so this method can be
                // called again for a merged cycle list without adding the same link twice.
                if (!LPDU.GetChilds(EElementType.ECUAbsolutelyScheduledTiming).Contains(AST))
                {
                    ECUNetworkData.ConnectElements(LPDU.Id, AST.Id);
                }

                // Port links are copied only at the moment a frame is first attached to the LPDU.
                // A frame that is already a child adds no new ports.
                parentIPDU = AST.GetParents(EElementType.ECUFrame)[0];
                if (!LPDU.GetChilds(EElementType.ECUFrame).Contains(parentIPDU))
                {
                    ECUNetworkData.ConnectElements(LPDU.Id, parentIPDU.Id);

                    // OutPort parents of the frame become OutPort parents of the LPDU, and InPort
                    // parents likewise, so the LPDU sits in the same channel and cluster positions
                    // as its frames.
                    foreach (IElement Channel in parentIPDU.GetParents(EElementType.OutPort))
                    {
                        if (!LPDU.GetParents(EElementType.OutPort).Contains(Channel))
                        {
                            ECUNetworkData.ConnectElements(Channel.Id, LPDU.Id);
                        }
                    }
                    foreach (IElement Cluster in parentIPDU.GetParents(EElementType.InPort))
                    {
                        if (!LPDU.GetParents(EElementType.InPort).Contains(Cluster))
                        {
                            ECUNetworkData.ConnectElements(Cluster.Id, LPDU.Id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the LPDU for the given AST List.
        /// </summary>
        /// <param name="ASTList">The list of ASTs connected to LPDU.</param>
        /// <param name="ECUNetworkData">The internal data.</param>
        /// <returns>Returns an LPDU.</returns>
        private static IElementSuperUser CreateLPDU(IList<IElement> ASTList, IDataStructureSuperUser ECUNetworkData)
        {
            // A GUID is used as the id because this LPDU is only a template. CreateLPDUs deletes
            // it once its named instances exist.
            IElementSuperUser LPDU = ECUNetworkData.CreateElement(Guid.NewGuid().ToString(), EElementType.ECULPDU);
            ConnectLPDUwithASTandIPDU(LPDU, ASTList, ECUNetworkData);

            return LPDU;
        }

        /// <summary>
        /// Creates an instance of the LPDU according the base cycle and cycle repetition.
        /// </summary>
        /// <param name="ECUNetworkData">The internal data.</param>
        /// <param name="oldLPDU">The LPDU serving as a template for the new LPDU.</param>
        /// <param name="BC">Base cycle.</param>
        /// <param name="CR">Cycle repetition.</param>
        private static void CreateInstanceOfLPDU(IDataStructureSuperUser ECUNetworkData, IElement oldLPDU, int BC, int CR)
        {
            IFormatProvider ifpCultureInfo = System.Globalization.CultureInfo.GetCultureInfo("en-US");
            IElementSuperUser newLPDU;
            // The slot id is read from the template, so CreateLPDUs must have set SlotId before
            // this is called.
            uint slotId = Convert.ToUInt32(oldLPDU.GetParameter("SlotId").Value, ifpCultureInfo);
            // For example, slot 5, base cycle 1 and repetition 4 give the name "LPDU_5_1_4". This
            // name is also used as the element id.
            string name = "LPDU_" + slotId + "_" + BC + "_" + CR;

            newLPDU = ECUNetworkData.CreateElement(name, EElementType.ECULPDU);

            foreach (IElement AST in oldLPDU.GetChilds(EElementType.ECUAbsolutelyScheduledTiming))
            {
                ECUNetworkData.ConnectElements(newLPDU.Id, AST.Id);
            }
            foreach (IElement IPDU in oldLPDU.GetChilds(EElementType.ECUFrame))
            {
                ECUNetworkData.ConnectElements(newLPDU.Id, IPDU.Id);
            }
            foreach (IElement Channel in oldLPDU.GetParents(EElementType.OutPort))
            {
                ECUNetworkData.ConnectElements(Channel.Id, newLPDU.Id);
            }
            foreach (IElement Cluster in oldLPDU.GetParents(EElementType.InPort))
            {
                ECUNetworkData.ConnectElements(Cluster.Id, newLPDU.Id);
            }
            // Copying every parameter by id requires the new LPDU to hold parameters with the same
            // ids as the template.
            foreach (IParameter param in oldLPDU.GetParameters().Values)
            {
                newLPDU.GetParameter(param.Id).Value = param.Value;
            }

            // These three values are set after the copy loop, because otherwise the values copied
            // from the template would overwrite them.
            newLPDU.GetParameter("ShortName").Value = name;
            newLPDU.GetParameter("BaseCycle").Value = BC;
            newLPDU.GetParameter("CycleRepetition").Value = CR;
        }

        /// <summary>
        /// Creates the LPDUs for ECUNetworkData.
        /// </summary>
        /// <param name="ECUNetworkData">The internal data.</param>
        public static void CreateLPDUs(IDataStructureSuperUser ECUNetworkData)
        {
            IFormatProvider ifpCultureInfo = System.Globalization.CultureInfo.GetCultureInfo("en-US");
            // Despite its name, each list in this dictionary holds the frames of one SlotId, not
            // ASTs.
            IDictionary<int, IList<IElement>> ASTListsForSlotId = new Dictionary<int, IList<IElement>>();
            IList<IList<IElement>> temporaryASTLists = new List<IList<IElement>>();
            IList<IElement> ASTLists;
            // Keyed by list reference: each key is the cycle list an LPDU was first created from,
            // and it acts as that LPDU's template for comparison.
            IDictionary<IList<IElement>, IElementSuperUser> createdLPDUs = new Dictionary<IList<IElement>, IElementSuperUser>();
            int slotId;

            //LPDU is ProtocolDataUnit + transmission time = AST + IPDU + FCB.

            //collect IPDUs by SlotId
            //sort IPDUs of the same SlotId to a list
            foreach (IElement IPDU in ECUNetworkData.GetElements(EElementType.ECUFrame))
            {
                slotId = Convert.ToInt32(IPDU.GetParameter("SlotId").Value, ifpCultureInfo);
                if (!ASTListsForSlotId.TryGetValue(slotId, out ASTLists))
                {
                    ASTLists = new List<IElement>();
                    ASTListsForSlotId.Add(slotId, ASTLists);
                }
                // The same frame is stored only once per slot.
                if (!ASTLists.Contains(IPDU))
                {
                    ASTLists.Add(IPDU);
                }
            }

            //sort all ASTs with same slotId, cycle and repetition to one list
            CreateEmptyList(temporaryASTLists, 64);
            // Everything from here to the end of the loop runs once per slot, and the shared lists
            // are reset at the end so the next slot starts empty.
            foreach (int SlotId in ASTListsForSlotId.Keys)
            {
                ASTListsForSlotId.TryGetValue(SlotId, out ASTLists);

                foreach (IElement IPDU in ASTLists)
                {
                    foreach (IElement AST in IPDU.GetChilds(EElementType.ECUAbsolutelyScheduledTiming))
                    {
                        int IPDUBaseCycle = Convert.ToInt32(AST.GetParameter("BaseCycle").Value, ifpCultureInfo);
                        int IPDUCycleRep = Convert.ToInt32(AST.GetParameter("CycleRepetition").Value, ifpCultureInfo);

                        for (int BCOfList = 0; BCOfList < 64; BCOfList++)
                        {
                            // An AST is placed in every cycle that lies a whole number of
                            // repetitions from its base cycle. For example, base 1 and repetition
                            // 4 put it in cycles 1, 5, 9 and so on up to 61, which is 16 cycles.
                            // Cycles below the base give a negative nonzero remainder and are
                            // skipped. A repetition of 0 raises DivideByZeroException.
                            if ((BCOfList - IPDUBaseCycle) % IPDUCycleRep == 0)
                            {
                                if (temporaryASTLists[BCOfList] == null)
                                {
                                    temporaryASTLists[BCOfList] = new List<IElement>();
                                }

                                temporaryASTLists[BCOfList].Add(AST);
                            }
                        }
                    }
                }

                //sort similar ASTLists to one!
                //create instances of LPDUs

                //search for ASTLists
                for (int i = 0; i < 63; i++)
                {
                    // Only the first used cycle creates an LPDU here. The loop below then matches
                    // or creates LPDUs for the rest.
                    if (temporaryASTLists[i] != null)
                    {
                        // If this first list is at an index above 0, the loop below compares it
                        // with itself. It matches, and reconnecting it adds nothing.
                        createdLPDUs.Add(temporaryASTLists[i], CreateLPDU(temporaryASTLists[i], ECUNetworkData));
                        break;
                    }
                }
                // The flag starts as true for each cycle and is cleared only when an existing
                // template matches.
                bool createsLPDU = true;
                //sort ASTLists
                for (int i = 1; i < 64; i++)
                {
                    if (temporaryASTLists[i] != null)
                    {
                        foreach (IList<IElement> createdLPDUTemplate in createdLPDUs.Keys)
                        {
                            // A matching cycle reuses that template's LPDU. Its ASTs are connected
                            // to it, so one LPDU collects every AST that runs in all cycles with
                            // the same layout.
                            if (CompareASTLists(createdLPDUTemplate, temporaryASTLists[i]))
                            {
                                ConnectLPDUwithASTandIPDU(createdLPDUs[createdLPDUTemplate], temporaryASTLists[i], ECUNetworkData);
                                createsLPDU = false;
                                break;
                            }
                        }
                        if (createsLPDU)
                        {
                            createdLPDUs.Add(temporaryASTLists[i], CreateLPDU(temporaryASTLists[i], ECUNetworkData));
                        }
                        // The flag is reset here so the next cycle starts by assuming that no
                        // template matches.
                        createsLPDU = true;
                    }
                }

                //get parameters and create instances
                foreach (IElement LPDU in createdLPDUs.Values)
                {
                    // Slot, offset and triggering type are taken from the frame of the LPDU's
                    // first AST. All frames in the LPDU share the slot, because it was built from
                    // one slot group.
                    IElement IPDU = LPDU.GetChilds(EElementType.ECUAbsolutelyScheduledTiming)[0].GetParents(EElementType.ECUFrame)[0];
                    LPDU.GetParameter("SlotId").Value = IPDU.GetParameter("SlotId").Value;
                    LPDU.GetParameter("Offset").Value = IPDU.GetParameter("Offset").Value;
                    // Any triggering type other than Static marks the LPDU as a dynamic FlexRay
                    // frame.
                    if ((EFrameTriggeringType)IPDU.GetParameter("FrameTriggeringType").Value == EFrameTriggeringType.Static)
                    {
                        LPDU.GetParameter("IsDynamicFlexRayFrame").Value = false;
                    }
                    else
                    {
                        LPDU.GetParameter("IsDynamicFlexRayFrame").Value = true;
                    }
                    // The maximum is kept in bits over all ASTs of the LPDU. It is the larger of
                    // the position-plus-length end and the update bit position.
                    int maxIPDULength = 0;
                    int updateBitPosition, bitPosition, length;
                    foreach (IElement AST in LPDU.GetChilds(EElementType.ECUAbsolutelyScheduledTiming))
                    {
                        GetIPDUParameters(AST, out length, out updateBitPosition, out bitPosition);
                        if (maxIPDULength < Math.Max((bitPosition * 8 + length * 8), updateBitPosition))
                        {
                            maxIPDULength = Math.Max((bitPosition * 8 + length * 8), updateBitPosition);
                        }
                    }
                    // For example, position 2, length 4 and update bit 40 give max(16 + 32, 40) =
                    // 48 bits, so the payload is ceil(48 / 8) = 6 bytes. A partial byte rounds up.
                    LPDU.GetParameter("PayloadLength").Value = Convert.ToUInt32(Math.Ceiling(maxIPDULength / (double)8));

                    //get the differences
                    IList<int> listBaseCycle;
                    IList<int> listCycleRepetition;
                    // OptimizePDUASTs returns the base cycles and repetitions for the instances.
                    // The loop below reads both lists with the same index, so they must be paired
                    // by position.
                    ASTOptimizer.OptimizePDUASTs(LPDU, out listBaseCycle, out listCycleRepetition, createdLPDUs);

                    //create instances
                    for (int i = 0; i < listBaseCycle.Count; i++)
                    {
                        // Each instance copies the template's links and parameters, which is why
                        // the templates are deleted only after this loop has finished for all of
                        // them.
                        CreateInstanceOfLPDU(ECUNetworkData, LPDU, listBaseCycle[i], listCycleRepetition[i]);
                    }
                }

                //delete old lpdus
                foreach (IElement LPDU in createdLPDUs.Values)
                {
                    // Only the GUID-named templates are removed. The named instances built from
                    // them remain in the data.
                    ECUNetworkData.DeleteElement(LPDU.Id);
                }

                // The templates are cleared so that the next slot does not compare its cycles
                // against or reuse this slot's LPDUs.
                createdLPDUs.Clear();
                CreateEmptyList(temporaryASTLists, 64);
            }
        }
    }
}
