/*
 * Gets a bearer token with the OAuth password grant. User name and password are posted as form
 * fields to /token under the given base address, and the access_token field of the JSON reply is
 * returned.
 */
using System;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Net;
using System.Collections.Specialized;
using Newtonsoft.Json.Linq;
namespace eRecordBusiness.Service
{
    public class AccessTokenHeader
    {
        
        private  string apiBaseUri = ServiceEndPoints.ServiceAt("https://portal.example") + "/EnableMobileService";
        /// <summary>
        /// It contains no await, so it runs synchronously and throws on a network error or a
        /// missing access_token.
        /// </summary>
        public static async Task<string> GetAPIToken(string userName, string password, string apiBaseUri)
        {
            string responseString = null;
            using (var wb = new WebClient())
            {
                wb.BaseAddress = apiBaseUri;
                wb.Headers.Clear();
                wb.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                var data = new NameValueCollection();
                data["grant_type"] = "password";
                data["username"] = userName;
                data["password"] = password;
              var response = wb.UploadValues(apiBaseUri+"/token", "POST", data);
              responseString = Encoding.ASCII.GetString(response);
              return JObject.Parse(responseString).GetValue("access_token").ToString();
            }
        }

    }
   
}
