// Stand-in for ZXing.Net.Mobile (not served here): MobileBarcodeScanner, the phone's camera scanner. Scan
// waits until the phone's camera stand-in is given a code (Give), which it returns as a ZXing result;
// Give(null) is the user backing out of the scanner (Scan returns null, as the real one does).
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ZXing;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();
        public bool? TryHarder { get; set; }
    }

    public class MobileBarcodeScanner
    {
        static readonly object gate = new object();
        static TaskCompletionSource<string> pending;

        /// <summary>True while a Scan waits for a code.</summary>
        public static bool IsScanning
        {
            get { lock (gate) { return pending != null; } }
        }

        /// <summary>Completes the pending Scan with this code; false when no scan is waiting.</summary>
        public static bool Give(string code)
        {
            TaskCompletionSource<string> waiting;
            lock (gate)
            {
                waiting = pending;
                pending = null;
            }
            if (waiting == null)
                return false;
            waiting.TrySetResult(code);
            return true;
        }

        public Task<Result> Scan()
        {
            return Scan(new MobileBarcodeScanningOptions());
        }

        public async Task<Result> Scan(MobileBarcodeScanningOptions options)
        {
            var waiting = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            TaskCompletionSource<string> previous;
            lock (gate)
            {
                previous = pending;
                pending = waiting;
            }
            previous?.TrySetResult(null); // a new scan closes the one before it

            string code = await waiting.Task;
            if (code == null)
                return null;
            var format = options?.PossibleFormats != null && options.PossibleFormats.Count > 0
                ? options.PossibleFormats.First()
                : BarcodeFormat.QR_CODE;
            return new Result(code, Encoding.UTF8.GetBytes(code), new ResultPoint[0], format);
        }
    }
}
