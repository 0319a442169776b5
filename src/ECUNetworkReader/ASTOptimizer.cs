/*
 * Reduces each frame's absolutely scheduled timings to a small set of base cycle and cycle
 * repetition pairs, then writes that result back into the network data. Timings are modeled as
 * 64-entry bool lists, one entry per cycle number 0 to 63, where FillList marks every cycle that
 * matches the base cycle modulo the repetition. OptimizeASTs runs every ECUFrame through
 * OptimizePDUASTs, which unions the timing patterns (or, for an ECULPDU, intersects them) and then
 * lets CheckCR peel off covered patterns greedily, smallest repetition first. With fibexPlus the
 * frame is then replaced by one copy per resulting pair, built by the CreateInstanceOf helpers;
 * otherwise the first pair is stored on the frame itself.
 */
using System;
using System.Collections.Generic;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.ProjectManager.Interfaces;
using System.Collections;
using System.Globalization;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
    /// <summary>
    /// Holds no state; every helper works only on the lists or network data passed in by the
    /// caller.
    /// </summary>
    static class ASTOptimizer
    {
        /// <summary>
        /// Computes the cycle set of PDU and decomposes it into pairs (BC[i], CR[i]). Both out
        /// lists grow together, so index i of each forms one pair, and both stay empty when the
        /// cycle set is empty. Example: timings (0,2) and (1,4) mark cycles 0,2,4,… and 1,5,9,…; CR
        /// 2 yields (0,2) and CR 4 then yields (1,4).
        /// </summary>
        static public void OptimizePDUASTs(IElement PDU, out IList<int> BC, out IList<int> CR, IDictionary<IList<IElement>, IElementSuperUser> LPDUList)
        {
            // A fixed en-US format provider, so string parameter values parse the same way
            // regardless of the machine's culture.
            IFormatProvider culture = CultureInfo.GetCultureInfo("en-US");
            IList<bool> CommunicationSlotList = new List<bool>(64);
            BC = new List<int>();
            CR = new List<int>();
            // CreateList appends 64 false entries; the list needs this length before FillList and
            // the other helpers run, since they loop over Count.
            CreateList(CommunicationSlotList, 64u);
            ClearList(CommunicationSlotList);

            if (PDU.Type == EElementType.ECULPDU)
            {
                IList<bool> PortLayerList;
                IList<IElement> FrameTriggering;

                PortLayerList = new List<bool>(64);
                FrameTriggering = new List<IElement>();
                CreateList(PortLayerList, 64u);

                // Starts with every cycle set so that the AND step below keeps only cycles shared
                // by all child frames; with no ECUFrame child, all 64 cycles stay set.
                FillList(CommunicationSlotList, 0, 1);

                foreach (IElement ELE in PDU.GetChilds(EElementType.ECUFrame))
                {
                    // Reset for each frame so one frame's timings are not ORed into the next
                    // frame's pattern.
                    ClearList(PortLayerList);
                    // Remembered so the exclusion pass below skips frames that belong to this PDU
                    // even when they also hang under another LPDU.
                    FrameTriggering.Add(ELE);
                    foreach (IElement ELE2 in ELE.GetChilds(EElementType.ECUAbsolutelyScheduledTiming))
                    {
                        int BaseCycle;
                        int CycleRepetition;

                        BaseCycle = Convert.ToInt32(ELE2.GetParameter("BaseCycle").Value, culture);
                        CycleRepetition = Convert.ToInt32(ELE2.GetParameter("CycleRepetition").Value, culture);

                        // Several timings of one frame OR together, because FillList only sets
                        // entries and never clears them.
                        FillList(PortLayerList, BaseCycle, CycleRepetition);
                    }
                    // Intersection: a cycle survives only if every frame of this PDU is scheduled
                    // in it. A frame without timings leaves PortLayerList all false and so clears
                    // the whole set.
                    ListAndOperator(ref CommunicationSlotList, PortLayerList);
                }

                // LPDUList is enumerated directly here, so this branch requires a non-null
                // dictionary.
                foreach (IElementSuperUser ELEEnum in LPDUList.Values)
                {
                    // The PDU itself is skipped, since its own frames are already reflected in the
                    // set.
                    if (!ELEEnum.Equals(PDU))
                    {
                        foreach (IElement ELE in ELEEnum.GetChilds(EElementType.ECUFrame))
                        {
                            // Gehört die hier iterierte IPDU nicht zu den IPDUs des aktuellen Slots,
                            // so müssen die zu ihr gehörenden Kommunlayer-Slots
                            // aus den Listen des aktuellen Slots entfernt werden
                            if (!FrameTriggering.Contains(ELE))
                            {
                                ClearList(PortLayerList);
                                foreach (IElement ELE2 in ELE.GetChilds(EElementType.ECUAbsolutelyScheduledTiming))
                                {
                                    int BaseCycle;
                                    int CycleRepetition;

                                    BaseCycle = Convert.ToInt32(ELE2.GetParameter("BaseCycle").Value, culture);
                                    CycleRepetition = Convert.ToInt32(ELE2.GetParameter("CycleRepetition").Value, culture);

                                    FillList(PortLayerList, BaseCycle, CycleRepetition);
                                }

                                // Cycles used by frames of other LPDUs are taken out of this PDU's
                                // set.
                                RemoveFromList(CommunicationSlotList, PortLayerList);
                            }
                        }
                    }
                }
            }
            else
            {
                // For a non-LPDU element the cycle set is the union of its direct timings; with no
                // timing it stays empty and no pairs are produced.
                foreach (IElement ELE in PDU.GetChilds(EElementType.ECUAbsolutelyScheduledTiming))
                {
                    int BaseCycle;
                    int CycleRepetition;

                    BaseCycle = Convert.ToInt32(ELE.GetParameter("BaseCycle").Value, culture);
                    CycleRepetition = Convert.ToInt32(ELE.GetParameter("CycleRepetition").Value, culture);

                    FillList(CommunicationSlotList, BaseCycle, CycleRepetition);
                }
            }

            // Überprüfung ob der gefundene Slot mit den von der Slotliste erfüllten
            // Bedingungen überein stimmt.
            int[] CR_Array = {1, 2, 4, 8, 16, 32, 64};
            // Repetitions are tried in ascending order, so dense patterns with a small CR claim
            // cycles first and larger CRs only take what remains. CheckCR removes the claimed
            // cycles from CommunicationSlotList in place, which is why the order matters.
            foreach (int CR_IT in CR_Array)
            {
                // A false result stops the search; pairs found up to that point stay in BC and CR.
                if (!CheckCR(ref CommunicationSlotList, CR_IT, ref BC, ref CR))
                    return;
            }// FOR schleife über alle CR Werte
            return;
        }

        /// <summary>
        /// Runs the decomposition for every ECUFrame and applies it. With fibexPlus, each frame is
        /// split into one new frame per (BC, CR) pair, and the original is deleted together with
        /// its multiplexers, subframes and direct signal instances. Otherwise the frame keeps its
        /// identity, and only its BaseCycle and CycleRepetition parameters are overwritten with the
        /// first pair.
        /// </summary>
        static public void OptimizeASTs(IDataStructureSuperUser ECUNetworkData, SendMessage sendMessage, bool fibexPlus)
        {
            // Ids are collected before the main loop so that frames created by
            // CreateInstanceOfIPDU, which are ECUFrame elements too, are not processed themselves.
            IList<string> ListOfPDUs = new List<string>();

            // Erstellung einer Liste aller IPDUs
            foreach (IElement ELE in ECUNetworkData.GetElements(EElementType.ECUFrame))
            {
                ListOfPDUs.Add(ELE.Id);
            }

            IList<int> BaseCycle;
            IList<int> CycleRepetition;
            foreach (string PDUId in ListOfPDUs)
            {
                // LPDUList is passed as null; OptimizePDUASTs reads it only when the element is an
                // ECULPDU, and the ids here come from ECUFrame elements.
                OptimizePDUASTs(ECUNetworkData.GetElement(PDUId), out BaseCycle, out CycleRepetition, null);
                if (fibexPlus)
                {
                    // Erstelle neue nach der Optimierung entstehende PDUS
                    for (int i = 0; i < BaseCycle.Count; i++)
                    {
                        // Each copy is named from the id, BC and CR joined by underscores; for
                        // example, frame F with pair (1, 4) becomes F_1_4.
                        CreateInstanceOfIPDU(ECUNetworkData, ECUNetworkData.GetElement(PDUId), BaseCycle[i], CycleRepetition[i]);
                    }
                    // Entferne die ursprünglichen Kinder der IPDU, von denen jede Instanz ihre eigenen Kopien hat
                    IList<string> OldChildIds = new List<string>();
                    // Ids are gathered first and deleted afterwards, so nothing is removed while
                    // the child collections are being enumerated. Each multiplexer's subframes are
                    // listed before the multiplexer itself.
                    foreach (IElement ELE in ECUNetworkData.GetElement(PDUId).GetChilds(EElementType.ECUFrameMultiplexer))
                    {
                        foreach (IElement SubFrame in ELE.GetChilds(EElementType.ECUSubFrame))
                        {
                            OldChildIds.Add(SubFrame.Id);
                        }
                        OldChildIds.Add(ELE.Id);
                    }
                    // Only signal instances that are direct children of the frame are deleted;
                    // signal instances below subframes stay in place, and the subframe copies
                    // still link to them.
                    foreach (IElement ELE in ECUNetworkData.GetElement(PDUId).GetChilds(EElementType.ECUSignalInstance))
                    {
                        OldChildIds.Add(ELE.Id);
                    }
                    foreach (string OldChildId in OldChildIds)
                    {
                        ECUNetworkData.DeleteElement(OldChildId);
                    }
                    // Entferne die ursprüngliche IPDU
                    ECUNetworkData.DeleteElement(PDUId);
                }
                else // FIBEX 2.2.1
                {
                    // Übernehme den ersten gefundenen Wert für den Base Cycle und die Cycle Rep.
                    if (BaseCycle.Count > 0)
                    {
                        // Without fibexPlus only the first pair is kept and any further pairs are
                        // dropped; with no pairs the parameters stay unchanged.
                        ECUNetworkData.GetElement(PDUId).GetParameter("BaseCycle").Value = BaseCycle[0];
                        ECUNetworkData.GetElement(PDUId).GetParameter("CycleRepetition").Value = CycleRepetition[0];
                    }
                }
            }
        }

        /// <summary>
        /// Überprüfe ob die beiden Listen vollkommen überein stimmen.
        /// </summary>
        /// <param name="list1">Liste 1</param>
        /// <param name="list2">Liste 2</param>
        /// <returns>true, wenn die Liste identisch sind, ansonsten false.</returns>
        static private bool CompareLists(IList<bool> list1, IList<bool> list2)
        {
            bool retVal = true;
            // Loops over list1's length, so list2 must be at least as long; in this file both
            // lists have 64 entries.
            for (int i = 0; i < list1.Count; i++)
            {
                if (list1[i] != list2[i])
                {
                    retVal = false;
                    break;
                }
                else if (!retVal)
                {
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Überprüfe ob Liste2 die von Liste1 erfüllten Bedingungen überdeckt.
        /// </summary>
        /// <param name="list1">Liste 1</param>
        /// <param name="list2">Liste 2</param>
        /// <returns>true, wenn die Listen übereinstimmen ansonsten false.</returns>
        static private bool CheckListsCover(IList<bool> list1, IList<bool> list2)
        {
            bool retVal = true;
            for (int i = 0; i < list1.Count; i++)
            {
                // Only entries set in list1 are checked, so the result is true when list1's set
                // cycles are a subset of list2's. For example, pattern (1,4) is covered by a list
                // holding cycles 1,5,9,…,61 plus any others.
                if (list1[i] && list1[i] != list2[i])
                {
                    retVal = false;
                    break;
                }
                else if (!retVal)
                {
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Bildung der Schnittmenge zweier Listen.
        /// </summary>
        /// <param name="list1">Liste 1</param>
        /// <param name="list2">Liste 2</param>
        static private void ListAndOperator(ref IList<bool> list1, IList<bool> list2)
        {
            // Works over the shorter length; entries of list1 beyond it keep their value.
            int k = (list1.Count < list2.Count ? list1.Count : list2.Count);
            for (int i = 0; i < k; i++)
            {
                // Equivalent to list1[i] && list2[i]: an entry stays set only when it is set in
                // both lists.
                list1[i] = (list1[i] == list2[i] ? list1[i] : false);
            }
        }

        /// <summary>
        /// Entferne die Bedingungen der Liste 2 aus Liste 1.
        /// </summary>
        /// <param name="list1">Liste 1</param>
        /// <param name="list2">Liste 2</param>
        static private void RemoveFromList(IList<bool> list1, IList<bool> list2)
        {
            // Loops over list2's length and clears each list1 entry that list2 sets, so list1 must
            // be at least as long.
            for (int i = 0; i < list2.Count; i++)
            {
                if (list2[i])
                {
                    list1[i] = false;
                }
            }
        }

        /// <summary>
        /// Alle Bedingungen in list löschen.
        /// </summary>
        /// <param name="list">Zu löschende Liste.</param>
        static private void ClearList(IList<bool> list)
        {
            // Keeps the length unchanged, so the list can be refilled by FillList without calling
            // CreateList again.
            for (int i = 0; i < list.Count; i++)
            {
                list[i] = false;
            }
        }
        
        /// <summary>
        /// Liste initiiieren.
        /// </summary>
        /// <param name="list">Erzeugende Liste</param>
        /// <param name="BC">Gesetzter Base Cycle</param>
        /// <param name="CR">Gesetzter CR</param>
        static private void FillList(IList<bool> list, int BC, int CR)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Sets every index i congruent to BC modulo CR, including indices below BC,
                // because C#'s % gives 0 for negative multiples. BC 2, CR 4 sets 2, 6, 10, …, and
                // BC 5, CR 4 sets 1, 5, 9, …. CR 0 throws DivideByZeroException.
                if ((i - BC) % CR == 0)
                {
                    list[i] = true;
                }
            }
        }

        /// <summary>
        /// Erstelle die Liste und fülle sie mit false.
        /// </summary>
        /// <param name="list">Zu erstellende Liste.</param>
        /// <param name="size">Größe der Liste.</param>
        static private void CreateList(IList<bool> list, uint size)
        {
            // Appends rather than overwrites, so it is called once on an empty list; a second call
            // would double the length to 128.
            for (int i = 0; i < size; i++)
            {
                list.Add(false);
            }
        }

        /// <summary>
        /// Die für das angegeben CR gültigen Bedingungen überprüfen
        /// </summary>
        /// <param name="CommunicationSlotList">Liste aller Bedingungen.</param>
        /// <param name="CR">Cycle Repetition</param>
        /// <param name="outBC">Gültiger Base Cycle für das angegebenen CR.</param>
        /// <param name="outCR">Gültiger CR für das angegebenen CR.</param>
        static private bool CheckCR(ref IList<bool> CommunicationSlotList, int CR, ref IList<int> outBC, ref IList<int> outCR)
        {
            bool compareResult = false;
            IList<bool> tempCommunicationSlotList = new List<bool>(64);
            CreateList(tempCommunicationSlotList, (uint)64);
            // Tries each base cycle below CR; for CR 4 that means BC 0 to 3, the four disjoint
            // patterns that together span all 64 cycles.
            for (int BC = 0; BC < CR; BC++)
            {
                ClearList(tempCommunicationSlotList);
                FillList(tempCommunicationSlotList, BC, CR);
                // A pattern is accepted only if all its cycles are still in the slot list. For
                // example, remaining cycles 1,5,9,…,61 accept (1,4) but not (1,2), because cycle 3
                // is missing.
                if (CheckListsCover(tempCommunicationSlotList, CommunicationSlotList))
                {
                    // Removing the accepted cycles before the next BC and the next CR keeps any
                    // one cycle from being claimed by two pairs.
                    RemoveFromList(CommunicationSlotList, tempCommunicationSlotList);
                    outBC.Add(BC);
                    outCR.Add(CR);
                }
                // After an acceptance, the pattern's cycles are cleared in the slot list, so the
                // two lists differ at least at index BC. The false branch needs the remaining slot
                // list to equal the pattern exactly, and compareResult reflects only the last BC
                // tried.
                if (!CompareLists(tempCommunicationSlotList, CommunicationSlotList))
                {
                    compareResult = true;
                }
                else
                {
                    compareResult = false;
                    break;
                }
            }
            return compareResult;
        }

        /// <summary>
        /// Erstelle unter einer angegebenen IPDU eine Signal-Instanz mit angegebenem
        /// Base Cycle und CycleRepetition
        /// </summary>
        /// <param name="ECUNetworkData">Ansprechdatenstruktur der gelesenen Netzdaten.</param>
        /// <param name="oldSignalInstance">Signal-Instanz.</param>
        /// <param name="BC">Base Cycle</param>
        /// <param name="CR">CycleRepetition</param>
        static private void CreateInstanceOfSignalInstance(IDataStructureSuperUser ECUNetworkData, IElement oldSignalInstance, int BC, int CR)
        {
            IElementSuperUser newIPDValues;
            // The copy's name is the original id with BC and CR appended, matching the name the
            // caller rebuilds when it disconnects the copy from the old frame.
            string SigInstName = oldSignalInstance.Id + "_" + BC.ToString() + "_" + CR.ToString();

            newIPDValues = ECUNetworkData.CreateElement(SigInstName, EElementType.ECUSignalInstance);

            // The copy is linked to every OutPort, subframe, frame, ECU and controller parent of
            // the original. The new frame the caller linked temporarily is among the frame
            // parents, so the copy also ends up under it.
            foreach (IElement ELE in oldSignalInstance.GetParents(EElementType.OutPort))
            {
                ECUNetworkData.ConnectElements(ELE.Id, newIPDValues.Id);
            }
            foreach (IElement ELE in oldSignalInstance.GetParents(EElementType.ECUSubFrame))
            {
                ECUNetworkData.ConnectElements(ELE.Id, newIPDValues.Id);
            }
            foreach (IElement ELE in oldSignalInstance.GetParents(EElementType.ECUFrame))
            {
                ECUNetworkData.ConnectElements(ELE.Id, newIPDValues.Id);
            }
            foreach (IElement ELE in oldSignalInstance.GetParents(EElementType.ECU))
            {
                ECUNetworkData.ConnectElements(ELE.Id, newIPDValues.Id);
            }
            foreach (IElement ELE in oldSignalInstance.GetParents(EElementType.CommunicationController))
            {
                ECUNetworkData.ConnectElements(ELE.Id, newIPDValues.Id);
            }

            // Parameters are copied by id after the links are made; each id found on the original
            // is looked up on the new element.
            foreach (IParameter ELE in oldSignalInstance.GetParameters().Values)
            {
                newIPDValues.GetParameter(ELE.Id).Value = ELE.Value;
            }
        }

        /// <summary>
        /// Erstelle unter einer angegebenen IPDU einen SubFrame mit angegebenem
        /// Base Cycle und CycleRepetition
        /// </summary>
        /// <param name="ECUNetworkData">Ansprechdatenstruktur der gelesenen Netzdaten.</param>
        /// <param name="oldSubFrame">SubFrame.</param>
        /// <param name="BC">Base Cycle</param>
        /// <param name="CR">CycleRepetition</param>
        static private void CreateInstanceOfSubFrame(IDataStructureSuperUser ECUNetworkData, IElement oldSubFrame, int BC, int CR)
        {
            IElementSuperUser newSubFrame;
            string SubFrameName = oldSubFrame.Id + "_" + BC.ToString() + "_" + CR.ToString();

            newSubFrame = ECUNetworkData.CreateElement(SubFrameName, EElementType.ECUSubFrame);

            // The copy links to the original's signal instances themselves; no signal instance
            // copies are made at this level.
            foreach (IElement ELE in oldSubFrame.GetChilds(EElementType.ECUSignalInstance))
            {
                ECUNetworkData.ConnectElements(newSubFrame.Id, ELE.Id);
            }
            // The parents include both the old multiplexer and the new one the caller linked
            // temporarily, so the copy sits under both until the caller disconnects the old one.
            foreach (IElement ELE in oldSubFrame.GetParents(EElementType.ECUFrameMultiplexer))
            {
                ECUNetworkData.ConnectElements(ELE.Id, newSubFrame.Id);
            }
            foreach (IParameter ELE in oldSubFrame.GetParameters().Values)
            {
                newSubFrame.GetParameter(ELE.Id).Value = ELE.Value;
            }
        }

        /// <summary>
        /// Erstelle unter einer angegebenen IPDU einen FrameMux mit angegebenem
        /// Base Cycle und CycleRepetition
        /// </summary>
        /// <param name="ECUNetworkData">Ansprechdatenstruktur der gelesenen Netzdaten.</param>
        /// <param name="oldFrameMux">FrameMux.</param>
        /// <param name="BC">Base Cycle</param>
        /// <param name="CR">CycleRepetition</param>
        static private void CreateInstanceOfFrameMux(IDataStructureSuperUser ECUNetworkData, IElement oldFrameMux, int BC, int CR)
        {
            IElementSuperUser newFrameMux;
            IList<string> tempList = new List<string>();
            string FrameMuxName = oldFrameMux.Id + "_" + BC.ToString() + "_" + CR.ToString();

            newFrameMux = ECUNetworkData.CreateElement(FrameMuxName, EElementType.ECUFrameMultiplexer);
            // The new multiplexer is linked to the original subframes only while copying, because
            // CreateInstanceOfSubFrame connects each copy to every multiplexer parent, including
            // this one.
            foreach (IElement ELE in oldFrameMux.GetChilds(EElementType.ECUSubFrame))
            {
                ECUNetworkData.ConnectElements(newFrameMux.Id, ELE.Id);
                tempList.Add(ELE.Id);
            }
            foreach (string SubFrameId in tempList)
            {
                CreateInstanceOfSubFrame(ECUNetworkData, ECUNetworkData.GetElement(SubFrameId), BC, CR);
                // Removing the temporary link and the old multiplexer's link to the copy leaves
                // each multiplexer with only its own subframes.
                ECUNetworkData.DisconnectElements(newFrameMux.Id, SubFrameId);
                ECUNetworkData.DisconnectElements(oldFrameMux.Id, SubFrameId + "_" + BC.ToString() + "_" + CR.ToString());
            }
            tempList.Clear();
            // The old multiplexer's frame parents include the new frame the caller linked
            // temporarily, so the copy is attached there.
            foreach (IElement ELE in oldFrameMux.GetParents(EElementType.ECUFrame))
            {
                ECUNetworkData.ConnectElements(ELE.Id, newFrameMux.Id);
            }
            foreach (IParameter ELE in oldFrameMux.GetParameters().Values)
            {
                newFrameMux.GetParameter(ELE.Id).Value = ELE.Value;
            }
        }

        /// <summary>
        /// Erstelle eine IPDU mit angegebenem
        /// Base Cycle und CycleRepetition
        /// </summary>
        /// <param name="ECUNetworkData">Ansprechdatenstruktur der gelesenen Netzdaten.</param>
        /// <param name="oldIPDU">IPDU.</param>
        /// <param name="BC">Base Cycle</param>
        /// <param name="CR">CycleRepetition</param>
        static private void CreateInstanceOfIPDU(IDataStructureSuperUser ECUNetworkData, IElement oldIPDU, int BC, int CR)
        {
            IElementSuperUser newIPDU;
            IFormatProvider culture = CultureInfo.GetCultureInfo("en-US");
            // The name combines the old id, BC and CR, so each pair from OptimizePDUASTs gets its
            // own frame.
            string IPDUName = oldIPDU.Id + "_" + BC.ToString() + "_" + CR.ToString();
            IList<string> tempList = new List<string>();
            
            newIPDU = ECUNetworkData.CreateElement(IPDUName, EElementType.ECUFrame);
            foreach (IElement ELE in oldIPDU.GetChilds(EElementType.ECUFrameMultiplexer))
            {
                // Same pattern as for subframes: a temporary link lets the multiplexer copy pick
                // up the new frame as a parent; afterwards both cross links are removed.
                ECUNetworkData.ConnectElements(newIPDU.Id, ELE.Id);
                tempList.Add(ELE.Id);
            }
            foreach (string FrameMuxId in tempList)
            {
                CreateInstanceOfFrameMux(ECUNetworkData, ECUNetworkData.GetElement(FrameMuxId), BC, CR);
                ECUNetworkData.DisconnectElements(newIPDU.Id, FrameMuxId);
                ECUNetworkData.DisconnectElements(oldIPDU.Id, FrameMuxId + "_" + BC.ToString() + "_" + CR.ToString());
            }

            tempList.Clear();
            foreach (IElement ELE in oldIPDU.GetChilds(EElementType.ECUSignalInstance))
            {
                // Signal instances follow the same temporary link pattern, so each copy ends up
                // under the new frame only.
                ECUNetworkData.ConnectElements(newIPDU.Id, ELE.Id);
                tempList.Add(ELE.Id);
            }
            foreach (string SigInstId in tempList)
            {
                CreateInstanceOfSignalInstance(ECUNetworkData, ECUNetworkData.GetElement(SigInstId), BC, CR);
                ECUNetworkData.DisconnectElements(newIPDU.Id, SigInstId);
                ECUNetworkData.DisconnectElements(oldIPDU.Id, SigInstId + "_" + BC.ToString() + "_" + CR.ToString());
            }

            tempList.Clear();
            // A timing is linked, not copied, and only if all its cycles lie within the new (BC,
            // CR) pattern. For a new frame (1,4), timings (1,4) and (1,8) are linked, while (0,2)
            // is not.
            foreach (IElement ELE in oldIPDU.GetChilds(EElementType.ECUAbsolutelyScheduledTiming))
            {
                IList<bool> testList1;
                IList<bool> testList2;
                testList1 = new List<bool>();
                testList2 = new List<bool>();
                CreateList(testList1, 64u);
                FillList(testList1, BC, CR);
                CreateList(testList2, 64u);
                FillList(testList2, Convert.ToInt32(ELE.GetParameter("BaseCycle").Value, culture), Convert.ToInt32(ELE.GetParameter("CycleRepetition").Value, culture));

                if (CheckListsCover(testList2, testList1))
                {
                    ECUNetworkData.ConnectElements(newIPDU.Id, ELE.Id);
                }
                ClearList(testList1);
                ClearList(testList2);
            }
            // Parent links of these types are reproduced, so the new frame shares its LPDU,
            // channel, ECU and controller parents with the original.
            foreach (IElement ELE in oldIPDU.GetParents(EElementType.ECULPDU))
            {
                ECUNetworkData.ConnectElements(ELE.Id, newIPDU.Id);
            }
            foreach (IElement ELE in oldIPDU.GetParents(EElementType.Channel))
            {
                ECUNetworkData.ConnectElements(ELE.Id, newIPDU.Id);
            }
            foreach (IElement ELE in oldIPDU.GetParents(EElementType.ECU))
            {
                ECUNetworkData.ConnectElements(ELE.Id, newIPDU.Id);
            }
            foreach (IElement ELE in oldIPDU.GetParents(EElementType.CommunicationController))
            {
                ECUNetworkData.ConnectElements(ELE.Id, newIPDU.Id);
            }
            // Every parameter of the original is copied by id onto the new frame.
            foreach (IParameter ELE in oldIPDU.GetParameters().Values)
            {
                newIPDU.GetParameter(ELE.Id).Value = ELE.Value;
            }
            // Set after the parameter copy, which would otherwise overwrite them with the
            // original's values.
            newIPDU.GetParameter("BaseCycle").Value = BC;
            newIPDU.GetParameter("CycleRepetition").Value = CR;
        }

    }
}
