/*
 * Picks the extension importer from the version text in the project's manufacturer extension. The
 * result is null when that node is missing or the version is unknown, so callers must handle null.
 */
using System.Xml;

using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.DataManager.InternalData.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
  class FIBEXPlusImporterWorkerCreator
  {
    protected SendMessage m_SendMessage = null;

    public FIBEXPlusImporterWorkerCreator(SendMessage sendMessage)
    {
      m_SendMessage = sendMessage;
    }
    public FIBEXPlusImporter CreateFIBEXPlusImporter(System.Xml.XmlElement xmlRoot, XmlNamespaceManager xmlNamespaceManager, IDataStructureSuperUser ECUNetworkData)
    {
      FIBEXPlusImporter fibexImporter = null;
      // The fx prefix must be registered in xmlNamespaceManager, otherwise the XPath query throws.
      XmlNode fibexRootNode = xmlRoot.SelectSingleNode("/fx:FIBEX/fx:PROJECT/fx:MANUFACTURER-EXTENSION/fx:FIBEX-PLUS-VERSION", xmlNamespaceManager);

      if (fibexRootNode != null)
      {
        string version = fibexRootNode.InnerText;

        switch (version)
        {
          // Exact text match: only "1.4" selects an importer; surrounding whitespace or "1.40"
          // falls to default and the result stays null.
          case "1.4":
            fibexImporter = new FIBEXPlus_1_4Importer(m_SendMessage, xmlNamespaceManager, ECUNetworkData);
            break;
          default:
            break;
        }
      }

      return fibexImporter;
    }
  }
}
