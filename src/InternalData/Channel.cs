namespace torneTec.FlexRayMM.DataManager.InternalData
{
	using System;
	using System.Runtime.Serialization;
	using System.Collections.Generic;
	using System.Globalization;
	using torneTec.FlexRayMM.DataManager.Interfaces;
	using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
	using torneTec.FlexRayMM.MessageManager.Interfaces;

	/// <summary>
	/// Channel element class
	/// </summary>
	[Serializable]
	internal class Channel : Element
	{
		#region Fields

		/// <summary>
		/// long name (english) parameter object
		/// </summary>
		protected IParameter m_LongNameEn;

		/// <summary>
		/// long name (german) parameter object
		/// </summary>
		protected IParameter m_LongNameDe;

		/// <summary>
		/// description (english) parameter object
		/// </summary>
		protected IParameter m_DescriptionEn;

		/// <summary>
		/// description (german) parameter object
		/// </summary>
		protected IParameter m_DescriptionDe;

		/// <summary>
		/// membership list to cluster objects
		/// </summary>
		IList<IElement> m_Cluster;

		/// <summary>
		/// membership list to communication controller objects
		/// </summary>
		IList<IElement> m_CommunicationController;

		/// <summary>
		/// membership list to ecu frame objects
		/// </summary>
		IList<IElement> m_ECUFrame;

		/// <summary>
		/// flexray channel name parameter
		/// </summary>
		IParameter m_FlexRayChannelName;

		/// <summary>
		/// Bus type of the imported network
		/// </summary>
		IParameter m_Protocol;
		#endregion Fields


		/// <summary>
		/// Initializes a new instance of the <see cref="Channel"/> class.
		/// </summary>
		/// <param name="id">The identifier.</param>
		/// <param name="sendMessage">The send message.</param>
		public Channel(string id, SendMessage sendMessage)
			: base(id, sendMessage)
		{
			// Starting capacities only; the lists grow, and nothing here limits how many clusters
			// or communication controllers get linked.
			m_Type = EElementType.Channel;
			m_Cluster = new List<IElement>(1);
			m_CommunicationController = new List<IElement>(1);
			m_ECUFrame = new List<IElement>();

			// Creates every parameter with a null value and adds it to the parameter collection
			// under its id.
			CreateParameters();
		}


		/// <summary>
		/// Constructor or specialized deserialization constructor
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public Channel(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Any failure below, such as a missing list key or a value that cannot be converted,
			// is rethrown as a plain SerializationException with no inner exception.
			try
			{
				// These three keys must be present. GetValue throws for a missing name, and that
				// fails the whole load.
				m_Cluster = (IList<IElement>)info.GetValue("m_Cluster", typeof(IList<IElement>));
				m_CommunicationController = (IList<IElement>)info.GetValue("m_CommunicationController", typeof(IList<IElement>));
				m_ECUFrame = (IList<IElement>)info.GetValue("m_ECUFrame", typeof(IList<IElement>));

				// Must run before any saved value is applied, since the parameter fields are null
				// until this call.
				CreateParameters();
				object parameterValue;
				// A fixed culture, so a value stored as text converts the same on every machine
				// whatever its regional settings.
				IFormatProvider culture = CultureInfo.GetCultureInfo("en-US");
				// Saved parameter values are looked up in m_DeserializedParametes, which the base
				// constructor fills. A missing or null entry leaves the parameter at its null
				// default.
				if (m_DeserializedParametes.TryGetValue("m_LongNameEn", out parameterValue) && parameterValue != null)
				{
					m_LongNameEn.Value = Convert.ToString(parameterValue, culture);
				}
				if (m_DeserializedParametes.TryGetValue("m_LongNameDe", out parameterValue) && parameterValue != null)
				{
					m_LongNameDe.Value = Convert.ToString(parameterValue, culture);
				}
				if (m_DeserializedParametes.TryGetValue("m_DescriptionEn", out parameterValue) && parameterValue != null)
				{
					m_DescriptionEn.Value = Convert.ToString(parameterValue, culture);
				}
				if (m_DeserializedParametes.TryGetValue("m_DescriptionDe", out parameterValue) && parameterValue != null)
				{
					m_DescriptionDe.Value = Convert.ToString(parameterValue, culture);
				}
				if (m_DeserializedParametes.TryGetValue("m_FlexRayChannelName", out parameterValue) && parameterValue != null)
				{
					// Convert.ToChar takes a char or a one-character string. An empty or longer
					// string throws, and the load fails.
					m_FlexRayChannelName.Value = Convert.ToChar(parameterValue, culture);
				}

			}
			catch
			{
				throw new SerializationException();
			}
		}

		/// <summary>
		/// Rebuilds the interconnections.
		/// </summary>
		/// <param name="sendMessage">The send message.</param>
		public override void RebuildInterconnections(SendMessage sendMessage)
		{
			// Called after loading to re-link the channel: clusters go back in as parents,
			// controllers and frames as children.
			base.RebuildInterconnections(sendMessage);

			AddListToParents(m_Cluster);
			AddListToChilds(m_CommunicationController);
			AddListToChilds(m_ECUFrame);
		}

		/// <summary>
		/// Creates the parameters.
		/// </summary>
		protected void CreateParameters()
		{
			// Each id is the field name without the m_ prefix, while saving and loading use the
			// name with it. A new parameter needs all three places, or its value is lost on load.
			m_LongNameEn = new Parameter("LongNameEn", typeof(string), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_LongNameEn.Id, m_LongNameEn);
			m_LongNameDe = new Parameter("LongNameDe", typeof(string), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_LongNameDe.Id, m_LongNameDe);
			m_DescriptionEn = new Parameter("DescriptionEn", typeof(string), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_DescriptionEn.Id, m_DescriptionEn);
			m_DescriptionDe = new Parameter("DescriptionDe", typeof(string), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_DescriptionDe.Id, m_DescriptionDe);
			m_FlexRayChannelName = new Parameter("FlexRayChannelName", typeof(char), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_FlexRayChannelName.Id, m_FlexRayChannelName);
			m_Protocol = new Parameter("Protocol", typeof(EProtocolType), null, false, m_SendMessage);
			m_ParametersCollection.Add(m_Protocol.Id, m_Protocol);
		}


		#region Serialization
		/// <summary>
		/// Populates a SerializationInfo with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The System.Runtime.Serialization.SerializationInfo to populate
		/// with data.</param>
		/// <param name="context">The destination (see System.Runtime.Serialization.StreamingContext)
		/// for this serialization.</param>
		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// These keys must match the names the deserializing constructor looks up. A renamed
			// key loses that value on load.
			info.AddValue("m_Cluster", m_Cluster);
			info.AddValue("m_CommunicationController", m_CommunicationController);
			info.AddValue("m_ECUFrame", m_ECUFrame);
			info.AddValue("m_LongNameEn", m_LongNameEn.Value);
			info.AddValue("m_LongNameDe", m_LongNameDe.Value);
			info.AddValue("m_DescriptionEn", m_DescriptionEn.Value);
			info.AddValue("m_DescriptionDe", m_DescriptionDe.Value);
			info.AddValue("m_FlexRayChannelName", m_FlexRayChannelName.Value);

			base.GetObjectData(info, context);
		}

		#endregion Serialization


		#region Generated iterator interface implementation
		/// <summary>
		/// Returns list of child (access) elements of a given element type.
		/// </summary>
		/// <param name="childType">The child type.</param>
		/// <returns></returns>
		public override IList<IElement> GetChilds(EElementType childType)
		{
			switch (childType)
			{
				// Returns the stored list itself, not a copy, so a caller that changes it changes
				// this channel's relations.
				case EElementType.CommunicationController: return m_CommunicationController;
				case EElementType.ECUFrame: return m_ECUFrame;
				default:
					{
						// Cluster is a parent, not a child, so asking for it here throws as well.
						throw new IncorrectElementTypeException(childType);
					}
			}
		}


		/// <summary>
		/// Returns list of parent (innherit) elements of a given element type.
		/// </summary>
		/// <param name="parentType">The parent type.</param>
		/// <returns></returns>
		public override IList<IElement> GetParents(EElementType parentType)
		{
			switch (parentType)
			{
				case EElementType.Cluster: return m_Cluster;
				default:
					{
						throw new IncorrectElementTypeException(parentType);
					}
			}
		}

		/// <summary>
		/// Registers the child.
		/// </summary>
		/// <param name="childElement">The child element.</param>
		public override void RegisterChild(IElementSuperUser childElement)
		{
			IElement childElementInterface = childElement as IElement;

			switch (childElement.Type)
			{
				case EElementType.CommunicationController:
					{
						// Nothing here stops the same element being added twice, and the list then
						// holds it twice.
						m_CommunicationController.Add(childElementInterface);
						break;
					}

				case EElementType.ECUFrame:
					{
						m_ECUFrame.Add(childElementInterface);
						break;
					}

				// In and out ports are accepted but kept in no list here. Only the base
				// registration records them, and GetChilds still throws for these types.
				case EElementType.InPort:
				case EElementType.OutPort:
					{
						break;
					}

				default:
					{
						// Throws before the base call, so an element of an unexpected type is
						// registered nowhere.
						throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
					}
			}

			base.RegisterChild(childElement);
		}

		/// <summary>
		/// Unregisters the child.
		/// </summary>
		/// <param name="childElement">The child element.</param>
		public override void UnregisterChild(IElementSuperUser childElement)
		{
			IElement childElementInterface = childElement as IElement;

			switch (childElement.Type)
			{
				case EElementType.CommunicationController:
					{
						m_CommunicationController.Remove(childElementInterface);
						break;
					}

				case EElementType.ECUFrame:
					{
						m_ECUFrame.Remove(childElementInterface);
						break;
					}

				case EElementType.InPort:
				case EElementType.OutPort:
					{
						break;
					}

				default:
					{
						throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
					}
			}

			base.UnregisterChild(childElement);
		}

		/// <summary>
		/// Registers the parent.
		/// </summary>
		/// <param name="parentElement">The parent element.</param>
		public override void RegisterParent(IElementSuperUser parentElement)
		{
			IElement parentElementInterface = parentElement as IElement;

			switch (parentElement.Type)
			{
				case EElementType.Cluster:
					{
						// Only a cluster is accepted as parent. Any other type throws before the
						// base registration runs.
						m_Cluster.Add(parentElementInterface);
						break;
					}

				default:
					{
						throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
					}
			}
			base.RegisterParent(parentElement);
		}

		/// <summary>
		/// Unregisters the parent.
		/// </summary>
		/// <param name="parentElement">The parent element.</param>
		public override void UnregisterParent(IElementSuperUser parentElement)
		{
			IElement parentElementInterface = parentElement as IElement;

			switch (parentElement.Type)
			{
				case EElementType.Cluster:
					{
						m_Cluster.Remove(parentElementInterface);
						break;
					}

				default:
					{
						throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
					}
			}

			base.UnregisterParent(parentElement);
		}

		#endregion Generated iterator interface implementation

	}
}
