/*
 * Numbers each form field explicitly, with NONE as zero. The credential fields come first,
 * registration details follow, and the gift card and EGC fields close the list at 12 to 17.
 */
namespace MiriVan.Models
{
    public enum LoginFormFieldType
    {
        NONE = 0,

        // Used for Login, Regisgter & Change U/P
        Username = 1,
        Password = 2,
        ConfirmPassword = 3,

        // Used for Register
        Mobile = 4,
        Firstname = 5,
        Lastname = 6,
        Address1 = 7,
        Address2 = 8,
        Town = 9,
        County = 10,
        PostCode = 11,
        GiftCardToEmail = 12,
        GiftCardFromName = 13,
        GiftCardToName = 14,

        EGCUsername = 15,
        EGCToName = 16,
        EGCToEmail = 17
    }
}
