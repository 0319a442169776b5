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
    internal static class ERayMemoryConfigurationSupporter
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
        /// <param name="usedMemory">Memory used by configuration</param>
        /// <param name="usedBuffers">Buffers used by configuration</param>
        /// <returns>True if FlexRay memory is overloaded</returns>
        private static bool MemoryOverload(
            int usedMemory, int usedBuffers)
        {
            bool returnBool;

            int buffCount = ERayMemory.BuffersCount;

            // Both limits are inclusive. A configuration that uses exactly BuffersCount buffers or
            // exactly FlexRayMemorySize passes, and one more of either is an overload.
            returnBool = (usedBuffers > buffCount
                            || usedMemory > ERayMemory.FlexRayMemorySize);

            return returnBool;
        }

        /// <summary>
        /// Calculates memory used by one message
        /// </summary>
        /// <param name="payloadLength">PayloadLength of a message</param>
        /// <returns>Value of memory used by one message in FlexRay RAM</returns>
        private static int CalculateMemoryUsedByFrame(
            int payloadLength)
        {
            // The overhead is converted with the en-US provider, so a text value parses the same
            // under any machine culture. The sum is then padded up to a multiple of 4 below.
            int memrequirement = 2 * payloadLength
                + Convert.ToInt32(
                    ERayMemory.FrameOverheadInMemory, formatProvider);

            //// Counting still unallocated memory between two overhead structures
            int tmpMemrequirement = 4 - ((memrequirement) % 4);
            // If the sum is 22, 4 - 2 = 2 is added and 24 is returned. If the sum is 24, 4 - 0 = 4
            // is skipped and 24 stays unchanged.
            if (tmpMemrequirement < 4)
            {
                memrequirement += tmpMemrequirement;
            }

            return memrequirement;
        }

        /// <summary>
        /// Assigns all buffers with same Slot Id to FlexRay buffer
        /// </summary>
        /// <param name="buffers">List of all buffers</param>
        /// <param name="slotID">SlotID to be compared to</param>
        /// <param name="bufferNumber">Actual value of configured buffers</param>
        /// <param name="usedMemory">Actual value of used memory storage</param>
        private static void AssignSameSlotIDBuffers(
            ref IList<IElement> buffers,
            uint slotID,
            ref int bufferNumber,
            ref int usedMemory)
        {
            // Every buffer in the list is read, not just the matching ones. Each one therefore
            // needs a first HILLPDU child whose ECULPDURef carries a convertible slot id, and a
            // convertible payload length.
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
                        MMModulesProperties.ECULPDUPartConstants
                                                 .SlotId).Value,
                        formatProvider);

                int payloadLength
                    = Convert.ToInt32(
                        buffer.GetParameter(
                        MMModulesProperties.ERayBufferConstants.PayloadLength).Value,
                        formatProvider);

                // Matching buffers get consecutive numbers starting at the incoming bufferNumber,
                // in list order. The buffer that triggered the call is in the list, so it is
                // numbered here too. A number already on a matching buffer is overwritten.
                if (bufSlotId == slotID)
                {
                    buffer.GetParameter(MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value
                        = bufferNumber;
                    bufferNumber = bufferNumber + 1;
                    usedMemory = usedMemory + CalculateMemoryUsedByFrame(payloadLength);
                }
            }
        }

        /// <summary>
        /// Remove all buffers with same Slot Id from FlexRay buffer
        /// </summary>
        /// <param name="buffers">List of all buffers</param>
        /// <param name="slotID">SlotID to be compared to</param>
        /// <param name="bufferNumber">Actual value of configured buffers</param>
        /// <param name="usedMemory">Actual value of used memory storage</param>
        private static void RemoveSameSlotIDBuffers(
           ref IList<IElement> buffers,
           uint slotID,
           ref int bufferNumber,
           ref int usedMemory)
        {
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
                        MMModulesProperties.ECULPDUPartConstants
                                                 .SlotId).Value,
                        formatProvider);

                int payloadLength
                    = Convert.ToInt32(
                        buffer.GetParameter(
                        MMModulesProperties.ERayBufferConstants.PayloadLength).Value,
                        formatProvider);

                // This undoes the assign step. The same buffers, found by slot id, are cleared and
                // the same per-frame amount is subtracted. The counters return to their earlier
                // values as long as the payload lengths have not changed in between. A cleared
                // number is null, which step 2 reads as not placed.
                if (bufSlotId == slotID)
                {
                    buffer.GetParameter(MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value
                        = null;
                    bufferNumber = bufferNumber - 1;
                    usedMemory = usedMemory - CalculateMemoryUsedByFrame(payloadLength);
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
        /// <param name="lastStaticBuffer">Value of last buffer used in static segment</param>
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
            uint lastStaticSlotId, out int lastStaticBuffer)
        {
            bool memoryOverload = false;
            int usedBuffers = 0;
            int usedMemory = 0;
            // This stays 0 if no static-segment buffer is placed.
            int lastUtilizedStatic = 0;

            ///// STEP 1
            foreach (IElement buffer in buffers)
            {
                IElement frame
                        = buffer.GetChilds(EElementType.HILLPDU)[0];
                IElement scheduleEntry
                        = (IElement)frame.GetParameter(
                        "ECULPDURef").Value;
                uint slotID
                    = Convert.ToUInt32(
                        scheduleEntry.GetParameter(
                        MMModulesProperties.ECULPDUPartConstants
                                                 .SlotId).Value,
                        formatProvider);

                int payloadLength
                    = Convert.ToInt32(
                        buffer.GetParameter(
                        MMModulesProperties.ERayBufferConstants.PayloadLength).Value,
                        formatProvider);

                // Conditions for being a RIP
                bool isRIP
                    = (EBufferDirection)
                        buffer.GetParameter(MMModulesProperties.RuntimeBufferConstants.BufferDirection)
                        .Value == EBufferDirection.In
                            && (EFlexRayKeySlotType)frame.GetParameter(
                                MMModulesProperties.FlexRayFrameConstants.FlexRayKeyFrameType).Value
                                                    != EFlexRayKeySlotType.Null;


                // Step 1 handles only the first receiving key-slot buffer in the static segment.
                // Both branches below break, so at most one slot id is placed here, with its
                // buffers numbered from 0.
                if (isRIP && slotID <= lastStaticSlotId)
                {
                    AssignSameSlotIDBuffers(ref buffers, slotID,
                        ref usedBuffers, ref usedMemory);

                    // If that slot's buffers do not fit, all of them are withdrawn and step 1
                    // places nothing.
                    memoryOverload = MemoryOverload(usedMemory, usedBuffers);
                    if (memoryOverload)
                    {
                        ////deleting last inserted buffers with same SlotId
                        RemoveSameSlotIDBuffers(ref buffers, slotID,
                            ref usedBuffers, ref usedMemory);

                        break;
                    }
                    else
                    {
                        // Numbers start at 0, so the last one handed out is usedBuffers - 1. For
                        // example, three placed buffers take 0, 1 and 2, which gives 2.
                        lastUtilizedStatic = usedBuffers - 1;
                    }
                    break;
                }
            }  

            ////STEP 2 - assigning with payloadlength sequential until no memory left or memory is overflowed, 
            ////         than at least one buffer cannot be placed there
            foreach (IElement buffer in buffers)
            {
                // A null BufferNumber means not yet placed. A buffer that carries a number on
                // entry is skipped and is never counted in usedBuffers or usedMemory. Buffers
                // already placed earlier in this loop as part of a slot group are skipped the same
                // way.
                if (buffer.GetParameter(
                    MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value == null)
                {
                    ////First creating variables for ordering
                    IElement frame = buffer.GetChilds(EElementType.HILLPDU)[0];
                    IElement scheduleEntry = (IElement)frame.GetParameter(
                                    "ECULPDURef").Value;
                    uint slotID = Convert.ToUInt32(
                                        scheduleEntry.GetParameter(
                                        MMModulesProperties.ECULPDUPartConstants.SlotId).Value,
                                        formatProvider);
                    int payloadLength
                        = Convert.ToInt32(
                            buffer.GetParameter(
                            MMModulesProperties.ERayBufferConstants.PayloadLength).Value,
                            formatProvider);
                    EBufferDirection bufferDirection
                        = (EBufferDirection)buffer.GetParameter(
                            MMModulesProperties.RuntimeBufferConstants.BufferDirection).Value;

                    // Dynamic-segment buffers and transmit buffers are placed one at a time.
                    // Receive buffers in the static segment are placed together with every buffer
                    // of the same slot id, so such a slot is either fully placed or not at all.
                    if (slotID > lastStaticSlotId 
                        || bufferDirection == EBufferDirection.Out)
                    {
                        buffer.GetParameter(MMModulesProperties.RuntimeBufferConstants.BufferNumber)
                            .Value = usedBuffers;
                        usedBuffers++;
                        usedMemory = usedMemory + CalculateMemoryUsedByFrame(payloadLength);
                    }
                    else
                    {
                        // The nested walk changes only parameter values and never the list, so the
                        // enclosing foreach stays valid.
                        AssignSameSlotIDBuffers(ref buffers, slotID,
                            ref usedBuffers, ref usedMemory);
                    }

                    memoryOverload = MemoryOverload(usedMemory, usedBuffers);

                    // On overload only the last buffer or group is withdrawn, and the loop goes
                    // on. A later, smaller buffer can still fit. The withdrawn buffer is not
                    // revisited.
                    if (memoryOverload)
                    {
                        if (slotID > lastStaticSlotId 
                            || bufferDirection == EBufferDirection.Out)
                        {
                            buffer.GetParameter(
                                MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value
                            = null;
                            usedBuffers--;
                            usedMemory = usedMemory - CalculateMemoryUsedByFrame(payloadLength);
                        }
                        else
                        {
                            ////Removing motherfucker - deleting last inserted buffers
                            ////with same SlotId
                            RemoveSameSlotIDBuffers(ref buffers, slotID,
                            ref usedBuffers, ref usedMemory);
                        }
                    }
                    else if (slotID <= lastStaticSlotId)
                    {
                        // This is also reached for transmit buffers in the static segment, because
                        // only the slot id is tested.
                        lastUtilizedStatic = usedBuffers - 1;
                    }
                }    
            }
            // This is the highest number given to a static-segment buffer, or 0 if none was
            // placed.
            lastStaticBuffer = lastUtilizedStatic;
        }
        #endregion
    }
}
