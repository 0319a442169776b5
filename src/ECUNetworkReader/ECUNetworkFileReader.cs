namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
    using System;
    using System.Collections;
    using System.Reflection;
    using torneTec.FlexRayMM.DataManager.ECUNetworkReader.FIBEX;
    using torneTec.FlexRayMM.DataManager.InternalData;
    using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
    using torneTec.FlexRayMM.DataManager.Interfaces;
    using torneTec.FlexRayMM.MessageManager.Interfaces;
    using torneTec.FlexRayMM.ProjectManager.Interfaces;

    using System.Globalization;

    /// <summary>
    /// Builds the internal data structures from the specified source
    /// and a specified import plant. 
    /// Primarily created by the torneTec.FlexRayMM.DataManager.
    /// </summary>
    internal class ECUNetworkFileReader : IECUNetworkFileReader, IProjectComponent
    {
        /// <summary>
        /// Delegate used to send a message.
        /// </summary>
        protected SendMessage m_SendMessage;

        /// <summary>
        /// Reference to <see cref="DataManager.ECUNetworkData"/>.
        /// </summary>
        private IDataStructureSuperUser m_ECUNetworkData;

        /// <summary>
        /// Collects information about the project's FIBEX file
        /// when a project is opened.
        /// </summary>
        private ECUNetworkFileInfo m_ECUNetworkFileInfo, m_ProjectECUNetworkFileInfo;

        #region constructors

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ECUNetworkFileReader"/> class.
        /// </summary>
        /// <param name="sendMessage">Delegate used to send a message.</param>
        public ECUNetworkFileReader(SendMessage sendMessage)
        {
            this.m_SendMessage = sendMessage;
        }

        #endregion

        #region internal methods

        #region SetDataStructuresReferences

        /// <summary>
        /// Sets the (new) data structure reference. It is called after the data manager
        /// creates the internal data structure, or when the project will be unloaded.
        /// </summary>
        /// <param name="ECUNetworkData">
        /// Reference to the <see cref="DataManager.ECUNetworkData"/>.
        /// </param>
        internal void SetDataStructuresReferences
            (IDataStructureSuperUser ECUNetworkData)
        {
            this.m_ECUNetworkData = ECUNetworkData;
        }

        #endregion

        #endregion

        #region private methods

        #region InstantiateECUNetworkFileReaderWorkerCreator

        /// <summary>
        /// Instantiates the ECUNetworkFileReaderWorkerCreator for the given format.
        /// </summary>
        /// <param name="inputFileFormat">The format of the input file.</param>
        /// <returns>An ECUNetworkFileReaderWorkerCreator.</returns>
        private ECUNetworkFileReaderWorkerCreator InstantiateECUNetworkFileReaderWorkerCreator(string inputFileFormat)
        {
            ECUNetworkFileReaderWorkerCreator ECUNetworkFileReaderWorkerCreator;
            // The comparison is case-insensitive with a fixed culture, so "fibex" matches. Any
            // other format reports EIDUnknownFormatImportCalled and throws InvalidDataException.
            if (String.Compare(inputFileFormat,
                "FIBEX",
                true,
                CultureInfo.GetCultureInfo("en-US")) == 0)
            {
                ECUNetworkFileReaderWorkerCreator
    = new ECUNetworkFIBEXReaderWorkerCreator(this.m_SendMessage);
            }
            else
            {
                this.m_SendMessage.Invoke(
                    MessageIDList.EIDUnknownFormatImportCalled,
                    MessagePriority.Important,
                    this,
                    null);
                throw new System.IO.InvalidDataException();
            }

            return ECUNetworkFileReaderWorkerCreator;
        }

        #endregion

        #region GetECUNetworkFileInfo

        /// <summary>
        /// Collects the <see cref="ECUNetworkFileInfo"/>.
        /// </summary>
        /// <param name="ECUNetworkFileReaderWorkerCreator">
        /// The <see cref="ECUNetworkFileReaderWorkerCreator"/>
        /// instantiated in <see
        /// cref="InstantiateECUNetworkFileReaderWorkerCreator"/>.
        /// </param>
        /// <param name="inputFileName">
        /// The FIBEX file that will be loaded.
        /// </param>
        private ECUNetworkFileInfo
            GetECUNetworkFileInfo(
            ECUNetworkFileReaderWorkerCreator
            ECUNetworkFileReaderWorkerCreator,
            string inputFileName)
        {
            ECUNetworkFileInfo _ECUNetworkFileInfo =
            ECUNetworkFileReaderWorkerCreator.
                CollectECUNetworkFileInfo(inputFileName);

            return _ECUNetworkFileInfo;
        }

        #endregion

        #endregion

        #region IECUNetworkFileReader Members

        /// <summary>
        /// Imports an ECU network from a FIBEX file and builds <see
        /// cref="ECUNetworkData"/>
        /// </summary>
        /// <param name="inputFileName">
        /// The name of the FIBEX file.
        /// </param>
        /// <param name="inputFileFormat">
        /// The format of the file that is expected to be imported next.
        /// The specified format will be verified against the file's format that
        /// is stored inside the file.
        /// </param>
        public void ImportECUNetwork(
            string inputFileName,
            string inputFileFormat)
        {
            this.m_SendMessage
                (MessageIDList.EIDImportStarted,
                MessagePriority.SuperImportant,
                this,
                inputFileName);

            // This is set while a project's stored file info is pending, and the new file must
            // then match it. CompareFibex runs outside the try below, so its ArgumentException
            // skips the failure messages and the Clear.
            if (m_ProjectECUNetworkFileInfo != null)
            {
                CompareFibex(out ECUNetworkFileReaderWorkerCreator ECUNetworkFileReaderWorkerCreator, inputFileName);
            }
            // Any failure clears the partly built data and comes out as ApplicationException.
            // InvalidDataException stands for a format problem; any other exception also reports
            // EIDUnknownError.
            try
            {
                ECUNetworkFileReaderWorkerCreator ECUNetworkFileReaderWorkerCreator =
                    InstantiateECUNetworkFileReaderWorkerCreator(inputFileFormat);

                this.m_ECUNetworkFileInfo =
                    GetECUNetworkFileInfo(ECUNetworkFileReaderWorkerCreator,
                    inputFileName);

                // The bus type read from the file chooses both the worker and the import filter.
                ECUNetworkFileReaderWorker ECUNetworkFileReaderWorker =
                    ECUNetworkFileReaderWorkerCreator.
                    CreateECUNetworkFileReader(
                        inputFileName,
                        EReadOperationType.Import,
                        this.m_ECUNetworkFileInfo, this.m_ECUNetworkFileInfo.ECUNetworkFileBusType);

                ECUNetworkFileReaderWorker.ReadECUNetwork(
                    inputFileName,
                    this.m_ECUNetworkData, new ImportFilter { CurrentBusType = this.m_ECUNetworkFileInfo.ECUNetworkFileBusType });
            }
            catch (System.IO.InvalidDataException)
            {
                this.m_SendMessage.Invoke(
                   MessageIDList.EIDImportFailedFormat,
                   MessagePriority.Important,
                   this,
                   inputFileName);
                this.m_ECUNetworkData.Clear();
                throw new ApplicationException();
            }
            catch (Exception)
            {
                this.m_SendMessage.Invoke(
                   MessageIDList.EIDUnknownError,
                   MessagePriority.Important,
                   this,
                   null);
                this.m_SendMessage.Invoke(
                   MessageIDList.EIDImportFailedFormat,
                   MessagePriority.Important,
                   this,
                   inputFileName);
                this.m_ECUNetworkData.Clear();
                throw new ApplicationException();
            }

            // This is reached only after success. Later imports are no longer compared against the
            // project's file.
            m_ProjectECUNetworkFileInfo = null;

            this.m_SendMessage
                (MessageIDList.EIDImportFinished,
                MessagePriority.SuperImportant,
                this,
                inputFileName);
        }

        /// <summary>
        /// After creation of the internal data structures this method will
        /// return the list of all supported file formats that the importer
        /// supports.
        /// </summary>
        /// <returns>
        /// Collection of objects which contain the
        /// a) Name of file format
        /// b) Every possible file format extension
        /// </returns>
        /// <remarks>
        /// Currently not supported.
        /// </remarks>
        public ICollection GetSupportedFileFormats()
        {
            return new string[] { "FIBEX" };
        }

        /// <summary>
        /// After creation of the internal data structures this method will
        /// return the list of all supported file format versions for
        /// the specified file format.
        /// </summary>
        /// <param name="FileFormat">The input file format.</param>
        /// <returns>
        /// Collection of objects wich contain the
        /// Name of file format
        /// </returns>
        /// <remarks>
        /// Currently not supported.
        /// </remarks>
        public ICollection GetSupportedFileFormatVersion(string FileFormat)
        {
            // Formats other than FIBEX yield an empty array, not null.
            return String.Compare(FileFormat, "FIBEX", true, CultureInfo.GetCultureInfo("en-US")) == 0 ? new string[] { "1.1.5a", "1.2.0", "1.2.0a", "2.0.0", "2.0.0d", "2.0.0e", "2.0.1" } : new string[0];
        }

        /// <summary>
        /// After creation of the internal data structures this method will
        /// clear the data structures to its initial status.
        /// </summary>
        public void ClearDataStructure()
        {
            // Dropping both infos makes DataObject return null, and the next import is no longer
            // compared against the old project.
            this.m_ECUNetworkData.Clear();
            this.m_ECUNetworkFileInfo = null;
            this.m_ProjectECUNetworkFileInfo = null;
        }

        #endregion

        #region IProjectComponent Members

        /// <summary>
        /// Gets the IProjectComponents data.
        /// </summary>
        /// <value>
        /// The data to serialize.
        /// </value>
        public object DataObject
        {
            // This is null before any import or project load and after ClearDataStructure.
            get
            {
                return this.m_ECUNetworkFileInfo;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentException(
                        "Value is null".ToString(CultureInfo.GetCultureInfo("en-US")));
                }

                // Both fields must be set before CompareFibex, which reads the format from
                // m_ProjectECUNetworkFileInfo. The file named in the stored info is read again and
                // must still match it.
                m_ProjectECUNetworkFileInfo = (ECUNetworkFileInfo)value;
                this.m_ECUNetworkFileInfo = (ECUNetworkFileInfo)value;

                CompareFibex(out ECUNetworkFileReaderWorkerCreator ECUNetworkFileReaderWorkerCreator, m_ProjectECUNetworkFileInfo.ECUNetworkFileName);

                ECUNetworkFileReaderWorker ECUNetworkFileReaderWorker
                    = ECUNetworkFileReaderWorkerCreator.
                    CreateECUNetworkFileReader(
                    m_ProjectECUNetworkFileInfo.ECUNetworkFileName,
                    EReadOperationType.Import,
                    m_ProjectECUNetworkFileInfo, m_ProjectECUNetworkFileInfo.ECUNetworkFileBusType);

                this.m_SendMessage
                (MessageIDList.EIDProjectReadImport,
                MessagePriority.SuperImportant,
                this,
                m_ProjectECUNetworkFileInfo.ECUNetworkFileName);

                // Only InvalidDataException is turned into ArgumentException here; other
                // exceptions from the read pass through unchanged.
                try
                {
                    ECUNetworkFileReaderWorker.ReadECUNetwork(
                    m_ProjectECUNetworkFileInfo.ECUNetworkFileName,
                    this.m_ECUNetworkData, new ImportFilter { CurrentBusType = m_ProjectECUNetworkFileInfo.ECUNetworkFileBusType });
                }
                catch (System.IO.InvalidDataException)
                {
                    // On this path m_ProjectECUNetworkFileInfo stays set, so the next
                    // ImportECUNetwork is compared against it.
                    this.m_ECUNetworkData.Clear();
                    throw new ArgumentException(
                        "Fibex load failed".ToString(CultureInfo.GetCultureInfo("en-US")));
                }

                this.m_SendMessage
                (MessageIDList.EIDImportFinished,
                MessagePriority.SuperImportant,
                this,
                m_ProjectECUNetworkFileInfo.ECUNetworkFileName);

                // This is cleared only after a successful load.
                m_ProjectECUNetworkFileInfo = null;
            }
        }

        /// <summary>
        /// Returns the deserialization type and an assembly
        /// name to an objectType.
        /// </summary>
        /// <param name="assemblyName">
        /// Informs about the assembly that is responsible for the type.
        /// </param>
        /// <param name="typeName">
        /// The type that will be deserialized next.
        /// </param>
        /// <returns>
        /// The type that is used for deserialization.
        /// </returns>
        public Type GetDeserializationType(AssemblyName assemblyName, string typeName)
        {
            return null;
        }

        #region private methods
        /// <summary>
        /// The info of fileName is read using the project's stored format and compared with the
        /// project's info. Any failure while reading, or any mismatch, ends in ArgumentException.
        /// Mismatch codes are first reported as messages.
        /// </summary>
        private void CompareFibex(out ECUNetworkFileReaderWorkerCreator ECUNetworkFileReaderWorkerCreator, string fileName)
        {
            ECUNetworkFileInfo ECUNetworkFileInfo;
            try
            {
                ECUNetworkFileReaderWorkerCreator =
                                    InstantiateECUNetworkFileReaderWorkerCreator(m_ProjectECUNetworkFileInfo.ECUNetworkFileFormat);

                ECUNetworkFileInfo = GetECUNetworkFileInfo(ECUNetworkFileReaderWorkerCreator,
                                                              fileName);
            }
            catch
            {
                throw new ArgumentException(
                    "Fibex load failed".ToString(
                        CultureInfo.GetCultureInfo("en-US"))
                    );
            }
            int compareFibex = ECUNetworkFileInfo.CompareTo(m_ProjectECUNetworkFileInfo);
            if (compareFibex != 0)
            {
                switch (compareFibex)
                {
                    case 1:
                        this.m_SendMessage.Invoke(
                            MessageIDList.EIDFIBEXMismatchFormat,
                            MessagePriority.Important,
                            this,
                            null);
                        break;
                    case 2:
                        this.m_SendMessage.Invoke(
                            MessageIDList.EIDFIBEXMismatchCluster,
                            MessagePriority.Important,
                            this,
                            null);
                        break;
                    case 3:
                        this.m_SendMessage.Invoke(
                            MessageIDList.EIDFIBEXMismatchCommunicationController,
                            MessagePriority.Important,
                            this,
                            null);
                        break;
                    case 4:
                        this.m_SendMessage.Invoke(
                            MessageIDList.EIDFIBEXMismatchECU,
                            MessagePriority.Important,
                            this,
                            null);
                        break;
                }
                throw new ArgumentException(
                    "Fibex load failed".ToString(
                        CultureInfo.GetCultureInfo("en-US"))
                    );
            }
        }
        #endregion
        #endregion
    }
}
