/*
 * Pairs an image source string with an event handler, with no logic.
 */
#region Using Directives

using System;

#endregion

namespace MiriVan.Views.PopUps
{
	public class LeoContactModel
	{
        public string ImgSrc { get; set; }
        public EventHandler Action { get; set; }
    }
}
