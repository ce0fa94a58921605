/*
 * Wraps HTTP calls to one base URL that carry a bearer token. Each request builds its own
 * HttpClient through CreateHttpClient and sends a JSON GET or POST. The response body is then
 * deserialized with Json.NET, or a non-success status is turned into an Exception whose message is
 * that body. The URL and token are fixed at construction and shared by every call.
 * CheckTokenExpiry is static and uses only login values saved in the application's Properties
 * dictionary.
 */
using VeldaNo.Helpers;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace VeldaNo.Services
{
	public class APIService
	{
		string _URL;
		string _token;

		public APIService(string URL, string token)
		{
			// The "Bearer " prefix is added once here, so callers pass the bare token and
			// CreateHttpClient sets this string verbatim as the Authorization header.
			_token = "Bearer " + token;
			_URL = URL;
		}

		private HttpClient CreateHttpClient()
		{
			try
			{
				HttpClient client = new HttpClient();
				client.BaseAddress = new Uri(_URL);
				client.DefaultRequestHeaders.Accept.Clear();
				client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(StringHelper._jsonContentType));
				client.DefaultRequestHeaders.Add("Authorization", _token);
				return client;
			}
			catch (Exception ex)
			{
				if (ExceptionHelper.IsConnectedToInternet())
				{
					ExceptionHelper.GetExceptionMessage(ex, "Error occured while creating an http client.");
				}
				// When building the client throws, the error is reported only if a connection
				// exists, and the caller receives null instead of a client.
				return null;
			}
		}

		public async Task<T> Get<T>(string route)
		{
			try
			{
				var client = CreateHttpClient();
				using (client)
				{
					var response = await client.GetAsync(route);

					if (response.IsSuccessStatusCode)
					{
						return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
					}
					else
					{
						// A non-success status becomes an Exception carrying the raw response
						// text, so a server error body reaches the caller as the exception
						// message.
						throw new Exception(await response.Content.ReadAsStringAsync());
					}
				}
			}
			catch
			{
				throw;
			}
		}

		public async void Post<T>(T data, string route, string contentType = "application/json")
		{
			StringContent content = null;
			if (data != null)
			{
				// A string payload is sent as-is rather than JSON-encoded, so "abc" goes out as
				// abc, not as the quoted "\"abc\"". Any other type is serialized with Json.NET.
				string jsonData = data is string ? data.ToString() : JsonConvert.SerializeObject(data);
				content = new StringContent(jsonData, Encoding.UTF8, contentType);
			}

			var client = CreateHttpClient();
			using (client)
			{
				try
				{
					var response = await client.PostAsync(route, data != null ? content : null);

					if (response.IsSuccessStatusCode)
					{
						await response.Content.ReadAsStringAsync();
					}
					else
					{
						throw new Exception(await response.Content.ReadAsStringAsync());
					}
				}
				catch (Exception)
				{
				}
			}
		}

		public async Task<U> Post<T, U>(T data, string route, string contentType = "application/json")
		{
			try
			{
				StringContent content = null;
				if (data != null)
				{
					string jsonData = data is string ? data.ToString() : JsonConvert.SerializeObject(data);
					content = new StringContent(jsonData, Encoding.UTF8, contentType);
				}

				var client = CreateHttpClient();
				using (client)
				{
					var response = await client.PostAsync(route, data != null ? content : null);

					if (response.IsSuccessStatusCode)
					{
						return JsonConvert.DeserializeObject<U>(await response.Content.ReadAsStringAsync());
					}
					else
					{
						throw new Exception(await response.Content.ReadAsStringAsync());
					}
				}
			}
			catch
			{
				throw;
			}
		}

		public static Boolean CheckTokenExpiry(){
            if ((Application.Current.Properties.ContainsKey("Login_Time")) && Application.Current.Properties.ContainsKey("ExpiryInMinutes"))
            {
                if (DateTime.Now > Convert.ToDateTime(Application.Current.Properties["Login_Time"]).AddSeconds(Convert.ToInt16(Application.Current.Properties["ExpiryInMinutes"])))
                {
					//Token expired
					return true;
                }
                else
                {
                    return false;
                }
            }
            
			// If either Login_Time or ExpiryInMinutes was never saved, the token counts as
			// expired.
			return true;
		}
	}
}
