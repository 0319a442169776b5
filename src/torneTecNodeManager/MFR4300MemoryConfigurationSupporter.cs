namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager
{
    #region Using Directives

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using torneTec.FlexRayMM.DataManager.Interfaces;
    using torneTec.FlexRayMM.ProjectManager.Interfaces;

    #endregion

    /// <summary>
    /// Supporter class for memory configuration methods used in MicroAutoBox II
    /// </summary>
    internal static class MFR4300MemoryConfigurationSupporter
    {
        /// <summary>
        /// Maintain culture info
        /// </summary>
        private static IFormatProvider formatProvider
            = CultureInfo.GetCultureInfo("en-US");

        /// <summary>
        /// Assigns all buffers with same Slot Id to FlexRay buffer
        /// </summary>
        /// <param name="buffers">List of all buffers</param>
        /// <param name="slotID">SlotID to be compared to</param>
        /// <param name="bufferNumber">Actual value of configured buffers</param>
        /// <param name="usedMemory">Actual value of used memory storage</param>
        /// <param name="segmentSize">Buffer segment requirement value</param>
        private static void AssignSameSlotIDBuffers(
            ref IList<IElement> buffers,
            uint slotID,
            ref int bufferNumber,
            ref int usedMemory,
            int segmentSize)
        {
            // Numbers every buffer in the given list with this slot id, in list order, from
            // bufferNumber upwards. Each one is charged one frame of segmentSize, and its own
            // payload length plays no part in the charge.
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

                if (bufSlotId == slotID)
                {
                    buffer.GetParameter(MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value
                        = bufferNumber;
                    bufferNumber = bufferNumber + 1;
                    usedMemory = usedMemory + CalculateMemoryUsedByFrame(segmentSize);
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
        /// <param name="segmentSize">Buffer segment requirement value</param>
        private static void RemoveSameSlotIDBuffers(
           ref IList<IElement> buffers,
           uint slotID,
           ref int bufferNumber,
           ref int usedMemory,
           int segmentSize)
        {
            // Reverses AssignSameSlotIDBuffers for the same slot id, list and segment size. One
            // number and one frame of segmentSize are given back per matching buffer.
            foreach (IElement buffer in buffers)
            {
                IElement frame
                        = buffer.GetChilds(EElementType.HILLPDU)[0];
                IElement scheduleEntry
                        = (IElement)frame.GetParameter(
                        "ECULPDURef").Value;
                uint bufSlotId
                    = Convert.ToUInt32(scheduleEntry.GetParameter(
                    MMModulesProperties.ECULPDUPartConstants.SlotId).Value,
                    formatProvider);

                if (bufSlotId == slotID)
                {
                    buffer.GetParameter(MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value
                        = null;
                    bufferNumber = bufferNumber - 1;
                    usedMemory = usedMemory - CalculateMemoryUsedByFrame(segmentSize);
                }
            }
        }

        /// <summary>
        /// Memory requirenment for one FlexRay message calculator
        /// </summary>
        /// <param name="segmentSize">Value of assigned buffer</param>
        /// <returns>Memory requirenment value</returns>
        private static int CalculateMemoryUsedByFrame(int segmentSize)
        {
            // Every frame in a segment takes twice the segment size plus the fixed per-frame
            // overhead. Example: a segment size of 8 gives 16 plus
            // MFR4300Memory.FrameOverheadInMemory.
            return (2 * segmentSize)
                + Convert.ToInt32(
                    MFR4300Memory.FrameOverheadInMemory, formatProvider);
        }

        /// <summary>
        /// Determines if FlexRay memory is overloaded
        /// </summary>
        /// <param name="usedMemory">Memory used by configuration</param>
        /// <param name="usedBuffers">Buffers used by configuration</param>
        /// <param name="segment1Size">Payload length of the framements that are placed in the first segment</param>
        /// <param name="segment2Size">Payload length of the fragments that are placed in the second segment</param>
        /// <param name="CCType">Communication controller type of the node.</param>
        /// <returns>True if FlexRay memory is overloaded</returns>
        private static bool MemoryOverload(
            int usedMemory, int usedBuffers,
            int segment1Size, int segment2Size,
            ESupportedCCType CCType)
        {
            bool returnBool;
            int buffCount = 0;
            // Room for one frame of each segment size is held back. With segment2Size at 0 the
            // reserve still holds the overhead of one frame.
            int totalMemoryUsed
                = CalculateMemoryUsedByFrame(segment1Size)
                    + CalculateMemoryUsedByFrame(segment2Size);

            // MFR4300 and FPGAv11 have their own buffer limits, and every other controller type
            // falls back to the PFR4310 limit.
            if (CCType == ESupportedCCType.MFR4300)
            {
                buffCount = MFR4300Memory.BuffersCount;
            }
            else if (CCType == ESupportedCCType.FPGAv11)
            {
                buffCount = MFR4300Memory.FPGAv11BuffersCount;
            }
            else
            {
                buffCount = MFR4300Memory.PFR4310BuffersCount;
            }

            // If the reserve alone is larger than the memory, every configuration counts as
            // overloaded. Otherwise the limit is broken by more buffers than the controller
            // allows, or by memory use above what the reserve leaves.
            if (MFR4300Memory.FlexRayMemorySize >= totalMemoryUsed)
            {
                returnBool = usedBuffers > buffCount
                                || (usedMemory
                                    > MFR4300Memory.FlexRayMemorySize
                                      - CalculateMemoryUsedByFrame(segment1Size)
                                      - CalculateMemoryUsedByFrame(segment2Size));
            }
            else
            {
                returnBool = true;
            }

            return returnBool;
        }

        /// <summary>
        /// Configuration of memory distribution for buffers and listener elements
        /// </summary>
        /// <param name="buffers">Input list of receiving objects</param>
        /// <param name="lastStaticSlotId">
        /// Value of last static slot id used in frame
        /// </param>
        /// <param name="segment1Size">
        /// Value of segment one size to be written in the fdf
        /// </param>
        /// <param name="segment2Size">
        /// Value of segment two size to be written in the fdf
        /// </param>
        /// <param name="lastBufferInSegment1">Value of last buffer used in segment one</param>
        /// <param name="lastUtilizedBuffer">Value of last buffer used in FR configuration</param>
        /// <param name="CCType">Type of Communication Controller used in current node</param>
        internal static void FlexRayMemoryConfig(
            ref IList<IElement> buffers, 
            uint lastStaticSlotId, 
            out int segment1Size,
            out int segment2Size, out int lastBufferInSegment1,
            out int lastUtilizedBuffer,
            ESupportedCCType CCType)
        {
            #region BufferSegmentPayloadLength
            // Collects the distinct payload lengths in first-seen order. segment1Size ends as the
            // largest payload length, or 0 for an empty list.
            ArrayList differentPayloadLenghts = new ArrayList();

            ////Distribution of buffers in to the segments
            IList<IElement> firstSegment = new List<IElement>();
            IList<IElement> secondSegment = new List<IElement>();

            segment1Size = 0;
            segment2Size = 0;
            lastBufferInSegment1 = 0;
            lastUtilizedBuffer = 0;

            foreach (IElement buffer in buffers)
            {
                int payloadLength
                    = Convert.ToInt32(
                        buffer.GetParameter(
                        MMModulesProperties.ERayBufferConstants.PayloadLength).Value,
                        formatProvider);

                if (payloadLength > segment1Size)
                    segment1Size = payloadLength;

                if (!differentPayloadLenghts.Contains(payloadLength))
                    differentPayloadLenghts.Add(payloadLength);
            }

            #endregion
            #region SegmentSizesCalculator

            
            ////Distribution on to the segments
            //// first step: find the first segment size 
            //// by sorting different values ascending
            //// second step: find the second segment size 
            //// by comparing with every other value which on of them
            //// and calculate the wasted memory, at the end the segment with
            //// smaller size is chosen connected with the overall wasted mem

            int memWaste = 0;
            int optMemWaste = 0;

            // Each distinct length is tried as the second segment size. Buffers that fit in it are
            // padded up to it and the others up to segment1Size; the candidate with the least
            // total padding wins. Example: payloads 4, 4 and 16 give padding 0 for candidate 4 and
            // 24 for candidate 16, so segment2Size becomes 4.
            foreach (int payloadLength in differentPayloadLenghts)
            {
                memWaste = 0;

                foreach (IElement buffer in buffers)
                {
                    int length
                        = Convert.ToInt32(
                            buffer.GetParameter(
                            MMModulesProperties.ERayBufferConstants.PayloadLength).Value,
                            formatProvider);

                    if (payloadLength >= length)
                    {
                        memWaste += (payloadLength - length);
                    }
                    else
                    {
                        memWaste += (segment1Size - length);
                    }
                }

                // optMemWaste starts at 0, so the first candidate is taken through the index test
                // regardless of its waste. After that a tie keeps the earlier candidate.
                if (memWaste < optMemWaste || differentPayloadLenghts.IndexOf(payloadLength) == 0)
                {
                    segment2Size = payloadLength;
                    optMemWaste = memWaste;
                }
            }

            // A winner equal to the largest length means one segment is enough.
            if (segment2Size == segment1Size)
            {
                segment2Size = 0;
            }

            foreach (IElement buffer in buffers)
            {
                int length
                    = Convert.ToInt32(
                        buffer.GetParameter(
                        MMModulesProperties.ERayBufferConstants.PayloadLength).Value,
                        formatProvider);

                // segment2Size never exceeds segment1Size here, so the else branch runs only when
                // both are 0, and then every buffer goes to the first segment. Otherwise buffers
                // up to segment2Size go to the second segment and larger ones to the first.
                if (segment1Size > segment2Size)
                {
                    if (length <= segment2Size)
                    {
                        secondSegment.Add(buffer);
                    }
                    else
                    {
                        firstSegment.Add(buffer);
                    }
                }
                else
                {
                    if (length <= segment1Size)
                    {
                        firstSegment.Add(buffer);
                    }
                    else
                    {
                        secondSegment.Add(buffer);
                    }
                }
            }

            // ArrayList.Adapter wraps the list without copying, so Sort and Reverse put
            // firstSegment itself into the reverse of BufferPayloadComparer order. The sort is not
            // stable, so buffers that compare equal may change their relative order.
            ArrayList.Adapter((IList)firstSegment).Sort(
                new BufferPayloadComparer());
            ArrayList.Adapter((IList)firstSegment).Reverse();

            ArrayList.Adapter((IList)secondSegment).Sort(
                new BufferPayloadComparer());
            ArrayList.Adapter((IList)secondSegment).Reverse();

            #endregion

            #region FlexRayMemoryConfiguration

            // Buffer numbers are counted from 0 in each segment, and the second segment's numbers
            // are shifted behind the first at the end. memoryUsed covers both segments.
            bool memoryOverload = false;
            int memoryUsed = 0;
            int buffersInFirstSegment = 0;
            int buffersInSecondSegment = 0;

            #region Step1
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


                // As with the other controller, only the first RIP buffer in the list is handled
                // here, since every path below ends the loop.
                if (isRIP)
                {
                    // Segment membership decides which segment size is charged and which counter
                    // supplies the number.
                    if (firstSegment.Contains(buffer))
                    {
                        if (slotID > lastStaticSlotId)
                        {
                            buffer.GetParameter(MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value
                                = buffersInFirstSegment;

                            memoryUsed = memoryUsed + CalculateMemoryUsedByFrame(segment1Size);
                            buffersInFirstSegment = buffersInFirstSegment + 1; 
                        }
                        else
                        {
                            AssignSameSlotIDBuffers(
                                ref buffers, slotID, ref buffersInFirstSegment, ref memoryUsed, segment1Size);
                        }

                        // The overload test always gets the sum of both segments' buffers, because
                        // the controller limit applies to the total.
                        memoryOverload = MemoryOverload(
                            memoryUsed, buffersInFirstSegment + buffersInSecondSegment, segment1Size, segment2Size, CCType);
                        if (!memoryOverload)
                        {
                            break;
                        }

                        if (slotID > lastStaticSlotId)
                        {
                            ////Removing motherfucker - last inserted buffer
                            buffersInFirstSegment = buffersInFirstSegment - 1;
                            memoryUsed = memoryUsed - CalculateMemoryUsedByFrame(segment1Size);
                            buffer.GetParameter(MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value
                                = null;                            
                                
                            break;
                        }
                        else
                        {
                            ////Removing motherfucker - deleting last inserted buffers with same SlotId
                            RemoveSameSlotIDBuffers(ref buffers, slotID, ref buffersInFirstSegment,
                                ref memoryUsed,
                                segment1Size);
                        }

                        break;
                    }
                    else
                    {
                        if (slotID > lastStaticSlotId)
                        {
                            buffer.GetParameter(MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value
                                = buffersInSecondSegment;

                            memoryUsed = memoryUsed + CalculateMemoryUsedByFrame(segment2Size);
                            buffersInSecondSegment = buffersInSecondSegment + 1;
                        }
                        else
                        {
                            AssignSameSlotIDBuffers(
                                ref buffers, slotID, ref buffersInSecondSegment, ref memoryUsed, segment2Size);
                        }

                        memoryOverload = MemoryOverload(
                            memoryUsed, buffersInFirstSegment + buffersInSecondSegment,
                            segment1Size, segment2Size,
                            CCType);
                        if (!memoryOverload)
                        {
                            break;
                        }

                        if (slotID > lastStaticSlotId)
                        {
                            ////Removing motherfucker - last inserted buffer
                            buffersInSecondSegment = buffersInSecondSegment - 1;
                            memoryUsed = memoryUsed - CalculateMemoryUsedByFrame(segment2Size);
                            buffer.GetParameter(MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value
                                = null;

                            break;
                        }
                        else
                        {
                            ////Removing motherfucker - deleting last inserted buffers with same SlotId
                            RemoveSameSlotIDBuffers(ref buffers, slotID, ref buffersInSecondSegment,
                                ref memoryUsed,
                                segment2Size);
                        }

                        break;
                    }                    
                }
            }
            #endregion

            #region FlexRayMemory Optomization
            ////Step 2

            ////No ordering of buffers are making, by defining optimal 
            ////buffer claimed memory requirenment for some segment.
            ////By increasing memory requirenment in the first segment, 
            ////the second is decreasing. If some turning point - the actual

            bool firstSegmentOverload = false;
            bool secondSegmentOverload = false;
            
            ////Notation:
            ////DyS - Dynamic segment element
            ////StS - Static segment element

            while (!firstSegmentOverload
                && !secondSegmentOverload)
            {
                int optimalPotentialRequiredMem1;
                int optimalPotentialRequiredMem2;

                int optimalMemRequirment1;
                int optimalMemRequirment2;

                // GetTheBestOptimalFrameSize returns MFR4300Memory.FlexRayMemorySize when a
                // segment has no unassigned buffer that fits, so that segment loses the comparison
                // while the other still has candidates.
                optimalMemRequirment1 = GetTheBestOptimalFrameSize(firstSegment, segment1Size,
                    out optimalPotentialRequiredMem1);
                optimalMemRequirment2 = GetTheBestOptimalFrameSize(secondSegment, segment2Size,
                    out optimalPotentialRequiredMem2);

                // MemoryOverload treats its two sizes alike, so the second call swaps the
                // segments' roles and checks the same limit.
                if ((optimalMemRequirment1 <= optimalMemRequirment2) || secondSegmentOverload)
                {
                    ////Assigning frames in first segment starting on StS
                    ////if the frame is not in first segment TAKTOUT - chapter then other
                    firstSegmentOverload = AssignAllBuffersWithSize(firstSegment, lastStaticSlotId,
                        optimalPotentialRequiredMem1,
                        ref buffersInFirstSegment,
                        ref memoryUsed, ref segment1Size,
                        buffersInSecondSegment,
                        segment2Size, CCType);
                }
                else
                {
                    ////Assigning frames in second segment starting on StS
                    ////if the frame is not in second segment TAKTOUT - chapter then the first one 
                    secondSegmentOverload = AssignAllBuffersWithSize(secondSegment, lastStaticSlotId,
                        optimalPotentialRequiredMem2,
                        ref buffersInSecondSegment,
                        ref memoryUsed, ref segment2Size,
                        buffersInFirstSegment,
                        segment1Size, CCType);
                }
            }

            // Final numbering: the first segment keeps 0 to n1-1 and the second segment is shifted
            // to follow it. Example: three buffers in the first segment and two in the second give
            // lastBufferInSegment1 2 and lastUtilizedBuffer 4, and the second segment's numbers 0
            // and 1 become 3 and 4.
            IList<IElement> utilizingSegment = null;
            // When only the second segment holds buffers, its numbers are kept from 0 and reported
            // as segment one. The shift loop then walks the first segment, whose count is 0.
            if (buffersInFirstSegment == 0 && buffersInSecondSegment > 0)
            {
                lastBufferInSegment1 = buffersInSecondSegment - 1;
                lastUtilizedBuffer = buffersInFirstSegment + buffersInSecondSegment - 1;
                utilizingSegment = firstSegment;
            }
            else
            {
                lastBufferInSegment1 = buffersInFirstSegment - 1;
                lastUtilizedBuffer = buffersInFirstSegment + buffersInSecondSegment - 1;
                utilizingSegment = secondSegment;
            }

            ////Assigning buffers their correct buffer numbers
            foreach (IElement buffer in utilizingSegment)
            {
                // Only placed buffers are shifted, and unplaced ones keep a null number.
                if (buffer.GetParameter(
                            MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value != null)
                {
                    uint bufNum = Convert.ToUInt32(buffer.GetParameter(
                            MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value, formatProvider);

                    buffer.GetParameter(
                            MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value = 
                                bufNum
                                + Convert.ToUInt32(lastBufferInSegment1, formatProvider) + 1;
                }
            }

            // If every used buffer lies in segment one, segment two is reported with size 0.
            if (lastBufferInSegment1 == lastUtilizedBuffer)
                segment2Size = 0;

            #endregion
            #endregion
        }
          
        /// <summary>
        /// Getting the value of a best payload length
        /// system for just one group
        /// </summary>
        /// <param name="buffersSegment">Segment of buffers of interest</param>
        /// <param name="segmentSize">Segment size value</param>
        /// <param name="bestOptimalBufferSize">Value of payload length</param>
        /// <returns>Value of optimal memory size loss</returns>
        private static int GetTheBestOptimalFrameSize(
            IList<IElement> buffersSegment,
            int segmentSize,
            out int bestOptimalBufferSize)
        {
            // Among the unassigned buffers, picks the payload length with the least slack to
            // segmentSize, and ties keep the first in list order. Returns
            // MFR4300Memory.FlexRayMemorySize with a size of 0 when no unassigned buffer fits.
            bestOptimalBufferSize = 0;
            int optMemLoss = MFR4300Memory.FlexRayMemorySize;

            foreach (IElement buffer in buffersSegment)
            {
                if (buffer.GetParameter(
                            MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value == null)
                {

                    int payloadLength
                        = Convert.ToInt32(
                            buffer.GetParameter(
                            MMModulesProperties.ERayBufferConstants.PayloadLength).Value,
                            formatProvider);

                    int tmpMemLoss = segmentSize - payloadLength;

                    // A buffer larger than the segment gets the largest possible loss, so it is
                    // never chosen over one that fits.
                    if (tmpMemLoss < 0)
                    {
                        ////not enough memory
                        tmpMemLoss = MFR4300Memory.FlexRayMemorySize;
                    }

                    if (tmpMemLoss < optMemLoss)
                    {
                        optMemLoss = tmpMemLoss;
                        bestOptimalBufferSize = payloadLength;
                    }
                }
            }

            return optMemLoss;
        }
      
        /// <summary>
        /// Assigning all the buffers in a segment with the same payload length
        /// </summary>
        /// <param name="buffersSegment">Segment of buffers of interest</param>
        /// <param name="lastStaticSlotId">Last static slot id value</param>
        /// <param name="bufferSize">Value of the segment</param>
        /// <param name="usedBuffersInSegment">Segment one ant two buffer values</param>
        /// <param name="usedMemory">Memory used by all the buffers</param>
        /// <param name="segmentSize">Segment size value</param>
        /// <param name="usedBuffersInSecondSegment">Buffers in Second segment assigned value</param>
        /// <param name="secondSegmentSize">Value of Segment of second value</param>
        /// <param name="CCType">Type of Communication Controller used in node</param>
        /// <returns>True if the memory is overloaded or no buffer was assigned</returns>
        private static bool AssignAllBuffersWithSize(
            IList<IElement> buffersSegment,
            uint lastStaticSlotId,
            int bufferSize,
            ref int usedBuffersInSegment,
            ref int usedMemory, 
            ref int segmentSize, 
            int usedBuffersInSecondSegment,
            int secondSegmentSize,
            ESupportedCCType CCType)
        {
            // Starts as true, so a call that finds no unassigned buffer of bufferSize reports an
            // overload and ends the caller's loop.
            bool memoryOverload=true;

            ////Find buffer with payload length
            foreach(IElement buffer in buffersSegment)
            {
                if (buffer.GetParameter(
                            MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value == null)
                {
                    int payloadLength
                        = Convert.ToInt32(
                            buffer.GetParameter(
                            MMModulesProperties.ERayBufferConstants.PayloadLength).Value,
                            formatProvider);

                    // Only buffers of exactly bufferSize are placed, and each is charged a full
                    // frame of segmentSize.
                    if (payloadLength == bufferSize)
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

                        EBufferDirection bufferDirection
                            = (EBufferDirection)buffer.GetParameter(MMModulesProperties.RuntimeBufferConstants.BufferDirection).Value;

                        // Static receive buffers pull in their slot siblings only from
                        // buffersSegment, not from buffers in the other segment.
                        if (slotID > lastStaticSlotId
                            || bufferDirection == EBufferDirection.Out) 
                        {
                            ////in dynamic or tx segment
                            buffer.GetParameter(MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value
                                = usedBuffersInSegment;
                            usedBuffersInSegment = usedBuffersInSegment + 1;
                            usedMemory = usedMemory + CalculateMemoryUsedByFrame(segmentSize);
                        }
                        else
                        {
                            ////Rx static
                            AssignSameSlotIDBuffers(ref buffersSegment, slotID, ref usedBuffersInSegment,
                                ref usedMemory, segmentSize);
                        }

                        memoryOverload = MemoryOverload(
                            usedMemory,
                            usedBuffersInSegment + usedBuffersInSecondSegment,
                            segmentSize,
                            secondSegmentSize,
                            CCType);

                        // The first overload rolls back the last placement and stops. Without one,
                        // every matching buffer is placed and the result of the last check is
                        // returned.
                        if (memoryOverload)
                        {
                            if (slotID > lastStaticSlotId
                                || bufferDirection == EBufferDirection.Out)
                            {
                                ////Removing motherfucker - last inserted buffer
                                usedBuffersInSegment = usedBuffersInSegment - 1;
                                usedMemory = usedMemory - CalculateMemoryUsedByFrame(segmentSize);
                                buffer.GetParameter(MMModulesProperties.RuntimeBufferConstants.BufferNumber).Value
                                    = null;
                            }
                            else
                            {
                                ////Removing motherfucker - deleting last inserted buffers
                                ////with same SlotId
                                RemoveSameSlotIDBuffers(ref buffersSegment, slotID, 
                                    ref usedBuffersInSegment, 
                                    ref usedMemory,
                                    segmentSize);
                            }
                                                        
                            break;
                        }
                    }   
                }
            }

            return memoryOverload;

        }
    }
}
