/*
 * Names kinds of read operation; Import is the only value.
 */
namespace torneTec.FlexRayMM.DataManager.ECUNetworkReader
{
    internal enum EReadOperationType
    {
        Import
    }
}
