/*
 * State-change arguments that carry a list of strings for the time-slots pop-up.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
	public class TimeSlotsPopUpStateChangedEventArgs: BaseStateChangedEventArgs
    {
		public List<string> Data { get; set; }
    }
}
