// Stand-in for ZXing.Net.Mobile.Forms (not served here): ZXingBarcodeImageView, an Image whose source is
// the barcode of BarcodeValue, encoded with ZXing.Net in BarcodeFormat at the size of BarcodeOptions and
// stored as a PNG picture.
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingBarcodeImageView : Image
    {
        public static readonly BindableProperty BarcodeFormatProperty = BindableProperty.Create(nameof(BarcodeFormat), typeof(BarcodeFormat), typeof(ZXingBarcodeImageView), BarcodeFormat.QR_CODE);
        public static readonly BindableProperty BarcodeValueProperty = BindableProperty.Create(nameof(BarcodeValue), typeof(string), typeof(ZXingBarcodeImageView), string.Empty);
        public static readonly BindableProperty BarcodeOptionsProperty = BindableProperty.Create(nameof(BarcodeOptions), typeof(EncodingOptions), typeof(ZXingBarcodeImageView), null, defaultValueCreator: b => new EncodingOptions());

        public BarcodeFormat BarcodeFormat
        {
            get { return (BarcodeFormat)GetValue(BarcodeFormatProperty); }
            set { SetValue(BarcodeFormatProperty, value); }
        }

        public string BarcodeValue
        {
            get { return (string)GetValue(BarcodeValueProperty); }
            set { SetValue(BarcodeValueProperty, value); }
        }

        public EncodingOptions BarcodeOptions
        {
            get { return (EncodingOptions)GetValue(BarcodeOptionsProperty); }
            set { SetValue(BarcodeOptionsProperty, value); }
        }

        /// <summary>The PNG picture of the current barcode (null while there is no value).</summary>
        public byte[] BarcodePng { get; private set; }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == BarcodeFormatProperty.PropertyName
                || propertyName == BarcodeValueProperty.PropertyName
                || propertyName == BarcodeOptionsProperty.PropertyName)
            {
                Regenerate();
            }
        }

        void Regenerate()
        {
            if (string.IsNullOrEmpty(BarcodeValue))
            {
                BarcodePng = null;
                Source = null;
                return;
            }
            var options = BarcodeOptions ?? new EncodingOptions();
            var writer = new BarcodeWriterPixelData
            {
                Format = BarcodeFormat,
                Options = options
            };
            PixelData pixels = writer.Write(BarcodeValue);
            var png = Png.FromBgra32(pixels.Width, pixels.Height, pixels.Pixels);
            BarcodePng = png;
            Source = ImageSource.FromStream(() => new MemoryStream(png));
        }
    }

    // A plain PNG writer (8-bit RGBA, no interlace) for the encoded barcode.
    internal static class Png
    {
        static readonly uint[] crcTable = MakeCrcTable();

        public static byte[] FromBgra32(int width, int height, byte[] bgra)
        {
            var raw = new MemoryStream();
            for (int y = 0; y < height; y++)
            {
                raw.WriteByte(0); // filter: none
                for (int x = 0; x < width; x++)
                {
                    int i = (y * width + x) * 4;
                    raw.WriteByte(bgra[i + 2]);
                    raw.WriteByte(bgra[i + 1]);
                    raw.WriteByte(bgra[i]);
                    raw.WriteByte(bgra[i + 3]);
                }
            }
            var compressed = new MemoryStream();
            using (var z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                raw.Position = 0;
                raw.CopyTo(z);
            }

            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;  // bit depth
            header[9] = 6;  // colour type: RGBA
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteChunk(Stream output, string type, byte[] data)
        {
            var head = new byte[8];
            WriteBigEndian(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++)
                head[4 + i] = (byte)type[i];
            output.Write(head, 0, 8);
            output.Write(data, 0, data.Length);

            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8; i++)
                crc = crcTable[(crc ^ head[i]) & 0xFF] ^ (crc >> 8);
            foreach (var b in data)
                crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            var tail = new byte[4];
            WriteBigEndian(tail, 0, crc ^ 0xFFFFFFFF);
            output.Write(tail, 0, 4);
        }

        static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        static uint[] MakeCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }
    }
}
