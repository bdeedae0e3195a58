/*
 * Pairs a string identifier with an integer quantity, both publicly settable.
 */
using System;

namespace MiriVan.Views
{
    public class SundriesCounter
    {
        public string ID { get; set; }
        public Int32 Qty { get; set; }

        /// <summary>
        /// Leaves ID null and Qty zero until they are set.
        /// </summary>
        public SundriesCounter()
        {
        }
    }
}
