/*
 * Sends one document scan record, with an optional Base64 image, to a remote HTTP API and returns
 * the new record's Id. The request is built, serialized to JSON and posted synchronously, and a
 * successful reply is deserialized into BaseResponse. A non-success status or any thrown exception
 * yields -1.
 */
using External.Apis.Scan.Models;
using Newtonsoft.Json;
using External.Apis.Scan.Helpers;
using System.Net.Http;
using System.Text;

namespace External.Apis.Scan.Services
{
    public class DocumentScanApiService
    {
        private static string _apiHost = "https://scanapi.obsaren.dk/";

        public static int CreateDocumentScan(string apiKey, string imagePath, string documentType, string firstName, string lastName, string nationality, string sex, string birthday)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    // The key travels in a custom ApiKey header, and TryAddWithoutValidation skips
                    // header-format checks.
                    client.DefaultRequestHeaders.TryAddWithoutValidation("ApiKey", apiKey);
                    // An empty or null imagePath or sex becomes null, so it serializes as JSON
                    // null rather than an empty string.
                    var documentScan = new DocumentScan()
                    {
                        Birthday = birthday,
                        DocumentImage = !string.IsNullOrEmpty(imagePath) ? ImageHelper.GetImageBase64(imagePath) : null,
                        DocumentType = documentType,
                        FirstName = firstName,
                        LastName = lastName,                        
                        Nationality = nationality,
                        Sex = !string.IsNullOrEmpty(sex) ? sex : null,
                    };
                    // GetResult blocks on the async call so the method can stay synchronous.
                    var postResponse = client.PostAsync(_apiHost + "api/DocumentScans", new StringContent(JsonConvert.SerializeObject(documentScan), Encoding.UTF8, "application/json")).ConfigureAwait(true).GetAwaiter().GetResult();
                    if(postResponse.IsSuccessStatusCode)
                    {
                        var postContent = postResponse.Content.ReadAsStringAsync().ConfigureAwait(true).GetAwaiter().GetResult();
                        var createDocumentScanResult = JsonConvert.DeserializeObject<BaseResponse>(postContent);
                        return createDocumentScanResult.Id;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
            catch
            {
                // Failures such as an unreadable image or a network error are swallowed and
                // reported as -1, the same value as a failed status.
                return -1;
            }
        }
    }
}
