using torneTec.FlexRayMM.ProjectManager.Interfaces;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
    internal abstract class ECUNetworkFileReaderWorker
    {
        protected SendMessage m_SendMessage;


        public abstract void ReadECUNetwork(string inputFileName, IDataStructureSuperUser ECUNetworkData);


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
