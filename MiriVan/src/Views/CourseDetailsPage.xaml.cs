/*
 * Paging control buttons from NONE to LAST, numbered implicitly from zero in the order listed.
 */
namespace MiriVan.Views
{
    public enum ControlBtnType
    {
        NONE,
        FIRST,
        PREV,
        NEXT,
        LAST
    }
}
