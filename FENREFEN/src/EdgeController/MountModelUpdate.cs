/*
 * Sends mount pointing models to an edge controller over HTTP from a background thread. Callers
 * convert a PointXP model with FromPointXP and pass it with a base URL to EnqueueRequest, which
 * validates it and hands it to a queue. The worker thread started by the constructor blocks on
 * that queue, serializes each request to JSON and PUTs it. Failures are logged and counted in
 * NumConsecutiveUpdateErrors, which resets to zero after a success. A failed request is not
 * retried unless another is enqueued. The data contract classes at the end fix the JSON field
 * names.
 */
using NLog;
using TalviRen.Datastruct;
using TalviRen.PointXP;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;

namespace FENREFEN.EdgeController
{
    class MountModelUpdate
    {
        /// <summary>
        /// This is a relative path, joined to the caller's base URL by
        /// EdgeControllerClient.CreateUrl.
        /// </summary>
        private const string REPLACE_MODEL_URL = "v1/mount/replace-mount-model";

        /// <summary>
        /// Each instance owns one worker thread for its whole lifetime. Being a background thread,
        /// it does not keep the process alive.
        /// </summary>
        private Thread _requestThread;
        private Logger _log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Producers call EnqueueRequest on any thread, and only the worker thread consumes.
        /// </summary>
        private LatestOnlyQueue<V1ReplaceMountModelRequest> _replaceModelQueue = new LatestOnlyQueue<V1ReplaceMountModelRequest>();

        /// <summary>
        /// Gets or sets the number of error during the last update attempts.
        /// </summary>
        public int NumConsecutiveUpdateErrors { get; set; } = 0;

        /// <summary>
        /// Initializes an instance of the <see cref="MountModelUpdate"/> class.
        /// </summary>
        public MountModelUpdate()
        {
            // Start a thread to send update requests.
            _requestThread = new Thread(RequestThreadLoop)
            {
                IsBackground = true,
                Name = "MountModelUpdateRequestThread",
            };
            // The worker starts immediately, so requests may be enqueued right after construction.
            _requestThread.Start();
        }

