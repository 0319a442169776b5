// Written from its callers: the data manager's interface assembly is not in the repository.
using System.Collections;

namespace torneTec.FlexRayMM.DataManager.Interfaces
{
    /// <summary>
    /// Reads an ECU network file (e.g. FIBEX) into the ECU network data structure.
    /// </summary>
    public interface IECUNetworkFileReader
    {
        /// <summary>
        /// Imports the ECU network of the given file, which is expected in the given format.
        /// </summary>
        void ImportECUNetwork(string inputFileName, string inputFileFormat);

        /// <summary>
        /// Gets the file formats the reader imports.
        /// </summary>
        ICollection GetSupportedFileFormats();

        /// <summary>
        /// Gets the versions of the given file format that the reader imports.
        /// </summary>
        ICollection GetSupportedFileFormatVersion(string FileFormat);

        /// <summary>
        /// Clears the ECU network data structure.
        /// </summary>
        void ClearDataStructure();
    }
}
