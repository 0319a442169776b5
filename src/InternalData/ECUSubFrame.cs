/*
 * Models a sub-frame that sits between frame multiplexers above and signal instances below. It
 * keeps one parent list for ECUFrameMultiplexer and one child list for ECUSignalInstance. The
 * register and unregister methods check the other element's Type, update the matching list, and
 * only then call the base Element, so any other type throws before the base is reached. GetChilds
 * and GetParents return those lists themselves. At construction it creates its naming, layout,
 * timing and triggering parameters and stores each in the shared parameter collection under its
 * Id.
 */
using System;
using System.Collections.Generic;

using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData
{
	internal class ECUSubFrame : Element
	{
		/// <summary>
		/// Protected, unlike the other parameters here, so derived types can reach the long name
		/// and description fields.
		/// </summary>
		protected IParameter m_LongNameEn;
		protected IParameter m_LongNameDe;
		protected IParameter m_DescriptionEn;
		protected IParameter m_DescriptionDe;

		IParameter m_SwitchCode;
		IParameter m_BitPosition;
		IParameter m_Endianess;
		IParameter m_Length;
		IParameter m_FrameTriggeringType;
		IParameter m_DebounceTimeRange;
		IParameter m_DebounceTimeRangeToleranceRelative;
		IParameter m_DebounceTimeRangeToleranceAbsolute;
		IParameter m_RepeatingTimeRange;
		IParameter m_RepeatingTimeRangeToleranceRelative;
		IParameter m_RepeatingTimeRangeToleranceAbsolute;
        /// <summary>
        /// Holds a list of strings rather than a single value, and is the only parameter here
        /// created with a non-null starting value.
        /// </summary>
        IParameter m_FrameTriggeringId;

		/// <summary>
		/// Both lists are handed out by GetParents and GetChilds without copying, so a caller
		/// holding one sees later changes.
		/// </summary>
		IList<IElement> m_ECUFrameMultiplexer;
		IList<IElement> m_ECUSignalInstance;

		public ECUSubFrame(string id, SendMessage sendMessage)
			: base(id, sendMessage)
		{
			m_Type = EElementType.ECUSubFrame;

			// The capacity of 1 is only a starting size; the list grows if more multiplexers
			// register.
			m_ECUFrameMultiplexer = new List<IElement>(1);
			m_ECUSignalInstance = new List<IElement>();

			CreateParameters();
		}

		protected void CreateParameters()
		{
			// All sixteen parameters are created non-configurable and keyed by their Id string in
			// the collection.
			m_LongNameEn = new Parameter("LongNameEn", typeof(string), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_LongNameEn.Id, m_LongNameEn);

			m_LongNameDe = new Parameter("LongNameDe", typeof(string), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_LongNameDe.Id, m_LongNameDe);

			m_DescriptionEn = new Parameter("DescriptionEn", typeof(string), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_DescriptionEn.Id, m_DescriptionEn);

			m_DescriptionDe = new Parameter("DescriptionDe", typeof(string), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_DescriptionDe.Id, m_DescriptionDe);

			m_SwitchCode = new Parameter("SwitchCode", typeof(UInt32), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_SwitchCode.Id, m_SwitchCode);
			m_BitPosition = new Parameter("BitPosition", typeof(UInt32), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_BitPosition.Id, m_BitPosition);
			m_Endianess = new Parameter("Endianess", typeof(EEndianessType), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_Endianess.Id, m_Endianess);
			m_Length = new Parameter("Length", typeof(UInt32), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_Length.Id, m_Length);
			m_FrameTriggeringType = new Parameter("FrameTriggeringType", typeof(EFrameTriggeringType), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_FrameTriggeringType.Id, m_FrameTriggeringType);
			// The debounce and repeating time ranges are Double, each with a relative and an
			// absolute tolerance kept as separate parameters.
			m_DebounceTimeRange = new Parameter("DebounceTimeRange", typeof(Double), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_DebounceTimeRange.Id, m_DebounceTimeRange);
			m_DebounceTimeRangeToleranceRelative = new Parameter("DebounceTimeRangeToleranceRelative", typeof(Double), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_DebounceTimeRangeToleranceRelative.Id, m_DebounceTimeRangeToleranceRelative);
			m_DebounceTimeRangeToleranceAbsolute = new Parameter("DebounceTimeRangeToleranceAbsolute", typeof(Double), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_DebounceTimeRangeToleranceAbsolute.Id, m_DebounceTimeRangeToleranceAbsolute);
			m_RepeatingTimeRange = new Parameter("RepeatingTimeRange", typeof(Double), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_RepeatingTimeRange.Id, m_RepeatingTimeRange);
			m_RepeatingTimeRangeToleranceRelative = new Parameter("RepeatingTimeRangeToleranceRelative", typeof(Double), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_RepeatingTimeRangeToleranceRelative.Id, m_RepeatingTimeRangeToleranceRelative);
			m_RepeatingTimeRangeToleranceAbsolute = new Parameter("RepeatingTimeRangeToleranceAbsolute", typeof(Double), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_RepeatingTimeRangeToleranceAbsolute.Id, m_RepeatingTimeRangeToleranceAbsolute);
			// A new empty list is made for each sub-frame, so two sub-frames never start out
			// sharing one list object.
			m_FrameTriggeringId = new Parameter("FrameTriggeringId", typeof(IList<String>), new List<String>(), false, m_SendMessage);
			m_ParametersCollection.Add(m_FrameTriggeringId.Id, m_FrameTriggeringId);
		}

		public override IList<IElement> GetChilds(EElementType childType)
		{
			IList<IElement> childsCollection;
			switch (childType)
			{
				case EElementType.ECUSignalInstance:
					childsCollection = m_ECUSignalInstance;
					break;
				default:
					// Only signal instances are children; any other type throws instead of giving
					// an empty list.
					throw new IncorrectElementTypeException(childType);
			}
			return childsCollection;
		}

		public override IList<IElement> GetParents(EElementType parentType)
		{
			IList<IElement> parentsCollection;
			switch (parentType)
			{
				case EElementType.ECUFrameMultiplexer:
					parentsCollection = m_ECUFrameMultiplexer;
					break;
				default:
					// Only frame multiplexers are parents; any other type throws.
					throw new IncorrectElementTypeException(parentType);
			}
			return parentsCollection;
		}

		public override void RegisterChild(IElementSuperUser childElement)
		{
			// The as cast yields null for an object that is not an IElement, while the switch
			// still reads Type from the original reference.
			IElement child = childElement as IElement;
			switch (childElement.Type)
			{
				case EElementType.ECUSignalInstance:
					// Add does not check for duplicates, so registering the same signal instance
					// twice lists it twice.
					m_ECUSignalInstance.Add(child);
					break;
				default:
					throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
			}
			// The base is called only after the local list accepts the child, so an unsupported
			// type never reaches it.
			base.RegisterChild(childElement);
		}

		public override void UnregisterChild(IElementSuperUser childElement)
		{
			IElement child = childElement as IElement;
			switch (childElement.Type)
			{
				case EElementType.ECUSignalInstance:
					// Remove drops only the first match and does nothing if the child is absent;
					// the base is still called afterwards.
					m_ECUSignalInstance.Remove(child);
					break;
				default:
					throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
			}
			base.UnregisterChild(childElement);
		}

		public override void RegisterParent(IElementSuperUser parentElement)
		{
			IElement parent = parentElement as IElement;
			switch (parentElement.Type)
			{
				case EElementType.ECUFrameMultiplexer:
					// Add does not check for duplicates, so one multiplexer registered twice
					// appears twice.
					m_ECUFrameMultiplexer.Add(parent);
					break;
				default:
					throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
			}
			// Called only for an accepted type, after the local list is updated.
			base.RegisterParent(parentElement);
		}

		public override void UnregisterParent(IElementSuperUser parentElement)
		{
			IElement parent = parentElement as IElement;
			switch (parentElement.Type)
			{
				case EElementType.ECUFrameMultiplexer:
					// Removing a multiplexer that was never registered leaves the list unchanged
					// and still calls the base.
					m_ECUFrameMultiplexer.Remove(parent);
					break;
				default:
					throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
			}
			base.UnregisterParent(parentElement);
		}
	}
}
