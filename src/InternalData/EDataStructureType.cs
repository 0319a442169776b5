/*
 * Serializable enum telling apart two data structure kinds, ECUNetwork and torneTecNode.
 */
using System;

namespace torneTec.FlexRayMM.DataManager.InternalData
{
    [Serializable]
    internal enum EDataStructureType
    {
        ECUNetwork,
        torneTecNode
    }
}
