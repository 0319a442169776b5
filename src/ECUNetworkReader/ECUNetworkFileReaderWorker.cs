using torneTec.FlexRayMM.ProjectManager.Interfaces;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
    /// <summary>
    /// Base of the workers that read one ECU network file format into the data structure. Each
    /// worker reports problems through the delegate its creator hands in.
    /// </summary>
    internal abstract class ECUNetworkFileReaderWorker
    {
        protected SendMessage m_SendMessage;


        public abstract void ReadECUNetwork(string inputFileName, IDataStructureSuperUser ECUNetworkData);

        /// <summary>
        /// Reads the ECU network with the import filter the reader hands on (the bus type of the file);
        /// a worker that needs no filter reads without it
        /// </summary>
        public virtual void ReadECUNetwork(string inputFileName, IDataStructureSuperUser ECUNetworkData, ImportFilter importFilter)
        {
            ReadECUNetwork(inputFileName, ECUNetworkData);
        }


        /// <summary>
        /// Expected to report through m_SendMessage and throw InvalidDataException on content the
        /// worker cannot import, as the FIBEX importer does.
        /// </summary>
        protected abstract void CheckInputFile(string inputFileName);

        /// <summary>
        /// Tool specific calculation of parameters
        /// </summary>
        protected abstract void CalculateMissingParameter();


        public ECUNetworkFileReaderWorker(SendMessage sendMessage)
        {
            this.m_SendMessage = sendMessage;
        }


    }
}
