// Stand-in for Rg.Plugins.Popup (not served here): the popup animations. They hold the settings the pages
// give them (durations, easings, positions, scales); the text screen draws no motion.
using Rg.Plugins.Popup.Animations.Base;
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Animations.Base
{
    /// <summary>
    /// These classes only hold settings here. Unlike Rg.Plugins.Popup, whose animations move the
    /// popup when it opens and closes, no motion ever runs.
    /// </summary>
    public abstract class BaseAnimation
    {
        public uint DurationIn { get; set; } = 200;
        public uint DurationOut { get; set; } = 200;
        public Easing EasingIn { get; set; } = Easing.Linear;
        public Easing EasingOut { get; set; } = Easing.Linear;
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public class FadeAnimation : BaseAnimation
    {
        public bool HasBackgroundAnimation { get; set; } = true;
    }

    public class MoveAnimation : FadeAnimation
    {
        public MoveAnimation()
        {
            DurationIn = DurationOut = 300;
            EasingIn = Easing.SinOut;
            EasingOut = Easing.SinIn;
            PositionIn = MoveAnimationOptions.Bottom;
            PositionOut = MoveAnimationOptions.Bottom;
        }

        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
    }

    public class ScaleAnimation : MoveAnimation
    {
        public ScaleAnimation()
        {
            DurationIn = DurationOut = 200;
            EasingIn = Easing.SinOut;
            EasingOut = Easing.SinIn;
            PositionIn = MoveAnimationOptions.Center;
            PositionOut = MoveAnimationOptions.Center;
            ScaleIn = ScaleOut = 0.8;
        }

        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
    }
}

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Right,
        Top,
        Bottom
    }

    [System.Flags]
    public enum PaddingSide
    {
        Left = 1,
        Top = 2,
        Right = 4,
        Bottom = 8,
        All = Left | Top | Right | Bottom
    }
}
