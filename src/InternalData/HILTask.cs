namespace torneTec.FlexRayMM.DataManager.InternalData
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using torneTec.FlexRayMM.DataManager.Interfaces;
    using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
    using torneTec.FlexRayMM.MessageManager.Interfaces;
    using ElementDoesNotExistException=torneTec.FlexRayMM.DataManager.Interfaces.ElementDoesNotExistException;
    using IFormatProvider=System.IFormatProvider;
    using SerializationInfo=System.Runtime.Serialization.SerializationInfo;
    using StreamingContext=System.Runtime.Serialization.StreamingContext;

    [Serializable]
    internal abstract class HILTask : Element
    {
        #region Additional Serialized Fields
        private IParameter m_Offset;

        private IParameter m_BaseCycle;

        private IParameter m_CycleRepetition;

        private IParameter m_WCET;

        private IParameter m_WCETAdjustmentFactor;

        private IParameter m_CCode;

        /// <summary>
        /// Parents of type ECU. This list is serialized and then resolved again in
        /// RebuildInterconnections.
        /// </summary>
        private IList<IElement>  m_ECU;
        #endregion

        #region Constructors

        /// <summary>
        /// <see cref="HILTask"/> implements the HILTask for the <see cref="ECU"/>
        /// </summary>
        /// <param name="id">The Name (Id) of the Element</param>
        public HILTask(string id, SendMessage sendMessage) : base(id, sendMessage)
        {
            // The capacity of 1 is only a starting size, so the list can still hold more than one
            // ECU.
            m_ECU = new List<IElement>(1);

            // Create the additional Parameters
            this.CreateParameters();
        }
        #endregion

        #region ISerializable Members
        /// <summary>
        /// standard constructor for serializing process
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public HILTask(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Parameters must be created after the base constructor and before the lookups below,
            // because the lookups assign into them. A missing or null key leaves the default from
            // CreateParameters in place.
            m_ECU = (IList<IElement>)info.GetValue("m_ECU", typeof(IList<IElement>));

            // Create the additional Parameters
            this.CreateParameters();

            object o;
            // A fixed culture is used for every conversion, so stored numbers and the double
            // factor read back the same way on any machine culture.
            IFormatProvider ff = CultureInfo.GetCultureInfo("en-US");

            // m_Offset
            if (m_DeserializedParametes.TryGetValue("m_Offset", out o) && (o != null))
                m_Offset.Value = Convert.ToUInt32(o, ff);

            // The RW entries restore the Configurable flag. WCETAdjustmentFactor and CCode have no
            // RW entry, so their flag always stays as CreateParameters set it.
            if (m_DeserializedParametes.TryGetValue("m_OffsetRW", out o) && (o != null))
                ((Parameter)m_Offset).Configurable = Convert.ToBoolean(o, ff);

            // m_BaseCycle
            if (m_DeserializedParametes.TryGetValue("m_BaseCycle", out o) && (o != null))
                m_BaseCycle.Value = Convert.ToInt32(o, ff);

            if (m_DeserializedParametes.TryGetValue("m_BaseCycleRW", out o) && (o != null))
                ((Parameter)m_BaseCycle).Configurable = Convert.ToBoolean(o, ff);

            // m_CycleRepetition
            if (m_DeserializedParametes.TryGetValue("m_CycleRepetition", out o) && (o != null))
                m_CycleRepetition.Value = Convert.ToInt32(o, ff);

            if (m_DeserializedParametes.TryGetValue("m_CycleRepetitionRW", out o) && (o != null))
                ((Parameter)m_CycleRepetition).Configurable = Convert.ToBoolean(o, ff);

            // m_WCET
            if (m_DeserializedParametes.TryGetValue("m_WCET", out o) && (o != null))
                m_WCET.Value = Convert.ToUInt32(o, ff);

            if (m_DeserializedParametes.TryGetValue("m_WCETRW", out o) && (o != null))
                ((Parameter)m_WCET).Configurable = Convert.ToBoolean(o, ff);

            // m_WCETAdjustmentFactor
            if (m_DeserializedParametes.TryGetValue("m_WCETAdjustmentFactor", out o) && (o != null))
                m_WCETAdjustmentFactor.Value = Convert.ToDouble(o, ff);

            // m_CCode
            if (m_DeserializedParametes.TryGetValue("m_CCode", out o) && (o != null))
                m_CCode.Value = Convert.ToString(o, ff);
        }

        /// <summary>
        /// rebuilds the structure by resolving the references to the id's for all children and parents and
        /// rebuilding this collections on return.
        /// </summary>
        /// <param name="sendMessage"></param>
        public override void RebuildInterconnections(SendMessage sendMessage)
        {
            // Any failure, whether in the base class or while resolving the ECU list, surfaces as
            // a plain SerializationException with no inner exception.
            try
            {
                // first set the new SendMessage object
                base.RebuildInterconnections(sendMessage);

                // now resolve the references, rebuilding the object references are
                // only needed here as no children will be resolved on the parent
                AddListToParents(m_ECU);
            }
            catch
            {
                // don't return an inner exception because there is no need to and its definitely not wanted in this case
                throw new SerializationException();
            }
        }
        #endregion

        #region Member Methods for IElement

        /// <summary>
        /// <see cref="CreateParameters"/> creates and fills in the Parameters for a Element
        /// </summary>
        protected void CreateParameters()
        {
            // Offset
            m_Offset = new Parameter("Offset", typeof(UInt32), (UInt32)0, true, m_SendMessage);
            // Each parameter is registered under its own Id. The serialized keys are the m_ field
            // names instead, so renaming an Id does not change the stored data.
            m_ParametersCollection.Add(m_Offset.Id, m_Offset);

            //BaseCycle
            m_BaseCycle = new Parameter("BaseCycle", typeof(Int32), 0, true, m_SendMessage);
            m_ParametersCollection.Add(m_BaseCycle.Id, m_BaseCycle);

            //CycleRepetition
            m_CycleRepetition = new Parameter("CycleRepetition", typeof(Int32), 1, true, m_SendMessage);
            m_ParametersCollection.Add(m_CycleRepetition.Id, m_CycleRepetition);

            //m_WCET
            m_WCET = new Parameter("WCET", typeof(UInt32), (UInt32)0, false, m_SendMessage);
            m_ParametersCollection.Add(m_WCET.Id, m_WCET);

            //WCETAdjustmentFactor
            m_WCETAdjustmentFactor = new Parameter("WCETAdjustmentFactor", typeof(Double), 1.0, true, m_SendMessage);
            m_ParametersCollection.Add(m_WCETAdjustmentFactor.Id, m_WCETAdjustmentFactor);

            //CCode
            m_CCode = new Parameter("CCode", typeof(string), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_CCode.Id, m_CCode);
        }

        /// <summary>
        /// additional standard visitor pattern implementation for type specific serialization of this class. 
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The key names and value types written here must match what the serialization
            // constructor reads, e.g. Offset as UInt32 and BaseCycle as Int32.
            info.AddValue("m_ECU", m_ECU);

            //Offset
            info.AddValue("m_Offset", this.m_Offset.Value);
            // Only the first four parameters get an RW entry, matching the deserializing
            // constructor.
            info.AddValue("m_OffsetRW", this.m_Offset.Configurable);

            //BaseCycle
            info.AddValue("m_BaseCycle", this.m_BaseCycle.Value);
            info.AddValue("m_BaseCycleRW", this.m_BaseCycle.Configurable);

            //CycleRepetition
            info.AddValue("m_CycleRepetition", this.m_CycleRepetition.Value);
            info.AddValue("m_CycleRepetitionRW", this.m_CycleRepetition.Configurable);

            //m_WCET
            info.AddValue("m_WCET", this.m_WCET.Value);
            info.AddValue("m_WCETRW", this.m_WCET.Configurable);

            //WCETAdjustmentFactor
            info.AddValue("m_WCETAdjustmentFactor", this.m_WCETAdjustmentFactor.Value);

            //CCode
            info.AddValue("m_CCode", this.m_CCode.Value);

            // this will call the subclass and finally the superclass to
            // serialize the complete object
            base.GetObjectData(info, context);

        }

        /// <summary>
        /// <see cref="GetChilds"/> returns the Childs of type <see cref="EElementType"/> for a Element
        /// </summary>
        /// <param name="childType">The Type of Childs you want to get.</param>
        /// <returns>Returns a <see cref="IList"/> of Childs of the given Type.</returns>
        public override IList<IElement> GetChilds(EElementType childType)
        {
            // childless
            throw new IncorrectElementTypeException(childType);
        }

        /// <summary>
        /// <see cref="GetParents"/> returns the Parents of a Element of type <see cref="EElementType"/>.
        /// </summary>
        /// <param name="parentType">The Type of Parents you want to get.</param>
        /// <returns>Returns a <see cref="IList"/>.</returns>
        public override IList<IElement> GetParents(EElementType parentType)
        {
            IList<IElement> element;

            // Only ECU parents are tracked here. Any other type returns null instead of throwing,
            // unlike GetChilds, which throws for every type.
            switch (parentType)
            {
                case EElementType.ECU:
                    element = m_ECU;
                    break;
                default:
                    element = null;
                    break;
            }

            return element;
        }

        /// <summary>
        /// <see cref="RegisterChild"/> registers a Child to the Element.
        /// </summary>
        /// <param name="childElement">The Child to register.</param>
        public override void RegisterChild(IElementSuperUser childElement)
        {
            // This only delegates, because the element has no children of its own.
            base.RegisterChild(childElement);
        }

        /// <summary>
        /// <see cref="UnregisterChild"/> unregisters a Child from the Element.
        /// </summary>
        /// <param name="childElement">The Child to unregister.</param>
        public override void UnregisterChild(IElementSuperUser childElement)
        {
            base.UnregisterChild(childElement);
        }

        public override void RegisterParent(IElementSuperUser parentElement)
        {
            IElement o = parentElement as IElement;

            // Parents of other types are not kept locally but are still passed on to the base
            // class. If the parent is not an IElement, the as cast yields null, and for an ECU
            // that null is what gets added.
            switch (parentElement.Type)
            {
                case EElementType.ECU:
                    m_ECU.Add(o);
                    break;

            }

            base.RegisterParent(parentElement);
        }


        public override void UnregisterParent(IElementSuperUser parentElement)
        {
            IElement o = parentElement as IElement;
            switch (parentElement.Type)
            {
                case EElementType.ECU:
                    // Remove drops only the first matching entry and does nothing if the parent is
                    // absent. An ECU registered twice therefore needs two unregistrations.
                    m_ECU.Remove(o);
                    break;
            }

            base.UnregisterParent(parentElement);
        }
        #endregion
    }

}
