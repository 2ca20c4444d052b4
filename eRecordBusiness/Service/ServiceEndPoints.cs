using eRecordBusiness.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace eRecordBusiness.Service
{
    /// <summary>
    /// This class is uses for various cover functions that needed to communicate with the Enable Server.
    /// </summary>
    public class ServiceEndPoints
    {
        static string endPointURL = ServiceAt("https://portal.example") + "/EnableMobileService/api/enable/";
        static string eRecordEndPointURL = ServiceAt("https://portal.example") + "/EnableMobileService/api/eRecord/";

        private static string apiBaseUri = ServiceAt("https://portal.example") + "/EnableMobileService";

        private static string _accessToken;
        public static string AccessToken
        {
            get { return _accessToken; }
        }

        public static string ServiceAt(string address) { return Environment.GetEnvironmentVariable("ENABLE_SERVICE") ?? address; }
        public static string FtpAt(string address) { return Environment.GetEnvironmentVariable("ENABLE_FTP") ?? address; }

        /// <summary>
        /// Posts the credentials as JSON and then fetches a token that later POSTs send as the
        /// Bearer value. Returns the reply with quotes and brackets stripped, or null if either
        /// step throws.
        /// </summary>
        public static string CheckLogin(clsLoginUserRequest data)
        {
            string result;
            try
            {
                WebClient wc = new WebClient();
                wc.Headers["Content-type"] = "application/json; charset=utf-8";
                wc.Encoding = Encoding.UTF8;
                clsLoginUserRequest user=new clsLoginUserRequest();
                user.EspidiCode=data.EspidiCode;
                user.Password=data.Password;
                user.UserName=data.UserName;

                result = wc.UploadString(ServiceAt("https://portal.example") + "/EnableMobileService/api/Enable/getCheckLogin", "POST", JsonConvert.SerializeObject(user));
                 // The token is only stored if both the login call and the token call succeed.
                 // Blocking on .Result wraps a token failure in an AggregateException, which the
                 // catch below reports through ex.Message.
                 _accessToken=AccessTokenHeader.GetAPIToken(data.UserName, data.Password, apiBaseUri).Result;

                return FormatString(result);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("EnableGetServiceEndPoint", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns the stripped server reply, or null on any failure. It sends no Authorization
        /// header.
        /// </summary>
        public static string PasswordChange(UserPassword data)
        {
            string result;
            try
            {
                WebClient wc = new WebClient();
                wc.Headers["Content-type"] = "application/json; charset=utf-8";
                wc.Encoding = Encoding.UTF8;
               result = wc.UploadString(ServiceAt("https://portal.example") + "/EnableMobileService/api/Enable/ChangePasswordApp", "POST", JsonConvert.SerializeObject(data));
                return FormatString(result);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("EnableGetServiceEndPoint", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// This method is used to format a string by removing escape characters
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public static string FormatString(string line)
        {
            // Strips every quote, apostrophe, '?', '>', '[' and ']' anywhere in the text, not only
            // at the ends. For example, "[\"OK\"]" becomes OK. Throws on a null line.
            return line.Replace("\"", "").Replace("'", "").Replace("?", "").Replace(">", "").Replace("[", "").Replace("]", "");
        }

        /// <summary>
        /// This function is used for forming query string for calling end point function 
        /// for which input parameters
        /// required.
        /// </summary>
        /// <param name="MethodName">Method Name</param>
        /// <param name="param">Object for holding parameters</param>
        public static string EndPointGetQueryString(string MethodName, Dictionary<string, string> param)
        {
            // Keys are joined as given and values URL-encoded. An empty dictionary gives "Method/?".
            string Str = string.Empty;
            //Query string should be of form
            //address/?parma1=val1&param2=val2
            foreach (KeyValuePair<string, string> p in param)
            {
                // A first pair that produces an empty string (empty key and value) leaves Str
                // empty, so the next pair also gets no leading '&'.
                if (Str == string.Empty)
                {
                    Str = p.Key + "=" + Uri.EscapeDataString(p.Value ?? string.Empty);
                }
                else
                {
                    Str = Str + "&" + p.Key + "=" + Uri.EscapeDataString(p.Value ?? string.Empty);
                }
            }
            return MethodName + "/?" + Str;

        }

        /// <summary>
        /// Same as EndPointGetQueryString, but with no slash before '?'. For example, "M" with
        /// {a:1, b:2} gives "M?a=1&amp;b=2".
        /// </summary>
        public static string EndPointGetQueryString1(string MethodName, Dictionary<string, string> param)
        {
            string Str = string.Empty;
            //Query string should be of form
            //address?parma1=val1&param2=val2
            foreach (KeyValuePair<string, string> p in param)
            {
                if (Str == string.Empty)
                {
                    Str = p.Key + "=" + Uri.EscapeDataString(p.Value ?? string.Empty);
                }
                else
                {
                    Str = Str + "&" + p.Key + "=" + Uri.EscapeDataString(p.Value ?? string.Empty);
                }
            }
            return MethodName + "?" + Str;

        }

        /// <summary>
        /// Returns "d~M~yyyy~H~m~s" with no zero padding. For example, 5 Mar 2016 14:07:09 gives
        /// "5~3~2016~14~7~9". Null gives an empty string.
        /// </summary>
        public static string FormatDate(DateTime? dt)
        {
            string days = string.Empty;
            string months = string.Empty;
            string years = string.Empty;
            string hours = string.Empty;
            string minutes = string.Empty;
            string seconds = string.Empty;
            string retStr = string.Empty;

            if (dt.HasValue)
            {
                //PARSING DATE USING DATE FORMATS WAS NOT WORKING ON DIFFERENT ANDROID DEVICES
                //HENCE, HAD TO CHANGE PARSING DATE TO CALLING WEB SERVICE BY PARAMETERS
                //NOW PASSING DATE, MONTH, YEAR SEPARETELY AND TIME SEPARATELY
                days = Convert.ToDateTime(dt).Day.ToString();
                months = Convert.ToDateTime(dt).Month.ToString();
                // The year goes through a string round-trip in the current culture, unlike the
                // other parts.
                years = Convert.ToDateTime(Convert.ToString(dt)).Year.ToString();

                hours = Convert.ToDateTime(dt).Hour.ToString();
                minutes = Convert.ToDateTime(dt).Minute.ToString();
                seconds = Convert.ToDateTime(dt).Second.ToString();
                retStr = days + "~" + months + "~" + years + "~" + hours + "~" + minutes + "~" + seconds;
            }
            return retStr;

        }

        public async Task<List<AppointmentList>> GetAppointmentDetailsUsingDateClientStaff()
        {
            List<AppointmentList> list = new List<AppointmentList>();
            try
            {
                
                var httpClient = new HttpClient();
                // The ID and date are fixed, so this always asks for the same day. The HTTP status
                // is not checked, so an error body reaches the deserializer.
                var response = await httpClient.GetAsync(ServiceAt("https://portal.example") + "/EnableMobileService/api/eRecord/GetAppointmentUsingDate?ClientStaffId=187&AppointmentDate=09/15/2015");
                var json = await response.Content.ReadAsStringAsync();
                list = JsonConvert.DeserializeObject<List<AppointmentList>>(json);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("EnablePostServiceEndPoint", ex.Message);
            }

            return list;

        }


        /// <summary>
        /// Returns null if an exception is thrown. It returns an empty list on a non-success
        /// status.
        /// </summary>
        public async Task<List<AppointmentList>> GetAppointmentsUsingDate()
        {
            List<AppointmentList> list = new List<AppointmentList>();
            try
            {

                var httpClient = new HttpClient();
                string url = ServiceAt("https://portal.example") + "/EnableMobileService/api/eRecord/GetAppointmentUsingDate?ClientStaffId=187&AppointmentDate=09/15/2015";
                var response = await httpClient.GetAsync(new Uri(url));
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    
                   list = JsonConvert.DeserializeObject<List<AppointmentList>>(content);
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("GetAppointmentsUsingDate", ex.Message);
                return null;
            }

            return list;

        }

        /// <summary>
        /// Serializes obj with DataContractJsonSerializer as clsType, then posts it under
        /// endPointURL with the token saved by CheckLogin. Before any login, the header is just
        /// "Bearer ".
        /// </summary>
        public static string EnablePostServiceEndPoint(string methodName, object obj, Type clsType)
        {
            try
            {
                //Serialize an serverCredentials class using Data contract
                //while respecting candidacy for serialization and ignoring private 
                //And non serializable members.
                var serializer = new DataContractJsonSerializer(clsType);


                MemoryStream stream = new MemoryStream();
                serializer.WriteObject(stream, obj);
                String bodyText = Encoding.UTF8.GetString(stream.ToArray(), 0, (int)(stream.Length));

                WebClient wc = new WebClient();
                wc.Headers.Clear();
                wc.Headers.Add("Authorization", "Bearer " + _accessToken);
                wc.Headers["Content-type"] = "application/json";
                // The JSON is wrapped in single quotes, so the server receives it as one string
                // literal rather than an object. The server side must accept that form. An
                // apostrophe in the text is escaped so that it does not end the literal.
                string json = "'" + bodyText.Replace("'", "\\'") + "'";
                return wc.UploadString(endPointURL + methodName, "POST", json);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("EnablePostServiceEndPoint", ex.Message);
                return null;
            }
        }
 
        /// <summary>
        /// Identical to EnablePostServiceEndPoint except that it targets eRecordEndPointURL.
        /// </summary>
        public static string ERecordPostServiceEndPoint(string methodName, object obj, Type clsType)
        {
            try
            {
                //Serialize an serverCredentials class using Data contract
                //while respecting candidacy for serialization and ignoring private 
                //And non serializable members.
                var serializer = new DataContractJsonSerializer(clsType);


                MemoryStream stream = new MemoryStream();
                serializer.WriteObject(stream, obj);
                String bodyText = Encoding.UTF8.GetString(stream.ToArray(), 0, (int)(stream.Length));

                WebClient wc = new WebClient();
                wc.Headers.Clear();
                wc.Headers.Add("Authorization", "Bearer " + _accessToken);
                wc.Headers["Content-type"] = "application/json";
                string json = "'" + bodyText.Replace("'", "\\'") + "'";
                return wc.UploadString(eRecordEndPointURL + methodName, "POST", json);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("ERecordPostServiceEndPoint", ex.Message);
                return null;
            }
        }

        public static string EnableGetServiceEndPoint(string methodAndQuery)
        {
            try
            {
                WebClient wc = new WebClient();
                wc.Headers.Add("Authorization", "Bearer " + _accessToken);
                wc.Encoding = Encoding.UTF8;
                return wc.DownloadString(endPointURL + methodAndQuery);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("EnableGetServiceEndPoint", ex.Message);
                return null;
            }
        }



  
    }
}
