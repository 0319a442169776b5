namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using torneTec.FlexRayMM.DataManager.Interfaces;
    using torneTec.FlexRayMM.ProjectManager.Interfaces;

    #endregion

    /// <summary>
    /// Supporter class for memory configuration methods used in MicroAutoBox II
    /// </summary>
    internal static class MFR4200MemoryConfigurationSupporter
    {
        /// <summary>
        /// Maintain culture info
        /// </summary>
        private static IFormatProvider formatProvider 
            = CultureInfo.GetCultureInfo("en-US");

        #region Memory Overload Check Methods

        /// <summary>
        /// Determines if FlexRay memory is overloaded
        /// </summary>
        /// <param name="usedBuffers">Buffers used by configuration</param>
        /// <returns>True if FlexRay memory is overloaded</returns>
        private static bool IsMemoryFull(int usedBuffers)
        {
            // Strict comparison: using exactly MFR4200Memory.BuffersCount buffers still fits, and
            // only one more buffer reports an overload.
            bool returnBool = usedBuffers > MFR4200Memory.BuffersCount;
            return returnBool;
        }

        /// <summary>
        /// Assigns all buffers with same Slot Id to FlexRay buffer
        /// </summary>
        /// <param name="buffers">List of all buffers</param>
        /// <param name="slotID">SlotID to be compared to</param>
        /// <param name="bufferNumber">Actual value of configured buffers</param>
        private static void AssignSameSlotIDBuffers(
            ref IList<IElement> buffers,
            uint slotID,
            ref int bufferNumber)
        {
            // Numbers every buffer in the list that has this slot id, in list order, starting at
            // bufferNumber. It leaves bufferNumber at the next free number. A matching buffer gets
            // a number even if it already had one, so all receivers of one static slot are placed
            // as one group.
            foreach (IElement buffer in buffers)
            {
                IElement frame
                        = buffer.GetChilds(EElementType.HILLPDU)[0];
                IElement scheduleEntry
                        = (IElement)frame.GetParameter(
                        "ECULPDURef").Value;
                // The slot id is parsed with the fixed en-US format provider, so the result does
                // not depend on the thread culture. A value outside the UInt32 range makes Convert
                // throw.
                uint bufSlotId
                    = Convert.ToUInt32(
                        scheduleEntry.GetParameter(
                        MMModulesProperties.ECULPDUPartConstants.SlotId).Value,
                        formatProvider);

                if (bufSlotId == slotID)
                {
                    buffer.GetParameter(MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value
                        = bufferNumber;
                    bufferNumber = bufferNumber + 1;
                }
            }
        }

        /// <summary>
        /// Remove all buffers with same Slot Id from FlexRay buffer
        /// </summary>
        /// <param name="buffers">List of all buffers</param>
        /// <param name="slotID">SlotID to be compared to</param>
        /// <param name="bufferNumber">Actual value of configured buffers</param>
        private static void RemoveSameSlotIDBuffers(
         ref IList<IElement> buffers,
         uint slotID,
         ref int bufferNumber)
        {
            // Reverses AssignSameSlotIDBuffers for the same slot id. Each matching buffer loses
            // its number and the count drops by one per match. Calling it right after the assign,
            // with the list unchanged, restores the earlier count.
            foreach (IElement buffer in buffers)
            {
                IElement frame 
                        = buffer.GetChilds(EElementType.HILLPDU)[0];
                IElement scheduleEntry 
                        = (IElement)frame.GetParameter(
                        "ECULPDURef").Value;
                uint bufSlotId 
                    = Convert.ToUInt32(
                        scheduleEntry.GetParameter(
                        MMModulesProperties.ECULPDUPartConstants.SlotId).Value,
                        formatProvider);


                if (bufSlotId == slotID)
                {
                    buffer.GetParameter(MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value
                        = null;
                    bufferNumber = bufferNumber - 1;
                }
            }
        }

        #endregion
        #region FlexRayMemoryConfiguration

        /// <summary>
        /// Configuration of memory distribution for buffers and listener elements
        /// </summary>
        /// <param name="buffers">Input list of receiving objects</param>
        /// <param name="lastStaticSlotId">Value of last static slot id used</param>
        /// <remarks>
        /// Code containing RIP has to be ignored for some messages.
        /// This means that further priorities for message copying are calculating
        /// without priority of this messages.
        /// First step:
        /// Buffers are assigned in the ordering ${receiving static from others} > 
        /// {receiving others} > own transmiting buffers} until it is possible.
        /// Second step:
        /// If some place left, rest of buffers are copying.
        /// These buffers are with the payload elements until the memory is full and
        /// in the ordering how they are in the list.
        /// Determination of relation up to which payloadLength the buffers and which
        /// from it the listeners is placed,
        /// is this first one which doesn't fit in the memory. Next step 
        /// - return one step back, it is last one which fits into the memory.
        /// Third step:
        /// Rest of buffers are copied with payloadLength elements less or equial to determined
        /// (by the second step) fit in the memory and in ordering how they are the in the list.
        /// </remarks>
        internal static void FlexRayMemoryConfig(ref IList<IElement> buffers,
            uint lastStaticSlotId)
        {
            // Buffer numbers are handed out from 0 upwards in assignment order, so usedBuffers is
            // always the next free number. A null BufferNumber marks a buffer that got no place in
            // memory.
            bool memoryOverload = false;
            int usedBuffers = 0;
            
            ////STEP 1
            foreach(IElement buffer in buffers)
            {
                IElement frame 
                        = buffer.GetChilds(EElementType.HILLPDU)[0];
                IElement scheduleEntry 
                        = (IElement)frame.GetParameter(
                        "ECULPDURef").Value;
                uint slotID 
                    = Convert.ToUInt32(
                        scheduleEntry.GetParameter(
                        MMModulesProperties.ECULPDUPartConstants.SlotId).Value, 
                        formatProvider);

                
                ////Conditions for being a RIP
                bool isRIP
                    = (EBufferDirection)
                        buffer.GetParameter(MMModulesProperties.RuntimeBufferConstants.BufferDirection)
                        .Value == EBufferDirection.In
                            && (EFlexRayKeySlotType)frame.GetParameter(
                                MMModulesProperties.FlexRayFrameConstants.FlexRayKeyFrameType).Value
                                                    != EFlexRayKeySlotType.Null;

                
                // A RIP is an incoming buffer whose frame has a key slot type other than Null.
                if (isRIP)
                {
                    // A dynamic segment slot (above lastStaticSlotId) takes one buffer. A static
                    // slot pulls in every buffer with that slot id at once, so the group is placed
                    // or rolled back as a whole.
                    if (slotID > lastStaticSlotId)
                    {
                        buffer.GetParameter(MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value
                            = usedBuffers;
                        usedBuffers++;
                    }
                    else
                    {
                        AssignSameSlotIDBuffers(ref buffers, slotID, ref usedBuffers);
                    }

                    // On overload the step just taken is undone, so usedBuffers does not stay
                    // above the limit.
                    memoryOverload = IsMemoryFull(usedBuffers);
                    if (memoryOverload)
                    {
                        if (slotID > lastStaticSlotId)
                        {
                            ////Removing motherfucker - last inserted buffer
                            buffer.GetParameter(MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value
                                = null;
                            usedBuffers--;
                        }
                        else
                        {
                            ////Removing motherfucker - deleting last inserted buffers with same SlotId
                            RemoveSameSlotIDBuffers(ref buffers, slotID, ref usedBuffers);
                        }
                        break;
                    }
                    // Step one ends at the first RIP buffer in the list, whether or not it fitted.
                    // Later RIP buffers are handled by step two like any other buffer.
                    break;
                }
            }

            ////STEP 2
            foreach (IElement buffer in buffers)
            {
                // Only unnumbered buffers are considered here. Buffers already placed by step one,
                // or pulled in with an earlier static sibling, are skipped.
                if (buffer.GetParameter(MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value == null)
                {
                    ////First creating variables for ordering
                    IElement frame = buffer.GetChilds(EElementType.HILLPDU)[0];
                    IElement scheduleEntry = (IElement)frame.GetParameter(
                        "ECULPDURef").Value;
                    uint slotID = Convert.ToUInt32(
                        scheduleEntry.GetParameter(MMModulesProperties.ECULPDUPartConstants.SlotId).Value,
                        formatProvider);
                    EBufferDirection bufferDirection
                        = (EBufferDirection)buffer.GetParameter(MMModulesProperties.RuntimeBufferConstants.BufferDirection).Value;

                    // Transmit buffers and dynamic slots are placed one by one, and static receive
                    // buffers as a slot group.
                    if (slotID > lastStaticSlotId
                        || bufferDirection == EBufferDirection.Out)
                    {
                        ////Sending messages or slots in the dynamic segment
                        buffer.GetParameter(MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value
                            = usedBuffers;
                        usedBuffers++;
                    }
                    else
                    {
                        ////Receiving buffers in the static segment - with the same slot id
                        AssignSameSlotIDBuffers(ref buffers, slotID, ref usedBuffers);
                    }

                    memoryOverload = IsMemoryFull(usedBuffers);

                    // There is no break after an overload, so a later single buffer can still take
                    // a place that a larger static group could not fill. Example: with two places
                    // left, a group of three is rolled back and the next single buffer still gets
                    // a place.
                    if (memoryOverload)
                    {
                        if (slotID > lastStaticSlotId
                        || bufferDirection == EBufferDirection.Out)
                        {
                            ////Removing motherfucker - last inserted buffer
                            buffer.GetParameter(MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value
                                = null;
                            usedBuffers--;
                        }
                        else
                        {
                            ////Removing motherfucker - deleting last inserted buffers
                            ////with same SlotId
                            RemoveSameSlotIDBuffers(ref buffers, slotID, ref usedBuffers);
                        }
                    }                    
                }
            }
        }
        #endregion
    }
}
