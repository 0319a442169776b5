/*
 * Holds one named, typed setting of an element: its Id and Type are fixed at construction, while
 * Value, Min, Max and Configurable can be changed through their setters. The first constructor
 * leaves Min and Max null, and the second sets all three. UpdateSendMessage replaces the delegate
 * passed in at construction.
 */
using System;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.InternalData
{
	[Serializable]
	internal class Parameter : IParameter
	{
		protected string m_Id;

		protected object m_Value;
		protected object m_Min;
		protected object m_Max;

		protected Type m_Type;
		protected bool m_Configurable;

		private SendMessage m_SendMessage;

		public Parameter(string id, Type type, object value, bool configurable, SendMessage sendMessage)
		{
			m_Id = id;
			m_Type = type;
			m_Configurable = configurable;
			m_SendMessage = sendMessage;

			m_Value = value;
		}

		public Parameter(string id, Type type, object min, object max, object value, bool configurable, SendMessage sendMessage)
		{
			m_Id = id;
			m_Type = type;
			m_Configurable = configurable;
			m_SendMessage = sendMessage;

			m_Value = value;
			m_Min = min;
			m_Max = max;

			m_Value = value;
		}

		public void UpdateSendMessage(SendMessage sendMessage)
		{
			m_SendMessage = sendMessage;
		}

		public object Min
		{
			get
			{
				return m_Min;
			}
			set
			{
				m_Min = value;
			}
		}

		/// <summary>
		/// Value is stored as object, and the setter keeps whatever it is given without checking it
		/// against Type or against Min and Max.
		/// </summary>
		public object Value
		{
			get
			{
				return m_Value;
			}
			set
			{
				m_Value = value;
			}
		}

		public bool Configured
		{
			get
			{
				return false; 
			}
		}

		public bool Configurable
		{
			get
			{
				return m_Configurable;
			}
			set
			{
				m_Configurable = value;
			}
		}

		public object Max
		{
			get
			{
				return m_Max;
			}
			set
			{
				m_Max = value;
			}
		}

		public string Id
		{
			get
			{
				return m_Id;
			}
		}

		public Type Type
		{
			get
			{
				return m_Type;
			}
		}
	}
}
