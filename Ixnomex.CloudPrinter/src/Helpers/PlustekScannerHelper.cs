/*
 * Drives one passport scanner device for the scanner tab. Init has to run first, since
 * SetScannerProperties reads the device name and mode through the repository it stores.
 * InitScanner replaces any earlier device and wires its messages to DebugMessage. It also has each
 * scanned image written as a PNG to the temp folder, with the path reported through ScannedImage
 * and then ScannedData raised. The other device calls are skipped when no device is open.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Ixnomex.CloudPrinter.Models;
using Ixnomex.CloudPrinter.Shared.Interfaces;
using PassportScanner;
using Plustek.Integration.PlustekEventArgs;

namespace Ixnomex.CloudPrinter.Helpers
{
	/// <summary>
	/// Runs the passport scanner for the Scanner tab: opens it, applies the saved device and mode, and saves each
	/// scan to a file.
	/// </summary>
	public class PlustekScannerHelper
	{
		public static PlustekScannerHelper Instance { get; } = new PlustekScannerHelper();

		private ISettingsRepository _settingsRepository;
		private ScannerDevice _device;

		public List<ListItem> ScannerModes { get; } = new List<ListItem>
		{
			new ListItem { Key = "Color", Text = "Farve" },
			new ListItem { Key = "Gray", Text = "Gråtoner" }
		};

		public List<ListItem> ScannerTypes { get; } = new List<ListItem>
		{
			new ListItem { Key = ScannerDevice.DeviceName, Text = "Passcanner" }
		};

		public event EventHandler ScannedData;
		public event EventHandler ScannedImage;
		public event EventHandler ScannerAvailableMessage;
		public event EventHandler DebugMessage;

		public void Init(ISettingsRepository settingsRepository)
		{
			_settingsRepository = settingsRepository;
		}

		public void InitScanner()
		{
			// Closes and drops any earlier device first, so only one is open at a time.
			CloseScanner();
			_device = new ScannerDevice();
			_device.Message += message => DebugMessage?.Invoke(this, new DebugMessageEventArgs { Message = message });
			_device.DocumentScanned += image =>
			{
				string path = Path.Combine(Path.GetTempPath(), $"scan_{DateTime.Now:yyyyMMddHHmmssfff}.png");
				image.Save(path, ImageFormat.Png);
				ScannedImage?.Invoke(this, new ImageScannedEventArgs { Path = path });
				ScannedData?.Invoke(this, EventArgs.Empty);
			};
			_device.Open();
		}

		public void CloseScanner()
		{
			_device?.Close();
			_device = null;
		}

		public List<string> GetScanners()
		{
			_device?.Open();
			var devices = _device?.Devices();
			// An empty device list comes back as null, not as an empty list.
			return devices != null && devices.Any() ? devices.ToList() : null;
		}

		public void SetScannerProperties()
		{
			if (_device == null || _settingsRepository.Get<string>("PlustekDeviceName") != ScannerDevice.DeviceName)
				return;
			// Only Gray turns grayscale on; any other mode, Color included, turns it off.
			_device.Gray = _settingsRepository.Get<string>("PlustekMode") == "Gray";
		}

		public void ScannerStart()
		{
			_device?.Start();
		}

		public void Calibrate()
		{
			_device?.Calibrate();
		}
	}
}
