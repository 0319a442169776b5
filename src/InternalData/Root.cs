/*
 * Represents the element of type Root. It has no parents, keeps three typed child lists for
 * clusters, ECU signals and HIL signals, and holds ten descriptive parameters. A new root starts
 * with empty lists and parameters. The deserializing constructor restores the lists, recreates the
 * parameters with their defaults, and then copies saved values over them, using the keys that
 * GetObjectData writes. RegisterChild and UnregisterChild place each child in its list by type
 * before the base bookkeeping runs. Any other child type, and every parent operation, raises
 * IncorrectElementTypeException.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Collections.Generic;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.ProjectManager.Interfaces;
using System.Globalization;
using torneTec.FlexRayMM.MessageManager;

namespace torneTec.FlexRayMM.DataManager.InternalData
{
    [Serializable]
    internal class Root : Element
    {
        /// <summary>
        /// The four text parameters are protected, unlike the others, so derived classes can reach
        /// them directly.
        /// </summary>
        protected IParameter m_LongNameEn;
        protected IParameter m_LongNameDe;
        protected IParameter m_DescriptionEn;
        protected IParameter m_DescriptionDe;
        private IParameter m_RevisionLabel;
        private IParameter m_ECUNetworkFileName;
        private IParameter m_ECUNetworkFileFormat;
        private IParameter m_ECUNetworkFileVersion;
        private IParameter m_ECUNetworkFileTime;
        private IParameter m_DataManagerAssemblyVersion;
        
        /// <summary>
        /// One list per accepted child type; GetChilds hands out these instances, so callers share
        /// any later changes.
        /// </summary>
        private IList<IElement> m_Cluster;
        private IList<IElement> m_ECUSignal;
        private IList<IElement> m_HILSignal;

        #region constructors
        public Root(string id, SendMessage sendMessage)
            : base(id, sendMessage)
        {
            m_Type = EElementType.Root;
            // Capacity 1 only sizes the first buffer; the list still grows as more clusters are
            // registered.
            m_Cluster = new List<IElement>(1);
            m_ECUSignal = new List<IElement>();
            m_HILSignal = new List<IElement>();
            // The parameter fields stay null until this call, so nothing may read them or
            // m_ParametersCollection before it.
            CreateParameters();
        }

        public Root(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Any failure below is rethrown as a bare SerializationException, and the original
            // exception is discarded. Failures include a list entry missing from info, a value
            // that cannot be converted, or a stored version that is not a Version.
            try
            {
                m_Cluster = (IList<IElement>)info.GetValue("m_Cluster", typeof(IList<IElement>));
                m_ECUSignal = (IList<IElement>)info.GetValue("m_ECUSignal", typeof(IList<IElement>));
                m_HILSignal = (IList<IElement>)info.GetValue("m_HILSignal", typeof(IList<IElement>));
                // Every parameter is first created with its default. The checks below then
                // overwrite only values that were saved and are non-null, so a stream lacking a
                // key still loads with that default.
                CreateParameters();
                object data;
                // Values are converted with en-US rules whatever the machine's culture, so a date
                // saved as a string is read with the month before the day.
                System.IFormatProvider formatProvider = CultureInfo.GetCultureInfo("en-US");
                // The keys are the field names used in GetObjectData, not the parameter Ids such
                // as LongNameEn, so both sides must be renamed together.
                if (this.m_DeserializedParametes.TryGetValue("m_LongNameEn", out data) && (data != null))
                {
                    m_LongNameEn.Value = Convert.ToString(data, formatProvider);
                }
                if (this.m_DeserializedParametes.TryGetValue("m_LongNameDe", out data) && (data != null))
                {
                    m_LongNameDe.Value = Convert.ToString(data, formatProvider);
                }
                if (this.m_DeserializedParametes.TryGetValue("m_DescriptionEn", out data) && (data != null))
                {
                    m_DescriptionEn.Value = Convert.ToString(data, formatProvider);
                }
                if (this.m_DeserializedParametes.TryGetValue("m_DescriptionDe", out data) && (data != null))
                {
                    m_DescriptionDe.Value = Convert.ToString(data, formatProvider);
                }
                if (this.m_DeserializedParametes.TryGetValue("m_RevisionLabel", out data) && (data != null))
                {
                    m_RevisionLabel.Value = Convert.ToString(data, formatProvider);
                }
                if (this.m_DeserializedParametes.TryGetValue("m_ECUNetworkFileName", out data) && (data != null))
                {
                    m_ECUNetworkFileName.Value = Convert.ToString(data, formatProvider);
                }
                if (this.m_DeserializedParametes.TryGetValue("m_ECUNetworkFileFormat", out data) && (data != null))
                {
                    m_ECUNetworkFileFormat.Value = Convert.ToString(data, formatProvider);
                }
                if (this.m_DeserializedParametes.TryGetValue("m_ECUNetworkFileVersion", out data) && (data != null))
                {
                    m_ECUNetworkFileVersion.Value = Convert.ToString(data, formatProvider);
                }
                if (this.m_DeserializedParametes.TryGetValue("m_ECUNetworkFileTime", out data) && (data != null))
                {
                    // Convert.ToDateTime returns a stored DateTime unchanged and parses a string
                    // with the en-US format provider.
                    m_ECUNetworkFileTime.Value = Convert.ToDateTime(data, formatProvider);
                }
                if (this.m_DeserializedParametes.TryGetValue("m_DataManagerAssemblyVersion", out data) && (data != null))
                {
                    // A direct cast: a non-null value of any type other than Version throws here
                    // and surfaces as SerializationException.
                    m_DataManagerAssemblyVersion.Value = (Version)data;
                }
            }
            catch
            {
                throw new SerializationException();
            }
        }
        #endregion

        #region IElement
        /// <summary>
        /// Runs the base rebuild with the given sink first, then passes the cluster, ECU signal and
        /// HIL signal lists to AddListToChilds in that order.
        /// </summary>
        public override void RebuildInterconnections(SendMessage sendMessage)
        {
            base.RebuildInterconnections(sendMessage);
            AddListToChilds(m_Cluster);
            AddListToChilds(m_ECUSignal);
            AddListToChilds(m_HILSignal);
        }
        /// <summary>
        /// create the parameters and add them to the parameter collection
        /// </summary>
        protected void CreateParameters()
        {
            // Each parameter is registered under its own Id, so the collection keys are
            // LongNameEn, LongNameDe and so on. All of them start as null except
            // ECUNetworkFileTime, which starts at the default DateTime value.
            m_LongNameEn = new Parameter("LongNameEn", typeof(string), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_LongNameEn.Id, m_LongNameEn);
            m_LongNameDe = new Parameter("LongNameDe", typeof(string), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_LongNameDe.Id, m_LongNameDe);
            m_DescriptionEn = new Parameter("DescriptionEn", typeof(string), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_DescriptionEn.Id, m_DescriptionEn);
            m_DescriptionDe = new Parameter("DescriptionDe", typeof(string), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_DescriptionDe.Id, m_DescriptionDe);
            m_RevisionLabel = new Parameter("RevisionLabel", typeof(string), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_RevisionLabel.Id, m_RevisionLabel);
            m_ECUNetworkFileName = new Parameter("ECUNetworkFileName", typeof(string), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_ECUNetworkFileName.Id, m_ECUNetworkFileName);
            m_ECUNetworkFileFormat = new Parameter("ECUNetworkFileFormat", typeof(string), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_ECUNetworkFileFormat.Id, m_ECUNetworkFileFormat);
            m_ECUNetworkFileVersion = new Parameter("ECUNetworkFileVersion", typeof(string), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_ECUNetworkFileVersion.Id, m_ECUNetworkFileVersion);
            m_ECUNetworkFileTime = new Parameter("ECUNetworkFileTime", typeof(DateTime), new DateTime(), false, m_SendMessage);
            m_ParametersCollection.Add(m_ECUNetworkFileTime.Id, m_ECUNetworkFileTime);
            // Typed as System.Version to match the direct cast used when the value is restored.
            m_DataManagerAssemblyVersion = new Parameter("DataManagerAssemblyVersion", typeof(System.Version), null, false, m_SendMessage);
            m_ParametersCollection.Add(m_DataManagerAssemblyVersion.Id, m_DataManagerAssemblyVersion);
        }
        /// <summary>
        /// Under code access security, callers must hold the serialization formatter permission.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the three child lists and the raw parameter values under field-name keys,
            // then lets the base class add its own entries; the deserializing constructor reads
            // the same keys back.
            info.AddValue("m_Cluster", m_Cluster);
            info.AddValue("m_ECUSignal", m_ECUSignal);
            info.AddValue("m_HILSignal", m_HILSignal);
            info.AddValue("m_LongNameEn", m_LongNameEn.Value);
            info.AddValue("m_LongNameDe", m_LongNameDe.Value);
            info.AddValue("m_DescriptionEn", m_DescriptionEn.Value);
            info.AddValue("m_DescriptionDe", m_DescriptionDe.Value);
            info.AddValue("m_RevisionLabel", m_RevisionLabel.Value);
            info.AddValue("m_ECUNetworkFileName", m_ECUNetworkFileName.Value);
            info.AddValue("m_ECUNetworkFileFormat", m_ECUNetworkFileFormat.Value);
            info.AddValue("m_ECUNetworkFileVersion", m_ECUNetworkFileVersion.Value);
            info.AddValue("m_ECUNetworkFileTime", m_ECUNetworkFileTime.Value);
            info.AddValue("m_DataManagerAssemblyVersion", m_DataManagerAssemblyVersion.Value);
            base.GetObjectData(info, context);
        }
        /// <returns>all child elements for the given type</returns>
        public override IList<IElement> GetChilds(EElementType childType)
        {
            // Returns the stored list itself rather than a copy. For example,
            // GetChilds(EElementType.Cluster) yields m_Cluster, while GetChilds(EElementType.Root)
            // falls to the default case and throws.
            switch (childType)
            {
                #region group EElementType.ECUSignal
                case EElementType.ECUSignal:
                    return m_ECUSignal;
                #endregion
                #region group EElementType.HILSignal
                case EElementType.HILSignal:
                    return m_HILSignal;
                #endregion
                #region group EElementType.Cluster
                case EElementType.Cluster:
                    return m_Cluster;
                #endregion
                default:
                    throw new IncorrectElementTypeException(childType);
            }
        }

        /// <summary>
        /// there are no parents for the Configuration
        /// </summary>
        public override IList<IElement> GetParents(EElementType parentType)
        {
            // Throws for every parent type, because a root never has parents.
            throw new IncorrectElementTypeException(parentType);
        }
        #endregion

        #region internal access (DataStructureSuperUser role of the Data Manager)
        /// <summary>
        /// this element becomes a child element of the Configuration
        /// </summary>
        public override void RegisterChild(IElementSuperUser childElement)
        {
            // The cast cannot fail for a non-null argument, because IElementSuperUser extends
            // IElement; a null argument fails at childElement.Type.
            IElement element = childElement as IElement;
            switch (childElement.Type)
            {
                #region group EElementType.ECUSignal
                case EElementType.ECUSignal:
                    // No duplicate check is made here, so registering the same element twice lists
                    // it twice.
                    m_ECUSignal.Add(element);
                    break;
                #endregion
                #region group EElementType.HILSignal
                case EElementType.HILSignal:
                    m_HILSignal.Add(element);
                    break;
                #endregion
                #region group EElementType.Cluster
                case EElementType.Cluster:
                    m_Cluster.Add(element);
                    break;
                #endregion
                // An unsupported type throws before base.RegisterChild runs, so neither the lists
                // nor the base bookkeeping change.
                default:
                    throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
            }
            base.RegisterChild(childElement);
        }
        /// <summary>
        /// this element is no longer a child element of the Configuration
        /// </summary>
        public override void UnregisterChild(IElementSuperUser childElement)
        {
            IElement element = childElement as IElement;
            switch (childElement.Type)
            {
                #region group EElementType.ECUSignal
                case EElementType.ECUSignal:
                    // Remove drops only the first matching entry and ignores an element that is
                    // not listed; base.UnregisterChild is still called in that case.
                    m_ECUSignal.Remove(element);
                    break;
                #endregion
                #region group EElementType.HILSignal
                case EElementType.HILSignal:
                    m_HILSignal.Remove(element);
                    break;
                #endregion
                #region group EElementType.Cluster
                case EElementType.Cluster:
                    m_Cluster.Remove(element);
                    break;
                #endregion
                default:
                    // As in RegisterChild, an unsupported type throws before the base class is
                    // touched.
                    throw new IncorrectElementTypeException(childElement.Id, childElement.Type);
            }
            base.UnregisterChild(childElement);
        }

        /// <summary>
        /// there can´t be a parent element for the configuration
        /// </summary>
        public override void RegisterParent(IElementSuperUser parentElement)
        {
            // Attaching a parent is always rejected, and the exception reports the parent's Id and
            // type.
            throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
        }

        /// <summary>
        /// there can´t be a parent element for the configuration
        /// </summary>
        public override void UnregisterParent(IElementSuperUser parentElement)
        {
            // Detaching is rejected the same way, so the root never takes part in a parent
            // relation from the child side.
            throw new IncorrectElementTypeException(parentElement.Id, parentElement.Type);
        }
        #endregion
    }
}
