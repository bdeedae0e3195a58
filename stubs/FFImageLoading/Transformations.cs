// Stand-in for FFImageLoading (Work, Transformations; not served here): the transformations a CachedImage
// applies to its picture, each with its settings and a key naming it.
using FFImageLoading.Work;

namespace FFImageLoading.Work
{
    public interface ITransformation
    {
        string Key { get; }
    }
}

namespace FFImageLoading.Transformations
{
    /// <summary>Crops the picture to a circle, with an optional ring of BorderSize.</summary>
    public class CircleTransformation : ITransformation
    {
        public double BorderSize { get; set; }
        public string BorderHexColor { get; set; }

        public string Key
        {
            get { return string.Format("CircleTransformation,borderSize={0},borderHexColor={1}", BorderSize, BorderHexColor); }
        }
    }

    /// <summary>Recolours the picture with HexColor; EnableSolidColor paints every visible pixel that colour.</summary>
    public class TintTransformation : ITransformation
    {
        public string HexColor { get; set; }
        public bool EnableSolidColor { get; set; }

        public string Key
        {
            get { return string.Format("TintTransformation,hexColor={0},enableSolidColor={1}", HexColor, EnableSolidColor); }
        }
    }
}
