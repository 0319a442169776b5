using System;
using System.Collections.Generic;
using System.Security.Permissions;

using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.ProjectManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData
{
    /// <summary>
    /// In this code an LPDU links two kinds of element. InPort and OutPort elements are its
    /// parents, while ECUFrame and ECUAbsolutelyScheduledTiming elements are its children.
    /// </summary>
    internal class ECULPDU : torneTec.FlexRayMM.DataManager.InternalData.Element
    {
        #region Data member Declaration

        /// <summary>
        /// Represents the ECU frame slot ID for this LPDU
        /// </summary>
        private torneTec.FlexRayMM.DataManager.Interfaces.IParameter m_SlotId;

        /// <summary>
        /// Represents the ECU LPDU offset 
        /// </summary>
        private torneTec.FlexRayMM.DataManager.Interfaces.IParameter m_Offset;

        /// <summary>
        /// Represents the ECU LPDU payload length
        /// </summary>
       private torneTec.FlexRayMM.DataManager.Interfaces.IParameter m_PayloadLength;

       /// <summary>
       /// Represents the ECU LPDU base cycle
       /// </summary>
        private torneTec.FlexRayMM.DataManager.Interfaces.IParameter m_BaseCycle;

        /// <summary>
        /// Represents the ECU LPDU cycle repetition
        /// </summary>
        private torneTec.FlexRayMM.DataManager.Interfaces.IParameter m_CycleRepetition;

        /// <summary>
        /// Represents the flag detecting if the ECU LPDU is a dynamic segment frame
        /// </summary>
        private torneTec.FlexRayMM.DataManager.Interfaces.IParameter m_IsDynamicFlexRayFrame;

        /// <summary>
        /// Represents the ECU collection of ECU Frames, which contains a reference to this LPDU
        /// And this ECU LPDU is being represented as child of the ECU Frame
        /// </summary>
        private IList<IElement> m_ECUFrame;

        /// <summary>
        /// Represents the ECU collection of Absolutely scheduled Timing, which contains a reference to this ECU LPDU
        /// And this ECU LPDU is being represented as child of the Absolutely scheduled Timing
        /// </summary>
        private IList<IElement> m_ECUAbsolutelyScheduledTiming;

        /// <summary>
        /// Represents the ECU  in port collection that contains the reference to the ECU LPDU
        /// And in this the ECU LPDU is being represented as a child in the in port
        /// </summary>
        private IList<IElement> m_InPort;

        /// <summary>
        /// Represents the ECU OutPort collection that contains the reference to this ECU LPDU
        /// And in the collection ECU LPDU is being represented as child.
        /// </summary>
        private IList<IElement> m_OutPort;

        #endregion

        #region Public functions

        /// <summary>
        /// Initializes a new instance of the ECULPDU class with the given ID and ISendMessage interface.
        /// </summary>
        /// <param name="id">The ID of the ECU LPDU.</param>
        /// <param name="sendMessage">The ISendMessage interface.</param>
        public ECULPDU(string id, SendMessage sendMessage)
            : base(id, sendMessage)
        {
            // Each relation list starts empty. The parameters are created only after m_Type is
            // set.
            m_Type = EElementType.ECULPDU;
            m_ECUFrame = new List<IElement>();
            m_ECUAbsolutelyScheduledTiming = new List<IElement>();
            m_InPort = new List<IElement>();
            m_OutPort = new List<IElement>();
            CreateParameters();
        }

        #endregion

        #region Protected functions

        /// <summary>
        /// Creates the parameter objects of ElementBase
        /// </summary>
        protected void CreateParameters()
        {
            // All parameters start unset (null). PayloadLength, SlotId, BaseCycle and
            // CycleRepetition are int, while Offset is uint and cannot hold a negative value.
            m_PayloadLength = new Parameter("PayloadLength", typeof(int), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_PayloadLength.Id, m_PayloadLength);

            m_SlotId = new Parameter("SlotId", typeof(int), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_SlotId.Id, m_SlotId);

            m_Offset = new Parameter("Offset", typeof(uint), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_Offset.Id, m_Offset);

            m_BaseCycle = new Parameter("BaseCycle", typeof(int), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_BaseCycle.Id, m_BaseCycle);

            m_CycleRepetition = new Parameter("CycleRepetition", typeof(int), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_CycleRepetition.Id, m_CycleRepetition);

            // Marks whether the frame belongs to the dynamic segment. It stays null until set.
            m_IsDynamicFlexRayFrame = new Parameter("IsDynamicFlexRayFrame", typeof(bool), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_IsDynamicFlexRayFrame.Id, m_IsDynamicFlexRayFrame);            
        }

        #endregion

        #region ICrossTree Members

        /// <summary>
        /// Returns a collection of all child programming objects of this programming object.
        /// </summary>
        /// <param name="childType">The type of the child elements.</param>
        /// <returns>Returns a collection of all child programming objects of this programming object.</returns>
        /// <exception cref="IncorrectElementTypeException">The passed child type is not supported by this element.</exception>
        public override IList<IElement> GetChilds(EElementType childType)
        {
            IList<IElement> foundChilds;
            switch (childType)
            {
                // The live field lists are returned, so later registrations show through to the
                // caller.
                case EElementType.ECUFrame:
                    foundChilds = m_ECUFrame;
                    break;

                case EElementType.ECUAbsolutelyScheduledTiming:
                    foundChilds = m_ECUAbsolutelyScheduledTiming;
                    break;

				default:
					throw new IncorrectElementTypeException(childType);
            }
            return foundChilds;
        }

        /// <summary>
        /// Returns a collection of all parent programming objects of this programming object.
        /// </summary>
        /// <param name="parentType">The type of the parent elements.</param>
        /// <returns>Returns a collection of all parent programming objects of this programming object.</returns>
        /// <exception cref="IncorrectElementTypeException">The passed parent type is not supported by this element.</exception>
        public override IList<IElement> GetParents(EElementType parentType)
        {
            IList<IElement> foundParents;
            switch (parentType)
            {
                // Only InPort and OutPort are parent types. Asking for ECUFrame here throws,
                // because frames are linked as children.
                case EElementType.InPort:
                    foundParents = m_InPort;
                    break;

                case EElementType.OutPort:
                    foundParents = m_OutPort;
                    break;

				default:
					throw new IncorrectElementTypeException(parentType);
            }
            return foundParents;
        }

        /// <summary>
        /// Registers a child programming object.
        /// </summary>
        /// <param name="childElement">The child programming object which should be registered.</param>
        /// <exception cref="IncorrectElementTypeException">The passed child element type is not supported by this element.</exception>
        /// <exception cref="DuplicateIDException">A programming object with the same ID is already registered.</exception>
        public override void RegisterChild(IElementSuperUser childElement)
        {
            // The target list is chosen by childElement.Type alone and is updated before
            // base.RegisterChild runs.
            IElement tmpElement = childElement as IElement;
            switch (childElement.Type)
            {
                case EElementType.ECUFrame:
                    m_ECUFrame.Add(tmpElement);
                    break;

                case EElementType.ECUAbsolutelyScheduledTiming:
                    m_ECUAbsolutelyScheduledTiming.Add(tmpElement);
                    break;

				default:
					// Unsupported child types throw before the base call, so the base never
					// records them.
					throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
            }
            base.RegisterChild(childElement);
        }

        /// <summary>
        /// Unregisters a child programming object.
        /// </summary>
        /// <param name="childElement">The child programming object which should be unregistered.</param>
        /// <exception cref="IncorrectElementTypeException">The passed child element type is not supported by this element.</exception>
        /// <exception cref="UnregisterException">A programming object with the passed ID is not registered.</exception>
        public override void UnregisterChild(IElementSuperUser childElement)
        {
            IElement tmpElement = childElement as IElement;
            switch (childElement.Type)
            {
                case EElementType.ECUFrame:
                    // Remove returns false and changes nothing when the element is not listed. The
                    // base call still runs.
                    m_ECUFrame.Remove(tmpElement);
                    break;

				case EElementType.ECUAbsolutelyScheduledTiming:
                    m_ECUAbsolutelyScheduledTiming.Remove(tmpElement);
                    break;

				default:
					throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
            }
            base.UnregisterChild(childElement);
        }


        /// <summary>
        /// Registers a parent programming object.
        /// </summary>
        /// <param name="parentElement">The parent programming object which should be registered.</param>
        /// <exception cref="IncorrectElementTypeException">The passed parent element type is not supported by this element.</exception>
        /// <exception cref="DuplicateIDException">A programming object with the same ID is already registered.</exception>
        public override void RegisterParent(IElementSuperUser parentElement)
        {
            // The port list is chosen by parentElement.Type alone. It is updated before
            // base.RegisterParent runs.
            IElement tmpElement = parentElement as IElement;
            switch (parentElement.Type)
            {
                case EElementType.InPort:
                    m_InPort.Add(tmpElement);
                    break;

                case EElementType.OutPort:
                    m_OutPort.Add(tmpElement);
                    break;

				default:
					throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
            }
            base.RegisterParent(parentElement);
        }

        /// <summary>
        /// Unregisters a parent programming object.
        /// </summary>
        /// <param name="parentElement">The parent programming object which should be unregistered.</param>
        /// <exception cref="IncorrectElementTypeException">The passed parent element type is not supported by this element.</exception>
        /// <exception cref="UnregisterException">A programming object with the passed ID is not registered.</exception>
        public override void UnregisterParent(IElementSuperUser parentElement)
        {
            IElement tmpElement = parentElement as IElement;
            switch (parentElement.Type)
            {
                case EElementType.InPort:
                    // This mirrors RegisterParent. base.UnregisterParent runs even if the port was
                    // not in the list.
                    m_InPort.Remove(tmpElement);
                    break;

                case EElementType.OutPort:
                    m_OutPort.Remove(tmpElement);
                    break;
				
				default:
					throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
            }
            base.UnregisterParent(parentElement);
        }

        #endregion
    }
}
