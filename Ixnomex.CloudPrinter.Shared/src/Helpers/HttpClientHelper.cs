/*
 * Sends updates for an external request record to a remote API as JSON and reads the reply back
 * into the same model. Init must be called first to supply the settings repository, which each
 * request reads for the host and the API key. The public Retry methods call a single-shot Post or
 * Put wrapper again and again. Each wrapper builds the URL from the record's Id and passes it to a
 * private helper. That helper serializes the body, sends it with a bearer token and turns any
 * failure into a new default result whose IsSuccess is false.
 */
using Ixnomex.CloudPrinter.Shared.Interfaces;
using Ixnomex.CloudPrinter.Shared.Models;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Ixnomex.CloudPrinter.Shared.Helpers;

public static class HttpClientHelper
{
    /// <summary>
    /// Shared by all requests and set only by Init; it stays null until Init runs.
    /// </summary>
    private static ISettingsRepository _settingsRepository;

    public static void Init(ISettingsRepository settingsRepository)
    {
        _settingsRepository = settingsRepository;
    }

    /// <summary>
    /// Serializes data to UTF-8 JSON, posts it to the absolute URL in action with the API key as
    /// bearer token, and deserializes a success body into T. A 401 and any other non-success status
    /// are thrown and then caught below, so a failure reaches the caller only as the new T()
    /// fallback.
    /// </summary>
    private static async Task<T> Post<T>(string apiKey, string action, object data) where T : new()
    {
        try
        {
            // A new client is made on every call and disposed with its response.
            using var httpClient = new HttpClient
            {
                DefaultRequestHeaders = { Authorization = new AuthenticationHeaderValue("bearer", apiKey) }
            };

            using var response = await httpClient.PostAsync(action, new StringContent(JsonConvert.SerializeObject(data), System.Text.Encoding.UTF8, "application/json"));

            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new UnauthorizedAccessException();
            }

            if (!response.IsSuccessStatusCode)
            {
                throw new Exception(response.ReasonPhrase);
            }

            var responseString = await response.Content.ReadAsStringAsync();

            var result = JsonConvert.DeserializeObject<T>(responseString);

            return result;
        }
        catch (Exception)
        {
            // Network errors, 401s, other error statuses and unreadable JSON all end here. For
            // UpdateExternalRequestResponse the fallback has IsSuccess false and Id 0, which the
            // retry loops count as a failed attempt.
            return new T();
        }
    }

    /// <summary>
    /// Same flow as Post but sends the body with HTTP PUT; any change to status or error handling
    /// has to be made in both helpers.
    /// </summary>
    private static async Task<T> Put<T>(string apiKey, string action, object data) where T : new()
    {
        try
        {
            using var httpClient = new HttpClient
            {
                DefaultRequestHeaders = { Authorization = new AuthenticationHeaderValue("bearer", apiKey) }
            };

            using var response = await httpClient.PutAsync(action, new StringContent(JsonConvert.SerializeObject(data), System.Text.Encoding.UTF8, "application/json"));

            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new UnauthorizedAccessException();
            }

            if (!response.IsSuccessStatusCode)
            {
                throw new Exception(response.ReasonPhrase);
            }

            var responseString = await response.Content.ReadAsStringAsync();

            var result = JsonConvert.DeserializeObject<T>(responseString);

            return result;
        }
        catch (Exception)
        {
            return new T();
        }
    }

    /// <summary>
    /// Calls PostUpdateExternalRequest until a result reports IsSuccess, waiting 3 seconds between
    /// tries. With the default retries of 20, the pre-decrement allows 21 attempts and 20 waits,
    /// about 60 seconds of delay, before the last failed result is returned. A retries value of 0
    /// or less gives one attempt.
    /// </summary>
    public static async Task<UpdateExternalRequestResponse> RetryUpdateExternalRequest(UpdateExternalRequestResponse request, int retries = 20)
    {
        var current = retries;
        var delay = 3000;

        while (true)
        {
            var result = await PostUpdateExternalRequest(request);

            if (!result.IsSuccess)
            {
                if (--current >= 0)
                {
                    await Task.Delay(delay);
                    continue;
                }
            }

            return result;
        }
    }


    public static async Task<UpdateExternalRequestResponse> PostUpdateExternalRequest(UpdateExternalRequestResponse data)
    {
        // Settings are read on every call, so a changed host or key applies to the next attempt.
        // Without Init the null repository throws here, outside the catch in Post.
        var action = $"https://{_settingsRepository.Get<string>("DanbookingHost")}/api/ExternalRequest/{data.Id}";

        return await Post<UpdateExternalRequestResponse>(_settingsRepository.Get<string>("DanbookingApiKey"), action, data);
    }


    /// <summary>
    /// Same retry schedule as RetryUpdateExternalRequest, driving the PUT to the status-message
    /// endpoint.
    /// </summary>
    public static async Task<UpdateExternalRequestResponse> RetryUpdateExternalRequestStatusMessage(UpdateExternalRequestResponse request, int retries = 20)
    {
        var current = retries;
        var delay = 3000;

        while (true)
        {
            var result = await PutUpdateExternalRequestStatusMessage(request);

            if (!result.IsSuccess)
            {
                if (--current >= 0)
                {
                    await Task.Delay(delay);
                    continue;
                }
            }

            return result;
        }
    }

    public static async Task<UpdateExternalRequestResponse> PutUpdateExternalRequestStatusMessage(UpdateExternalRequestResponse data)
    {
        // Targets the statusMessage sub-path of the same record URL.
        var action = $"https://{_settingsRepository.Get<string>("DanbookingHost")}/api/ExternalRequest/{data.Id}/statusMessage";

        return await Put<UpdateExternalRequestResponse>(_settingsRepository.Get<string>("DanbookingApiKey"), action, data);
    }
}
