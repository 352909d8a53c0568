/*
 * Sends JSON requests over HTTP to a host and converts objects to and from JSON with
 * DataContractJsonSerializer. Get, Post and Put all pass through Request, which builds the address
 * with CreateUrl, adds a bearer header, writes an optional UTF-8 body and returns the response
 * body as text. The data contract classes map wire names for a focuser move command and a status
 * reply; the status reply fills FocuserStatus from either the "focuserStatus" key or the "focuser"
 * key.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace FENREFEN.EdgeController
{
    class EdgeControllerClient
    {
        /// <summary>
        /// Replaces the scheme's default port in CreateUrl, so a bare host name is sent to this
        /// port.
        /// </summary>
        const int DEFAULT_PORT = 9080;

        #region "HTTP methods"

        public static string Get(string host, string route, string payload = null, string bearerToken = null)
        {
            return Request(method: "GET", host, route, payload, bearerToken);
        }

        public static string Post(string host, string route, string payload = null, string bearerToken = null)
        {
            return Request(method: "POST", host, route, payload, bearerToken);
        }

        public static string Put(string host, string route, string payload = null, string bearerToken = null)
        {
            return Request(method: "PUT", host, route, payload, bearerToken);
        }

        public static string Request(string method, string host, string route, string payload=null, string bearerToken=null)
        {
            if (String.IsNullOrWhiteSpace(host))
            {
                throw new ArgumentException("Host must not be null or empty.", nameof(host));
            }

            string url = CreateUrl(rawBaseUrl: host, route);

            var req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = method;
            req.ContentType = "application/json";

            // The header is set even without a token: a null token gives "Bearer " with nothing
            // after it.
            req.Headers[HttpRequestHeader.Authorization] = "Bearer " + (bearerToken??"").Trim();

            // A null payload sends no body. The request stream has to be written and closed before
            // GetResponse is called.
            if (payload != null)
            {
                using (Stream stream = req.GetRequestStream())
                {
                    byte[] data = Encoding.UTF8.GetBytes(payload);
                    stream.Write(data, 0, data.Length);
                }
            }

            // GetResponse itself throws WebException for error statuses. The check below also
            // rejects success codes other than 200 and 204, such as 201.
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {
                if (resp.StatusCode != HttpStatusCode.OK && resp.StatusCode != HttpStatusCode.NoContent)
                {
                    throw new WebException($"Unexpected status code: {resp.StatusCode}");
                }

                using (Stream s = resp.GetResponseStream())
                using (var reader = new StreamReader(s, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        #endregion

        public static string CreateUrl(string rawBaseUrl, string route)
        {
            if (!rawBaseUrl.StartsWith("http://") && !rawBaseUrl.StartsWith("https://"))
            {
                rawBaseUrl = "http://" + rawBaseUrl;
            }
            Uri uri = new Uri(rawBaseUrl);
            if (uri.IsDefaultPort)
            {
                UriBuilder b = new UriBuilder(uri) { Port = DEFAULT_PORT };
                uri = b.Uri;
            }
            // Uri.ToString adds a trailing slash to an address with no path. Trimming it here and
            // trimming the route's leading slash leaves exactly one slash between them.
            string baseUrl = uri.ToString().TrimEnd('/');
            string trimmedRoute = route.TrimStart('/');
            return baseUrl + "/" + trimmedRoute;
        }

        #region "Serialization"

        public static string SerializeJson<T>(T obj)
        {
            string jsonString;
            // Never leaves the "__type" hints out of the JSON. The format writes dates with
            // milliseconds and a literal Z; the serializer does no time zone conversion for that
            // Z.
            var settings = new DataContractJsonSerializerSettings
            {
                EmitTypeInformation = EmitTypeInformation.Never,
                DateTimeFormat = new DateTimeFormat(@"yyyy'-'MM'-'dd'T'HH':'mm':'ss.fff'Z'"),
            };
            var serializer = new DataContractJsonSerializer(typeof(T), settings);
            using (var ms = new MemoryStream())
            {
                serializer.WriteObject(ms, obj);
                jsonString = Encoding.UTF8.GetString(ms.ToArray());
            }
            return jsonString;
        }

        public static T DeserializeJson<T>(string json)
        {
            T obj = Activator.CreateInstance<T>();
            // Uses the same settings as SerializeJson, so dates written there can be read back
            // here.
            var settings = new DataContractJsonSerializerSettings
            {
                EmitTypeInformation = EmitTypeInformation.Never,
                DateTimeFormat = new DateTimeFormat(@"yyyy'-'MM'-'dd'T'HH':'mm':'ss.fff'Z'"),
            };
            var serializer = new DataContractJsonSerializer(typeof(T), settings);
            // The JSON text is turned into UTF-16 bytes. The serializer's JSON reader detects
            // UTF-16 as well as UTF-8.
            using (var ms = new MemoryStream(Encoding.Unicode.GetBytes(json)))
            {
                return (T)serializer.ReadObject(ms);
            }
        }

        #endregion
    }

    [DataContract]
    public class V1FocuserMoveToPosition
    {
        /// <summary>
        /// Defaults to "GOTO", so a new instance only needs Position before it is serialized.
        /// </summary>
        [DataMember(Name = "operation")]
        public string Operation { get; set; } = "GOTO";

        [DataMember(Name = "position")]
        public double Position { get; set; }
    }

    [DataContract]
    public class V1StatusComponentsResponse
    {
        /// <summary>
        /// The private Focuser property reads and writes this same value, so both key names fill
        /// it.
        /// </summary>
        [DataMember(Name = "focuserStatus")]
        public V1StatusComponentsResponseFocuserStatus FocuserStatus { get; set; }

        // Legacy member name, mapped onto FocuserStatus.
        [DataMember(Name = "focuser")]
        private V1StatusComponentsResponseFocuserStatus Focuser
        {
            get { return this.FocuserStatus; }
            set { this.FocuserStatus = value; }
        }
    }

    [DataContract]
    public class V1StatusComponentsResponseFocuserStatus
    {
        [DataMember(Name = "connected")]
        public bool Connected { get; set; }

        [DataMember(Name = "moving")]
        public bool Moving { get; set; }

        [DataMember(Name = "position")]
        public V1StatusComponentsResponseFocuserPosition Position { get; set; }
    }

    [DataContract]
    public class V1StatusComponentsResponseFocuserPosition
    {
        [DataMember(Name = "zaxisMicrons")]
        public double ZAxisMicrons { get; set; }

        /// <summary>
        /// EmitDefaultValue=false leaves a null axis out of the JSON when serializing. If the key
        /// is missing when reading, the property stays null.
        /// </summary>
        [DataMember(Name = "xaxisMicrons", EmitDefaultValue = false)]
        public double? XAxisMicrons { get; set; }

        [DataMember(Name = "yaxisMicrons", EmitDefaultValue = false)]
        public double? YAxisMicrons { get; set; }

        [DataMember(Name = "uaxisMicroRadians", EmitDefaultValue = false)]
        public double? UAxisMicroRadians { get; set; }

        [DataMember(Name = "vaxisMicroRadians", EmitDefaultValue = false)]
        public double? VAxisMicroRadians { get; set; }

        [DataMember(Name = "WaxisMicroRadians", EmitDefaultValue = false)]
        public double? WAxisMicroRadians { get; set; }
    }
}