        /// <summary>
        /// A thread that runs in an infinite loop waiting for requests
        /// and processing them.
        /// </summary>
        private void RequestThreadLoop()
        {
            // The loop has no exit and ends only with the process.
            while(true)
            {
                // This will block until a new request becomes available.
                V1ReplaceMountModelRequest request = _replaceModelQueue.Consume();
                _log.Info($"Sending mount model update request ({request.Model.Points.Count} points)");

                // Any exception, whether from validation, serialization, the network or the status
                // check, is caught so that the worker keeps running.
                try
                {
                    SendRequest(request.Host, request.Model);
                    NumConsecutiveUpdateErrors = 0;
                    _log.Info($"Model update complete");
                }
                catch(Exception ex)
                {
                    NumConsecutiveUpdateErrors++;
                    _log.Error($"Unable to send mount model update request (consecutive error count: {NumConsecutiveUpdateErrors}): {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Converts the specified <see cref="PointXPCore"/> instance into a V1 mount model
        /// update.
        /// </summary>
        /// <param name="pxp"></param>
        /// <returns></returns>
        public static V1ReplaceMountModel FromPointXP(PointXPCore pxp)
        {
            // Points are copied field by field. Points whose Used flag is false are still sent,
            // with the flag preserved.
            V1ReplaceMountModel model = new V1ReplaceMountModel();
            model.Points = new List<V1ReplaceMountModelPoint>();
            foreach(var point in pxp.AllPoints)
            {
                model.Points.Add(new V1ReplaceMountModelPoint
                {
                    Name = point.Name,
                    Date = point.DateStr,
                    DeclinationRadians = point.Dec,
                    JulianDay = point.JDMark,
                    LocalSiderealTime = point.LSTMark,
                    PhiEncoder = point.PhiEnc,
                    RightAscensionRadians = point.RA,
                    ThetaEncoder = point.ThetaEnc,
                    Time = point.TimeStr,
                    Used = point.Used,
                });
            }

            model.MountInfo = new MountInfo
            {
                IsAltAz = pxp.IsAltAz,
                IsGEM = pxp.IsGEM,
                IsPositiveAltitudeUp = pxp.ThetaPosUp,
                IsPositiveAzimuthClockwise = pxp.PhiPosCW,
                PhiCountsPerRev = pxp.PhiCountsPerRev,
                ThetaCountsPerRev = pxp.ThetaCountsPerRev,
            };

            model.ObservingConditions = new ObservingConditions
            {
                PressureMbar = pxp.Pressure,
                TemperatureC = pxp.Temperature,
            };

            model.ScaleFactors = new ScaleFactors
            {
                Phi = pxp.PhiScaleFactor,
                Theta = pxp.ThetaScaleFactor,
            };

            model.SiteInfo = new SiteInfo
            {
                LatitudeDegrees = pxp.Latitude,
                LongitudeDegrees = pxp.Longitude,
            };

            model.Options = new MountModelOptions
            {
                EnableRefraction = pxp.EnableRefraction,
                MaximumSensitivity = pxp.MaxSensitivity,
            };

            // The list is pre-filled with 22 false entries. The model's parameters are 1-based, so
            // parameter 1 goes to index 0 and parameter 22 to index 21.
            model.TermsUsed = new List<bool>(new bool[22]);
            for(int i= 1; i <= 22; i++)
            {
                model.TermsUsed[i - 1] = pxp.IsParamEnabled(i);
            }

            return model;
        }

        /// <summary>
        /// Requests a mount model update by pushing the specified model onto the
        /// queue to be sent to the edge controller asynchronously.
        /// </summary>
        /// <param name="baseUrl"></param>
        /// <param name="model"></param>
        public void EnqueueRequest(string baseUrl, V1ReplaceMountModel model)
        {
            // Validating here makes bad input throw on the caller's thread instead of only being
            // logged later by the worker.
            if (string.IsNullOrWhiteSpace(baseUrl))
            {
                throw new ArgumentException("Base URL must not be null or empty.", nameof(baseUrl));
            }
            if(model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            V1ReplaceMountModelRequest request = new V1ReplaceMountModelRequest
            {
                Host = baseUrl,
                Model = model,
            };
            _replaceModelQueue.Produce(request);
        }

        /// <summary>
        /// Sends a mount model update request to an edge controller.
        /// </summary>
        /// <param name="baseUrl"></param>
        /// <param name="model"></param>
        private void SendRequest(string baseUrl, V1ReplaceMountModel model)
        {
            // This check repeats the one in EnqueueRequest, because SendRequest is called on the
            // worker with values taken from the queue.
            if(string.IsNullOrWhiteSpace(baseUrl))
            {
                throw new ArgumentException("Base URL must not be null or empty.", nameof(baseUrl));
            }
            if(model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            string json = SerializeMountModel(model);
            string url = EdgeControllerClient.CreateUrl(baseUrl, REPLACE_MODEL_URL);
            // The model is sent as a JSON PUT to the replace-model endpoint.
            HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(url);
            httpRequest.Method = "PUT";
            httpRequest.ContentType = "application/json";
            httpRequest.Headers[HttpRequestHeader.Authorization] = "Bearer ";

            // The body is written as UTF-8 bytes, and the request stream is disposed before
            // GetResponse so the body is complete when the response is awaited.
            using(var stream = httpRequest.GetRequestStream())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(json);
                stream.Write(bytes, 0, bytes.Length);
            }

            // GetResponse already throws WebException for error statuses of 400 and above. This
            // check rejects any other code besides 200 and 204, such as 201 or 202.
            using(var httpResponse = (HttpWebResponse)httpRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK && httpResponse.StatusCode != HttpStatusCode.NoContent)
                {
                    throw new WebException($"Unexpected status code: {httpResponse.StatusCode}");
                }
            }
        }

        /// <summary>
        /// Serializes the specified mount model into a JSON object.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private string SerializeMountModel(V1ReplaceMountModel model)
        {
            string json;
            // EmitTypeInformation.Never suppresses type hints in the output. The DateTimeFormat
            // applies only to DateTime members, and Date and Time here are plain strings copied as
            // is.
            DataContractJsonSerializerSettings settings = new DataContractJsonSerializerSettings
            {
                EmitTypeInformation = EmitTypeInformation.Never,
                DateTimeFormat = new DateTimeFormat("yyyy'-'MM'-'dd'T'HH':'mm':'ss.fff'Z'")
            };

            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(V1ReplaceMountModel), settings);
            using(MemoryStream stream = new MemoryStream())
            {
                serializer.WriteObject(stream, model);
                // MemoryStream.ToArray returns only the bytes written, so the decoded string is
                // exactly the serialized JSON.
                json = Encoding.UTF8.GetString(stream.ToArray());
            }

            return json;
        }
    }

    /// <summary>
    /// Models a mount model update request.
    /// </summary>
	public class V1ReplaceMountModelRequest
    {
        /// <summary>
        /// Host holds the base URL that the worker passes to SendRequest.
        /// </summary>
        public V1ReplaceMountModel Model { get; set; }
        public string Host { get; set; }
    }

    /// <summary>
    /// Data contract to use when sending updates to the edge controller.
    /// </summary>
    [DataContract]
    public class V1ReplaceMountModel
    {
        /// <summary>
        /// IsRequired matters when reading JSON. When writing, a null member is still emitted as
        /// null, because EmitDefaultValue is left at its default.
        /// </summary>
        [DataMember(Name = "points", IsRequired = true)]
        public List<V1ReplaceMountModelPoint> Points { get; set; }

        [DataMember(Name = "mountInfo", IsRequired = true)]
        public MountInfo MountInfo { get; set; }

        [DataMember(Name = "observingConditions", IsRequired = true)]
        public ObservingConditions ObservingConditions { get; set; }

        [DataMember(Name = "scaleFactors", IsRequired = true)]
        public ScaleFactors ScaleFactors { get; set; }

        [DataMember(Name = "siteInfo", IsRequired = true)]
        public SiteInfo SiteInfo { get; set; }

        [DataMember(Name = "options", IsRequired = true)]
        public MountModelOptions Options { get; set; }

        /// <summary>
        /// This holds 22 entries, where index i is parameter i + 1 of the source model.
        /// </summary>
        [DataMember(Name = "termsUsed", IsRequired = true)]
        public List<bool> TermsUsed { get; set; }
    }

    [DataContract]
    public class V1ReplaceMountModelPoint
    {
        /// <summary>
        /// This is the only member of the point contract that may be absent.
        /// </summary>
        [DataMember(Name = "name", IsRequired = false)]
        public string Name { get; set; }

        [DataMember(Name = "date", IsRequired = true)]
        public string Date { get; set; }

        [DataMember(Name = "declinationRadians", IsRequired = true)]
        public double DeclinationRadians { get; set; }

        [DataMember(Name = "julianDay", IsRequired = true)]
        public double JulianDay { get; set; }

        [DataMember(Name = "localSiderealTime", IsRequired = true)]
        public double LocalSiderealTime { get; set; }

        [DataMember(Name = "phiEncoder", IsRequired = true)]
        public double PhiEncoder { get; set; }

        [DataMember(Name = "rightAscensionRadians", IsRequired = true)]
        public double RightAscensionRadians { get; set; }

        [DataMember(Name = "thetaEncoder", IsRequired = true)]
        public double ThetaEncoder { get; set; }

        [DataMember(Name = "time", IsRequired = true)]
        public string Time { get; set; }

        [DataMember(Name = "used", IsRequired = true)]
        public bool Used { get; set; }
    }

    [DataContract]
    public class MountInfo
    {
        [DataMember(Name = "isAltAz", IsRequired = true)]
        public bool IsAltAz { get; set; }

        [DataMember(Name = "isGEM", IsRequired = true)]
        public bool IsGEM { get; set; }

        [DataMember(Name = "isPositiveAltitudeUp", IsRequired = true)]
        public bool IsPositiveAltitudeUp { get; set; }

        [DataMember(Name = "isPositiveAzimuthClockwise", IsRequired = true)]
        public bool IsPositiveAzimuthClockwise { get; set; }

        /// <summary>
        /// These hold counts per full revolution for each encoder axis, matching the PhiEncoder and
        /// ThetaEncoder values of the points.
        /// </summary>
        [DataMember(Name = "phiCountsPerRev", IsRequired = true)]
        public double PhiCountsPerRev { get; set; }

        [DataMember(Name = "thetaCountsPerRev", IsRequired = true)]
        public double ThetaCountsPerRev { get; set; }
    }

    [DataContract]
    public class ObservingConditions
    {
        [DataMember(Name = "pressureMbar", IsRequired = true)]
        public double PressureMbar { get; set; }

        [DataMember(Name = "temperatureC", IsRequired = true)]
        public double TemperatureC { get; set; }
    }

    [DataContract]
    public class ScaleFactors
    {
        [DataMember(Name = "phi", IsRequired = true)]
        public double Phi { get; set; }

        [DataMember(Name = "theta", IsRequired = true)]
        public double Theta { get; set; }
    }

    [DataContract]
    public class SiteInfo
    {
        [DataMember(Name = "latitudeDegrees", IsRequired = true)]
        public double LatitudeDegrees { get; set; }

        [DataMember(Name = "longitudeDegrees", IsRequired = true)]
        public double LongitudeDegrees { get; set; }
    }

    [DataContract]
    public class MountModelOptions
    {
        [DataMember(Name = "enableRefraction", IsRequired = true)]
        public bool EnableRefraction { get; set; }

        [DataMember(Name = "maximumSensitivity", IsRequired = true)]
        public double MaximumSensitivity { get; set; }
    }
}
