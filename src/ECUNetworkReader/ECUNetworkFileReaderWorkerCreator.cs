// Written from its callers (ECUNetworkFileReader, ECUNetworkFIBEXReaderWorkerCreator): the class is not in the repository.
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
    /// <summary>
    /// Creates the worker that reads an ECU network file of one format.
    /// Primarily created by the <see cref="ECUNetworkFileReader"/>.
    /// </summary>
    internal abstract class ECUNetworkFileReaderWorkerCreator
    {
        /// <summary>
        /// Delegate used to send a message.
        /// </summary>
        protected SendMessage m_SendMessage;

        /// <summary>
        /// The worker created by <see cref="CreateECUNetworkFileReader"/>.
        /// </summary>
        protected ECUNetworkFileReaderWorker m_ECUNetworkFileReader;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ECUNetworkFileReaderWorkerCreator"/> class.
        /// </summary>
        /// <param name="sendMessage">Delegate used to send a message.</param>
        public ECUNetworkFileReaderWorkerCreator(SendMessage sendMessage)
        {
            // Every worker this creator makes receives this same delegate, so all messages of one
            // read go through one sender.
            this.m_SendMessage = sendMessage;
        }

        /// <summary>
        /// Collects the format, version, name and time of the given file.
        /// Throws an InvalidDataException if the file is missing or not of this format.
        /// </summary>
        /// <param name="inputFileName">The file that will be read.</param>
        public abstract ECUNetworkFileInfo CollectECUNetworkFileInfo(string inputFileName);

        /// <summary>
        /// Creates the worker for the file's version and bus type.
        /// Throws an InvalidDataException if the version is not supported.
        /// </summary>
        /// <param name="inputFileName">The file that will be read.</param>
        /// <param name="readOperationType">The read operation.</param>
        /// <param name="FileInfo">The <see cref="ECUNetworkFileInfo"/> of the file.</param>
        /// <param name="importBusType">The bus type of the file's network.</param>
        public abstract ECUNetworkFileReaderWorker CreateECUNetworkFileReader(string inputFileName, EReadOperationType readOperationType, ECUNetworkFileInfo FileInfo, EProtocolType importBusType);
    }
}
