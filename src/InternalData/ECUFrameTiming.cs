/*
 * Models a frame timing entry as a leaf in an element graph. It never accepts children and records
 * only parents of type ECUFrame or ECULPDU, keeping each kind in its own list. RegisterParent and
 * UnregisterParent first sort the parent into the matching list by its Type and only then pass it
 * to the base class. An unsupported type therefore throws before the base class sees it. The
 * absolutely scheduled variant adds four typed parameters, created in its constructor and stored
 * in the shared parameter collection under their ids.
 */
using System;
using System.Collections.Generic;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData
{
    abstract class ECUFrameTiming : Element
    {
        /// <summary>
        /// Parents of type ECUFrame, in registration order; registering the same parent twice adds
        /// it twice.
        /// </summary>
        IList<IElement> m_ECUFrame;
        IList<IElement> m_ECULPDU;

        public ECUFrameTiming(string id, SendMessage sendMessage) : base(id, sendMessage)
        {
            m_ECULPDU = new List<IElement>();
            m_ECUFrame = new List<IElement>();
        }

        // IElement

        public override IList<IElement> GetChilds(EElementType childType)
        {
            // Timing elements are leaves, so asking for any child type throws instead of returning
            // an empty list.
            throw new IncorrectElementTypeException(childType);
        }

        public override IList<IElement> GetParents(EElementType parentType)
        {
            switch (parentType)
            {
                case (EElementType.ECUFrame):
                    // Returns the live list, not a copy, so later registrations show up in it and
                    // changes made through it affect this element.
                    return m_ECUFrame;
                case (EElementType.ECULPDU):
                    return m_ECULPDU;
                default:
                    throw new IncorrectElementTypeException(parentType);
            }
        }

        // IElementSuperUser

        public override void RegisterChild(IElementSuperUser childElement)
        {
            throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
        }

        public override void UnregisterChild(IElementSuperUser childElement)
        {
             throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
        }

        public override void RegisterParent(IElementSuperUser parentElement)
        {
            IElement parent = parentElement as IElement;

            switch (parentElement.Type)
            {
                case (EElementType.ECUFrame):
                    m_ECUFrame.Add(parent);
                    break;
                case (EElementType.ECULPDU):
                    m_ECULPDU.Add(parent);
                    break;
                default:
                    throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
            }

            // Reached only for the two accepted parent types, so the base class never records a
            // parent this class rejected.
            base.RegisterParent(parentElement);
        }

        public override void UnregisterParent(IElementSuperUser parentElement)
        {
            IElement parent = parentElement as IElement;

            switch (parentElement.Type)
            {
                case (EElementType.ECUFrame):
                    // List.Remove drops only the first matching entry and leaves the list
                    // unchanged if the parent was never registered.
                    m_ECUFrame.Remove(parent);
                    break;
                case (EElementType.ECULPDU):
                    m_ECULPDU.Remove(parent);
                    break;
                default:
                    throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
            }

            base.UnregisterParent(parentElement);
        }
    }

    class ECUAbsolutelyScheduledTiming : ECUFrameTiming
    {
        IParameter m_BaseCycle;
        IParameter m_CycleRepetition;
        IParameter m_PDUPosition;
        IParameter m_PDUUpdateBitPosition;

        public ECUAbsolutelyScheduledTiming(string id, SendMessage sendMessage) : base(id, sendMessage)
        {
            m_Type = EElementType.ECUAbsolutelyScheduledTiming;

            CreateParameters();
        }

        protected void CreateParameters()
        {
            // Each parameter's name is also its id and its key in m_ParametersCollection. The two
            // cycle values are UInt32, the PDU position is UInt16, and the update bit position is
            // the signed Int16.
            m_BaseCycle = new Parameter("BaseCycle", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_BaseCycle.Id, m_BaseCycle);

            m_CycleRepetition = new Parameter("CycleRepetition", typeof(UInt32), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_CycleRepetition.Id, m_CycleRepetition);

            m_PDUPosition = new Parameter("PDUPosition", typeof(UInt16), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_PDUPosition.Id, m_PDUPosition);

            m_PDUUpdateBitPosition = new Parameter("PDUUpdateBitPosition", typeof(Int16), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_PDUUpdateBitPosition.Id, m_PDUUpdateBitPosition);
        }
    }
}
