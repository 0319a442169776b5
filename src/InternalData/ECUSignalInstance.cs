/*
 * Models a signal instance as a leaf in an element graph: it takes no children and keeps one list
 * per allowed parent type (ECUSignal, ECUFrame, ECUSubFrame, InPort, OutPort). RegisterParent and
 * UnregisterParent sort the parent into its list by its Type and only then pass it to the base
 * Element, so an unsupported type throws before the base is reached. GetParents hands out those
 * same lists, not copies. Its bit position, endianness and update bit position parameters start
 * with no value and go into the shared parameter collection at construction.
 */
using System;
using System.Collections.Generic;

using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData
{
	internal class ECUSignalInstance : Element
	{
		IParameter m_BitPosition;
		IParameter m_Endianess;
		IParameter m_UpdateBitPosition;

		/// <summary>
		/// One list per parent type; GetParents returns these instances directly, so later
		/// registrations show up in a list a caller already holds.
		/// </summary>
		IList<IElement> m_ECUSignal;
		IList<IElement> m_ECUSubFrame;
		IList<IElement> m_ECUFrame;
		IList<IElement> m_InPort;
		IList<IElement> m_OutPort;

		public ECUSignalInstance(string id, SendMessage sendMessage)
			: base(id, sendMessage)
		{
			m_Type = EElementType.ECUSignalInstance;

			// The capacity of 1 is only a starting size; each list still grows if more parents of
			// that type register.
			m_ECUSignal = new List<IElement>(1);
			m_ECUSubFrame = new List<IElement>(1);
			m_ECUFrame = new List<IElement>(1);
			m_OutPort = new List<IElement>(1);
			m_InPort = new List<IElement>();

			CreateParameters();
		}

		protected void CreateParameters()
		{
			// Each parameter starts with a null value, is not configurable, and is stored under
			// its Id, here "BitPosition".
			m_BitPosition = new Parameter("BitPosition", typeof(UInt32), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_BitPosition.Id, m_BitPosition);
			m_Endianess = new Parameter("Endianess", typeof(EEndianessType), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_Endianess.Id, m_Endianess);


			m_UpdateBitPosition = new Parameter("UpdateBitPosition", typeof(Int16), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_UpdateBitPosition.Id, m_UpdateBitPosition);

		}

		public override IList<IElement> GetChilds(EElementType childType)
		{
			// A signal instance is a leaf: asking for children of any type throws.
			throw new IncorrectElementTypeException(childType);
		}

		public override IList<IElement> GetParents(EElementType parentType)
		{
			IList<IElement> parentsCollection;
			switch (parentType)
			{
				case EElementType.ECUSignal:
					parentsCollection = m_ECUSignal;
					break;
				case EElementType.ECUFrame:
					parentsCollection = m_ECUFrame;
					break;
				case EElementType.ECUSubFrame:
					parentsCollection = m_ECUSubFrame;
					break;
				case EElementType.InPort:
					parentsCollection = m_InPort;
					break;
				case EElementType.OutPort:
					parentsCollection = m_OutPort;
					break;
				default:
					// Any other type, including ECUSignalInstance itself, throws instead of
					// returning an empty list.
					throw new IncorrectElementTypeException(parentType);
			}
			return parentsCollection;
		}

		public override void RegisterChild(IElementSuperUser childElement)
		{
			// Registering or unregistering a child always throws, so the leaf rule also holds when
			// links are written.
			throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
		}

		public override void UnregisterChild(IElementSuperUser childElement)
		{
			throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
		}

		public override void RegisterParent(IElementSuperUser parentElement)
		{
			// The as cast yields null for an object that is not an IElement, while the switch
			// still reads Type from the original reference.
			IElement parent = parentElement as IElement;
			switch (parentElement.Type)
			{
				case EElementType.ECUSignal:
					// Add does not check for duplicates, so registering the same parent twice
					// lists it twice.
					m_ECUSignal.Add(parent);
					break;
				case EElementType.ECUFrame:
					m_ECUFrame.Add(parent);
					break;
				case EElementType.ECUSubFrame:
					m_ECUSubFrame.Add(parent);
					break;
				case EElementType.InPort:
					m_InPort.Add(parent);
					break;
				case EElementType.OutPort:
					m_OutPort.Add(parent);
					break;
				default:
					throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
			}
			// The base call comes last, so for an unsupported type the exception is thrown before
			// the base is ever called.
			base.RegisterParent(parentElement);
		}

		public override void UnregisterParent(IElementSuperUser parentElement)
		{
			IElement parent = parentElement as IElement;
			switch (parentElement.Type)
			{
				case EElementType.ECUSignal:
					// Remove drops only the first match and does nothing if the parent is absent;
					// the base is still called afterwards.
					m_ECUSignal.Remove(parent);
					break;
				case EElementType.ECUFrame:
					m_ECUFrame.Remove(parent);
					break;
				case EElementType.ECUSubFrame:
					m_ECUSubFrame.Remove(parent);
					break;
				case EElementType.InPort:
					m_InPort.Remove(parent);
					break;
				case EElementType.OutPort:
					m_OutPort.Remove(parent);
					break;
				default:
					throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
			}
			base.UnregisterParent(parentElement);
		}
	}
}
