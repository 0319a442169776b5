namespace torneTec.FlexRayMM.DataManager.torneTecNodeManager
{
    #region Using Directives

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using torneTec.FlexRayMM.DataManager.Interfaces;

    #endregion

    /// <summary>
    /// A comparer class for the receiving buffers based on the payloadlength
    /// </summary>
    internal class BufferPayloadComparer : IComparer
    {
        #region IComparer Members

        /// <summary>
        /// Compares two receive buffers based on the payloadlength
        /// </summary>
        /// <param name="x">First receiving buffer</param>
        /// <param name="y">Second receiving buffer</param>
        /// <returns>comparison</returns>
        public int Compare(object x, object y)
        {
            int comparison = 0;

            // Only a pair of HILCCBuffer elements is ordered; any other pair, including a null or
            // non-IElement argument, compares as equal.
            if (x is IElement
                && y is IElement
                && ((IElement)x).Type == EElementType.HILCCBuffer
                && ((IElement)y).Type == EElementType.HILCCBuffer)
            {
                // The fixed en-US culture keeps parsing independent of the machine's locale; a
                // PayloadLength value Convert cannot turn into an Int32 throws instead of sorting.
                int left = Convert.ToInt32(
                    ((IElement)x).GetParameter("PayloadLength").Value,
                    CultureInfo.GetCultureInfo("en-US"));
                int right = Convert.ToInt32(
                    ((IElement)y).GetParameter("PayloadLength").Value,
                    CultureInfo.GetCultureInfo("en-US"));

                return left.CompareTo(right);
            }

            return comparison;
        }

        #endregion
    }
}
