/*
 * State-change arguments that carry the list of service categories.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class ServicesPageStateChangedArgs : BaseStateChangedEventArgs
    {
        public List<ServiceCategory> Data { get; set; }

    }
}
