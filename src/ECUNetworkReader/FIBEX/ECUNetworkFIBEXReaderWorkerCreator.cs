/*
 * Chooses and builds the reader for a FIBEX file. CollectECUNetworkFileInfo streams the file only
 * as far as the root element and the first PROTOCOL element to learn its version and bus type.
 * CreateECUNetworkFileReader then picks an importer by bus type and version: FlexRay files of
 * version 1.x go to ECUNetworkFIBEX1_2Importer. FlexRay 2.0.0d and 2.0.0e files, and CAN files
 * whose version starts with 2.0.0 or 2.0.1, get a common ECUNetworkFIBEXImporter with a
 * protocol-specific importer subscribed to its InitialiseParserEvent. Unsupported versions send
 * ID868_F and throw InvalidDataException.
 */
using System;
using System.Xml;
using System.IO;
using torneTec.FlexRayMM.DataManager.InternalData;
using torneTec.FlexRayMM.DataManager.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader.FIBEX
{
    internal class ECUNetworkFIBEXReaderWorkerCreator : ECUNetworkFileReaderWorkerCreator
    {
        public ECUNetworkFIBEXReaderWorkerCreator(SendMessage sendMessage)
            : base (sendMessage)
        { }

        /// <summary>
        /// The result is the m_ECUNetworkFileReader field. For a bus type other than FlexRay or
        /// CAN, or a read operation other than Import, nothing is assigned here and the method
        /// returns whatever the field already holds.
        /// </summary>
        public override ECUNetworkFileReaderWorker CreateECUNetworkFileReader(string inputFileName, EReadOperationType readOperationType, ECUNetworkFileInfo FileInfo, torneTec.FlexRayMM.DataManager.Interfaces.EProtocolType importBusType)
        {
            switch (importBusType)
			{
                case torneTec.FlexRayMM.DataManager.Interfaces.EProtocolType.FlexRay:
                    CreateFlexRayImporter(inputFileName, readOperationType, FileInfo);
                    break;
                case torneTec.FlexRayMM.DataManager.Interfaces.EProtocolType.CAN:
                    CreateCANImporter(inputFileName, readOperationType, FileInfo);
                    break;
            }
           
            return m_ECUNetworkFileReader;
        }


        /// <summary>
        /// Versions are matched exactly. For example, "2.0.0e" gets the common importer with the
        /// FlexRay importer registered, while "2.0.0f" falls to the default and fails.
        /// </summary>
        private void CreateFlexRayImporter(string inputFileName, EReadOperationType readOperationType, ECUNetworkFileInfo FileInfo)
        {
            switch (readOperationType)
            {
                case EReadOperationType.Import:
                    // for legacy reasons we need to recognize the version 1.1.5a too
                    switch (FileInfo.ECUNetworkFileVersion)
                    {
                        case "1.1.5a": m_ECUNetworkFileReader = new ECUNetworkFIBEX1_2Importer(m_SendMessage);
                            break;
                        case "1.2.0": m_ECUNetworkFileReader = new ECUNetworkFIBEX1_2Importer(m_SendMessage);
                            break;
                        case "1.2.0a": m_ECUNetworkFileReader = new ECUNetworkFIBEX1_2Importer(m_SendMessage);
                            break;
                        case "2.0.0d":
                            {
                                // RegisterAt subscribes the FlexRay importer to this importer's
                                // event. That subscription keeps it alive and is required before
                                // ReadECUNetwork raises the event.
                                ECUNetworkFIBEXImporter newImporter = new ECUNetworkFIBEXImporter(m_SendMessage);
                                m_ECUNetworkFileReader = newImporter;
                                FlexRay.ECUNetworkFIBEXImporterFlexRay flexRayImporter = new FlexRay.ECUNetworkFIBEXImporterFlexRay(m_SendMessage);
                                flexRayImporter.RegisterAt(newImporter);
                                break;
                            }
                        case "2.0.0e":
                            {
                                ECUNetworkFIBEXImporter newImporter = new ECUNetworkFIBEXImporter(m_SendMessage);
                                m_ECUNetworkFileReader = newImporter;
                                FlexRay.ECUNetworkFIBEXImporterFlexRay flexRayImporter = new FlexRay.ECUNetworkFIBEXImporterFlexRay(m_SendMessage);
                                flexRayImporter.RegisterAt(newImporter);
                                break;
                            }
                        default:
                            m_SendMessage(MessageIDList.ID868_F, MessagePriority.high, this);
                            throw new InvalidDataException();
                    }
                    break;
            }
        }

        /// <summary>
        /// Versions are matched by prefix. For example, "2.0.1a" matches the second branch, while
        /// "1.2.0" sends ID868_F.
        /// </summary>
        private void CreateCANImporter(string inputFileName, EReadOperationType readOperationType, ECUNetworkFileInfo FileInfo)
        {

            switch (readOperationType)
            {
                case EReadOperationType.Import:
                    if (FileInfo.ECUNetworkFileVersion.StartsWith("2.0.0"))
                    {
                        ECUNetworkFIBEXImporter newImporter = new ECUNetworkFIBEXImporter(m_SendMessage);
                        m_ECUNetworkFileReader = newImporter;
                        CAN.ECUNetworkFIBEXImporterCAN canImporter = new CAN.ECUNetworkFIBEXImporterCAN(m_SendMessage);
                        canImporter.RegisterAt(newImporter);
                    }
                    else if (FileInfo.ECUNetworkFileVersion.StartsWith("2.0.1"))
                    {
                        ECUNetworkFIBEXImporter newImporter = new ECUNetworkFIBEXImporter(m_SendMessage);
                        m_ECUNetworkFileReader = newImporter;
                        CAN.ECUNetworkFIBEXImporterCAN canImporter = new CAN.ECUNetworkFIBEXImporterCAN(m_SendMessage);
                        canImporter.RegisterAt(newImporter);
                    }
                    else
                    {
                        m_SendMessage(MessageIDList.ID868_F, MessagePriority.high, this);
                        throw new InvalidDataException();
                    }
                    break;
            }
        }

        /// <summary>
        /// Reads forward only, so large files are not loaded whole just to learn their version and
        /// bus type.
        /// </summary>
        public override ECUNetworkFileInfo CollectECUNetworkFileInfo(string inputFileName)
        {
            ECUNetworkFileInfo info = new ECUNetworkFileInfo();

            if (!System.IO.File.Exists(inputFileName))
            {
                m_SendMessage(MessageIDList.ID408_F, MessagePriority.high, this, inputFileName);
                throw new InvalidDataException();
            }

            TextReader textReader = System.IO.File.OpenText(inputFileName);
            XmlTextReader fibexTextReader = new XmlTextReader(textReader);
            fibexTextReader.WhitespaceHandling = WhitespaceHandling.None;
            fibexTextReader.XmlResolver = null;

            try
            {
                // Compares the qualified name, so the root is found only when it is written with
                // the "fx" prefix. Reaching the end of the file without it, or any read error, is
                // reported as ID410_F.
                while (fibexTextReader.Name != "fx:FIBEX")
                {
                    if (!fibexTextReader.Read())
                    {
                        m_SendMessage(MessageIDList.ID410_F, MessagePriority.high, this);
                        throw new InvalidDataException();
                    }
                }
            }
            catch
            {
                m_SendMessage(MessageIDList.ID410_F, MessagePriority.high, this);
                throw new InvalidDataException();
            }

            info.ECUNetworkFileFormat = "FIBEX";
            info.ECUNetworkFileVersion = fibexTextReader.GetAttribute("VERSION");
            // Reads ahead to the first fx:PROTOCOL element. Only the exact trimmed text "CAN"
            // selects CAN. Any other text, or no PROTOCOL element at all, yields FlexRay.
            info.ECUNetworkFileBusType = fibexTextReader.ReadToFollowing("fx:PROTOCOL") && fibexTextReader.ReadString().Trim() == "CAN" ? EProtocolType.CAN : EProtocolType.FlexRay;
            info.ECUNetworkFileName = inputFileName;
            info.ECUNetworkFileTime = System.IO.File.GetLastWriteTime(inputFileName);

            textReader.Close();

            return info;
        }

    }
}
