/*
 * Combined values are bit sums of TX 4, RX_EXTERNAL 2 and RX_INTERNAL 1; NOT_CONNECTED is 0.
 */
namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager
{
    internal enum EFrameVSTaskDirection
    {
        NOT_CONNECTED = 0,
        RX_INTERNAL = 1,
        RX_EXTERNAL = 2,
        RX_INTERNAL_EXTERNAL = 3,
        TX = 4,
        TX_RX_INTERNAL = 5,
        TX_RX_EXTERNAL = 6,
        TX_RX_INTERNAL_EXTERNAL = 7
    }
}
