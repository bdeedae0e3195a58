/*
 * Reports the screen height and width in pixels from the system display metrics. If reading them
 * throws, both values come back as zero instead of an error.
 */
using MiriVan.Models;
using System;

namespace MiriVan.Droid.Handlers

{
    public class PhysicalScreenSizeHandler 
        : Interfaces.IPhysicalScreenSize
    {
        public PhysicalScreenSize GetPhysicalScreenSize()
        {
            var props = new PhysicalScreenSize();
            try
            {
                var m = Android.Content.Res.Resources.System.DisplayMetrics;

                props.Height = m.HeightPixels;
                props.Width = m.WidthPixels;
            }
            catch (Exception)
            {
                props.Height = 0;
                props.Width = 0;
            }

            return props; 
        }
    }
}
