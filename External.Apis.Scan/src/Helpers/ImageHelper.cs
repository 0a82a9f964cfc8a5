/*
 * Loads an image file and returns its bytes, re-encoded in the image's own format, as a Base64
 * string.
 */
using System;
using System.Drawing;
using System.IO;

namespace External.Apis.Scan.Helpers
{
    public class ImageHelper
    {
        public static string GetImageBase64(string imagePath)
        {
            using (Image image = Image.FromFile(imagePath))
            {
                using (MemoryStream m = new MemoryStream())
                {
                    // RawFormat keeps the loaded file's original encoding instead of converting it
                    // to another format.
                    image.Save(m, image.RawFormat);
                    byte[] imageBytes = m.ToArray();

                    // Convert byte[] to Base64 String
                    string base64String = Convert.ToBase64String(imageBytes);
                    return base64String;
                }
            }
        }
    }
}
