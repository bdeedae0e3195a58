/*
 * Grid base class that loads the app's colors, fonts and label font sizes once per instance into
 * internal fields that derived views can use.
 */
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using static MiriVan.Services.Constants;
using MiriVan.Models;

namespace MiriVan.Controls
{
    public class BaseCalendarView : Grid
    {
        internal readonly AppColors Colors = AppConstants.GetColors();
        internal readonly AppFonts Fonts = AppConstants.GetFonts();
        internal readonly LabelFontSizes LabelSizes = AppConstants.GetLabelFontSizes();
    }
}
