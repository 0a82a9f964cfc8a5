// Stand-in for the passport scanner and its library: one attached scanner whose scans are the image files put in
// the folder $SCANNER_INPUT (default /tmp/scanner-input); each file is taken once and removed.
using System;
using System.Drawing;
using System.IO;
using System.Threading;

namespace PassportScanner
{
    public class ScannerDevice
    {
        public const string DeviceName = "PassportScanner";

        private static string InputFolder => Environment.GetEnvironmentVariable("SCANNER_INPUT") is string dir && dir != "" ? dir : "/tmp/scanner-input";
        private Timer _poll;
        private bool _open;

        public bool Gray { get; set; }

        public event Action<Bitmap> DocumentScanned;
        public event Action<string> Message;

        public bool Open()
        {
            _open = Directory.Exists(InputFolder);
            Message?.Invoke(_open ? $"Scanner åben: {InputFolder}" : $"Ingen scanner: {InputFolder} mangler");
            return _open;
        }

        public void Close()
        {
            Stop();
            _open = false;
        }

        public string[] Devices()
        {
            return _open ? new[] { DeviceName } : new string[0];
        }

        public void Start()
        {
            Stop();
            if (_open)
            {
                _poll = new Timer(_ => Take(), null, 0, 500);
                Message?.Invoke("Venter på dokument");
            }
        }

        public void Stop()
        {
            _poll?.Dispose();
            _poll = null;
        }

        public bool Calibrate()
        {
            Message?.Invoke(_open ? "Kalibrering udført" : "Kalibrering fejlede: ingen scanner");
            return _open;
        }

        private void Take()
        {
            foreach (var file in Directory.GetFiles(InputFolder))
            {
                Bitmap image;
                try
                {
                    using (var source = Image.FromFile(file))
                    {
                        image = new Bitmap(source);
                    }
                    File.Delete(file);
                }
                catch (Exception ex)
                {
                    Message?.Invoke($"{Path.GetFileName(file)}: {ex.Message}");
                    continue;
                }

                if (Gray)
                {
                    for (int x = 0; x < image.Width; x++)
                        for (int y = 0; y < image.Height; y++)
                        {
                            var c = image.GetPixel(x, y);
                            int l = (c.R * 30 + c.G * 59 + c.B * 11) / 100;
                            image.SetPixel(x, y, Color.FromArgb(l, l, l));
                        }
                }
                DocumentScanned?.Invoke(image);
            }
        }
    }
}
