/*
 * Holds descriptive data about one network description file (name, format, version, revision
 * label, timestamp, bus type) and compares two such records to tell whether they refer to the same
 * file. CompareTo does not give a sort order but a status code: 0 for the same file, 1 for a null
 * argument or a different format, 2 for the same format but a different file name.
 */
using System;
using System.IO;
using torneTec.FlexRayMM.DataManager.Interfaces;

namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
  /// <summary>
  /// Marked serializable so instances, with all the fields below, can pass through .NET runtime
  /// serialization.
  /// </summary>
  [Serializable]
  class ECUNetworkFileInfo : IComparable
  {
    private string m_RevisionLabel;
    private string m_ECUNetworkFileName;
    private string m_ECUNetworkFileFormat;
    private string m_ECUNetworkFileVersion;
    private DateTime m_ECUNetworkFileTime;
    private EProtocolType m_ECUNetworkFileBusType;

    public ECUNetworkFileInfo()
    {
    }

    public int CompareTo(object obj)
    {
      // Stays 0 unless a check below finds a difference, so matching format and name fall through
      // to "same file".
      int intResult = 0;
      if (obj == null)
        intResult = 1;
      else
      {
        ECUNetworkFileInfo comparedfileInfo = obj as ECUNetworkFileInfo;
        // Format is checked first; a different format returns 1 even if the names match.
        if (string.Compare(comparedfileInfo.ECUNetworkFileFormat, this.ECUNetworkFileFormat) != 0)
          intResult = 1;
        else
        {
          // Full paths differ: compare only the file name part, so "a\net.xml" and "b\net.xml"
          // still return 0 and only "a\net.xml" against "a\other.xml" returns 2.
          if (string.Compare(comparedfileInfo.ECUNetworkFileName, this.ECUNetworkFileName) != 0)
          {
            string fileNameReferenceFilePath = Path.GetFileName(comparedfileInfo.ECUNetworkFileName);
            string fileNameComparedFile = Path.GetFileName(this.ECUNetworkFileName);
            if (fileNameReferenceFilePath.CompareTo(fileNameComparedFile) != 0)
              intResult = 2;
          }
        }

      }
      return intResult;
    }
    #region Properties
    public string RevisionLabel
    {
      get { return m_RevisionLabel; }
      set { m_RevisionLabel = value; }
    }
    public string ECUNetworkFileName
    {
      get { return m_ECUNetworkFileName; }
      set { m_ECUNetworkFileName = value; }
    }
    public string ECUNetworkFileFormat
    {
      get { return m_ECUNetworkFileFormat; }
      set { m_ECUNetworkFileFormat = value; }
    }
    public string ECUNetworkFileVersion
    {
      get { return m_ECUNetworkFileVersion; }
      set { m_ECUNetworkFileVersion = value; }
    }
    public DateTime ECUNetworkFileTime
    {
      get { return m_ECUNetworkFileTime; }
      set { m_ECUNetworkFileTime = value; }
    }
    public EProtocolType ECUNetworkFileBusType
    {
      get { return m_ECUNetworkFileBusType; }
      set { m_ECUNetworkFileBusType = value; }
    }

    #endregion
  }
}
