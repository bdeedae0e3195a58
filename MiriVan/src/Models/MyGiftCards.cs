/*
 * Lists a client's gift cards next to an Error string.
 */
using System.Collections.Generic;

namespace MiriVan.Models
{
    public class MyGiftCards
    {
       public List<MyGiftCard> MyGiftCardList { get; set; }

        public string Error { get; set; }
    }
}
