using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using Zenvatec.DataLogger.SslCerts;

namespace Zenvatec.DataLogger.EzIpClient
{
    /// <summary>
    /// Provides the methods for calling EZ-IP Host service methods.
    /// </summary>
    public static class DeviceWebClient
    {
        private static string userAgent;
        private static NetworkCredential credentials;

        /// <summary>
        /// Gets the service settings.
        /// </summary>
        public static Settings Settings { get; private set; }

        /// <summary>
        /// Initializes the class.
        /// </summary>
        static DeviceWebClient()
        {
            // Settings are built once here; UpdateSettings replaces the whole object, so every
            // later request reads the current Settings.BaseURI, RelayURI and content types.
            Settings = new Settings(true);

            userAgent = string.Format("{0} v{1}", Assembly.GetExecutingAssembly().GetName().Name, Assembly.GetExecutingAssembly().GetName().Version);
            // A single shared credential object backs Username and Password, so every request made
            // after a change uses the new values.
            credentials = new NetworkCredential();

            // setup our self-signed certificate
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(Validator.CheckCertificates);
        }

        /// <summary>
        /// Gets the version of the currently executing assembly.
        /// </summary>
        public static Version Version { get { return Assembly.GetExecutingAssembly().GetName().Version; } }

        /// <summary>
        /// Updates the client with architected settings.
        /// </summary>
        /// <param name="settings">The service settings.</param>
        public static void UpdateSettings(Settings settings)
        {
            // A null Settings would make every later request fail while building its URI, so it is
            // rejected here.
            if (settings == null)
                throw new ArgumentNullException("Invalid settings, they can't be null!");

            Settings = settings;
        }

        /// <summary>
        /// Gets or sets the device username for authenication.
        /// </summary>
        public static string Username
        {
            get { return credentials.UserName; }
            set { credentials.UserName = value; }
        }

        /// <summary>
        /// Sets the device username for authenication based on device model and serial numbers.
        /// </summary>
        /// <param name="model">The device model.</param>
        /// <param name="serialNumber">The device serial number.</param>
        public static void SetDeviceUsername(string model, string serialNumber)
        {
            // Both parts are needed because the username is built as "<base model>-<serial>".
            if (string.IsNullOrEmpty(model) || string.IsNullOrEmpty(serialNumber))
                throw new ArgumentException("Invalid model or serial number given!");

            // Only the model part before the first '-' is used, e.g. model "AB12-X" and serial
            // "123" give "AB12-123".
            Username = string.Format("{0}-{1}", baseModel(model), serialNumber);
        }

        /// <summary>
        /// Gets or sets the device password for authenication.
        /// </summary>
        public static string Password
        {
            get { return credentials.Password; }
            set { credentials.Password = value; }
        }

        /// <summary>
        /// Enumeration of HTTP methods.
        /// </summary>
        public enum HttpMethods
        {
            /// <summary>
            /// GET method.
            /// </summary>
            GET,
            /// <summary>
            /// POST method.
            /// </summary>
            POST,
            /// <summary>
            /// PUT method.
            /// </summary>
            PUT,
            /// <summary>
            /// DELETE method.
            /// </summary>
            DELETE,
        }

        /// <summary>
        /// Sends no Content-Type header; this overload is used for GET and DELETE.
        /// </summary>
        private static HttpWebRequest createRequest(HttpMethods method, string uri)
        {
            return createRequest(method, uri, string.Empty);
        }

        private static HttpWebRequest createRequest(HttpMethods method, string uri, string contentType)
        {
            // Relative paths get Settings.BaseURI prepended; anything starting with "http" (which
            // includes "https") is used as given.
            if (!uri.StartsWith("http"))
                uri = Settings.BaseURI + uri;

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);

            // The request goes out as HTTP/1.0 with no keep-alive, so every call opens and closes
            // its own connection.
            request.ProtocolVersion = HttpVersion.Version10;	    // HTTP/1.0
            request.KeepAlive = false;			                    // Connections are a bit expensive so loosen up
            request.Pipelined = false;			                    // Requests are interdependent so don't do this
            request.Method = method.ToString();
            request.Credentials = credentials;
            request.UserAgent = userAgent;

            // An empty content type leaves the header unset rather than sending an empty one.
            if (contentType != string.Empty)
                request.ContentType = contentType;		            // Indicate we're sending XML/binary through the body of the request

            Tracing.LogRequest(request);
            return request;
        }

        /// <summary>
        /// Enumeration of firmware updating actions.
        /// </summary>
        public enum UpdatingActions
        {
            /// <summary>
            /// Start firmware update.
            /// </summary>
            Start,
            /// <summary>
            /// Firmware update working.
            /// </summary>
            Working,
            /// <summary>
            /// Firmware update done.
            /// </summary>
            Done,
        }

        /// <summary>
        /// Example: "text/xml; charset=utf-8" becomes "text/xml". Spaces are not trimmed, so
        /// callers compare the result exactly against the settings value.
        /// </summary>
        private static string stripContentType(string contentType)
        {
            // some servers return the content type and charset in the same header so we need to trim the charset

            if (!string.IsNullOrEmpty(contentType) && contentType.Contains(";"))
                return contentType.Substring(0, contentType.IndexOf(";"));

            return contentType;
        }

        /// <summary>
        /// This method always throws. Connect failures and timeouts keep status code 0, HTTP errors
        /// carry the real status, and 401 becomes AccessDeniedException.
        /// </summary>
        private static void handleException(WebException exception, WebRequest request)
        {
            ServiceException sex = null;

            if (exception.Status == WebExceptionStatus.ConnectFailure)
                sex = new ConnectFailedException(0, exception.Status.ToString(), request.Method, request.RequestUri.ToString(), exception);
            else if (exception.Status == WebExceptionStatus.Timeout)
                sex = new ConnectTimeoutException(0, exception.Status.ToString(), request.Method, request.RequestUri.ToString(), exception);
            else if (exception.Status == WebExceptionStatus.ProtocolError)
            {
                HttpWebResponse response = (HttpWebResponse)exception.Response;
                Tracing.LogResponse(response);

                Response r = null;
                Stream rst = Tracing.LogResponseBody(response.GetResponseStream());

                // The error body is parsed only when it is XML, so r stays null for HTML or empty
                // error pages and the exception is raised without a Response.
                if (stripContentType(response.ContentType) == Settings.XmlContentType)
                    r = (Response)new XmlSerializer(typeof(Response), XmlDefaults.Namespace).Deserialize(rst);

                rst.Close();

                if (response.StatusCode == HttpStatusCode.Unauthorized)
                    sex = new AccessDeniedException((int)response.StatusCode, response.StatusDescription, request.Method, request.RequestUri.ToString(), r, exception);
                else
                    sex = new InvalidRequestException((int)response.StatusCode, response.StatusDescription, request.Method, request.RequestUri.ToString(), r, exception);
            }
            else
                sex = new ServiceException(0, exception.Status.ToString(), request.Method, request.RequestUri.ToString(), exception);

            // Closes the error response so its connection is released before the exception leaves
            // this method.
            if(exception.Response != null)
                exception.Response.Close();

            throw sex;
        }

        /// <summary>
        /// Returns a deserialized responseType object. Any non-XML reply is turned into a
        /// ServiceException, even when the HTTP status was a success.
        /// </summary>
        private static object sendRequest(HttpWebRequest request, Type responseType)
        {
            // send the request

            HttpWebResponse response = null;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                // handleException never returns normally, so response is non-null past this point.
                handleException(ex, request);
            }
            Tracing.LogResponse(response);

            // if its an XML response try to decode it

            object oresp = null;
            Stream resp = Tracing.LogResponseBody(response.GetResponseStream());

            if (stripContentType(response.ContentType) == Settings.XmlContentType)
            {
                try
                {
                    // A body that does not match responseType makes XmlSerializer throw
                    // InvalidOperationException, which is rethrown with the request method and URI
                    // attached.
                    oresp = new XmlSerializer(responseType, XmlDefaults.Namespace).Deserialize(resp);
                }
                catch (InvalidOperationException ex)
                {
                    throw new ServiceException(0, string.Format("Invalid XML response! {0}", ex.Message), request.Method, request.RequestUri.ToString(), ex);
                }
            }

            // The stream and response are closed before the null check, so a non-XML reply still
            // releases its connection.
            resp.Close();
            response.Close();

            if (oresp == null)
                throw new ServiceException(0, string.Format("Non-XML response! {0}", response.ContentType), request.Method, request.RequestUri.ToString(), null);

            return oresp;
        }

        private static object requestGET(string uri, Type responseType)
        {
            return requestGET(uri, new System.Collections.Generic.Dictionary<string, object>(), responseType);
        }

        /// <summary>
        /// Builds the query string in dictionary order. Only values are escaped, e.g. {"id": "a b"}
        /// appends "?id=a%20b". The uri must not already contain a '?'.
        /// </summary>
        private static object requestGET(string uri, System.Collections.Generic.Dictionary<string, object> parameters, Type responseType)
        {
            bool isFirst = true;
            StringBuilder suri = new StringBuilder(uri, 100);
            foreach (string key in parameters.Keys)
            {
                if (isFirst)
                {
                    suri.Append("?");
                    isFirst = false;
                }
                else
                {
                    suri.Append("&");
                }

                suri.AppendFormat("{0}={1}", key, Uri.EscapeDataString(parameters[key].ToString()));
            }

            return sendRequest(createRequest(HttpMethods.GET, suri.ToString()), responseType);
        }

        private static Response requestPOST(string uri, object requestObject, Type requestType)
        {
            return requestUpsert(HttpMethods.POST, uri, requestObject, requestType);
        }

        private static Response requestPUT(string uri, object requestObject, Type requestType)
        {
            return requestUpsert(HttpMethods.PUT, uri, requestObject, requestType);
        }

        /// <summary>
        /// Serializes requestObject as the XML body and expects an XML Response back.
        /// </summary>
        private static Response requestUpsert(HttpMethods method, string uri, object requestObject, Type requestType)
        {
            // upsert request

            HttpWebRequest request = null;
            request = createRequest(method, uri, Settings.XmlContentType);

            // A null body (used by firmware update notifications) is sent as a serialized plain
            // object, so the request still carries an XML document.
            if (requestObject == null)
            {
                requestObject = new object();
                requestType = requestObject.GetType();
            }

            // The body has to be fully written and the stream closed before sendRequest calls
            // GetResponse.
            Stream req = request.GetRequestStream();
            XmlSerializer seri = new XmlSerializer(requestType, XmlDefaults.Namespace);
            seri.Serialize(new XmlTextWriter(req, XmlDefaults.Encoding), requestObject);
            Tracing.LogRequestBody(requestObject, requestType);
            req.Close();

            return (Response)sendRequest(request, typeof(Response));
        }

        private static Response requestDELETE(string uri)
        {
            HttpWebRequest request = null;
            request = createRequest(HttpMethods.DELETE, uri);

            return (Response)sendRequest(request, typeof(Response));
        }

        /// <summary>
        /// Example: "AB12-X" gives "AB12". A model with no '-' is returned whole.
        /// </summary>
        private static string baseModel(string model)
        {
            return model.Split('-')[0];
        }

        private static string safeString(string content)
        {
            // replace (printable, eg we don't care about control chars) non-ASCII chars with a tilde

            return Regex.Replace(content, @"[^\u0020-\u007F]", "~");
        }

        /// <summary>
        /// Every device call builds its URI from Model and SerialNumber, so both must be present.
        /// </summary>
        private static void checkDevice(Device device)
        {
            if (device == null || string.IsNullOrEmpty(device.SerialNumber) || string.IsNullOrEmpty(device.Model))
                throw new ArgumentException("Invalid device details given!");
        }

        /// <summary>
        /// Gets the devices accessible by the credentials.
        /// </summary>
        /// <returns>The collection of devices.</returns>
        public static Devices GetDevices()
        {
            return GetDevices(false);
        }

        /// <summary>
        /// Gets the devices accessible by the credentials.
        /// </summary>
        /// <param name="all">Include all entries.</param>
        /// <returns>The collection of devices.</returns>
        public static Devices GetDevices(bool all)
        {
            Devices devices = (Devices)requestGET(Settings.Devices, typeof(Devices));

            // By default only devices reporting at least one service are returned; pass true to
            // get the full list. Each device's Services must be non-null for the filter to run.
            if (all)
                return devices;

            Devices done = new Devices();
            foreach (Device device in devices)
            {
                if (device.Services.Count > 0)
                {
                    done.Add(device);
                }
            }

            return done;
        }

        /// <summary>
        /// Gets the device given model and serial number.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>The device.</returns>
        public static Device GetDevice(string model, string serialNumber)
        {
            if (string.IsNullOrEmpty(model) || string.IsNullOrEmpty(serialNumber))
                throw new ArgumentException("Invalid model or serial number given!");

            return (Device)requestGET(string.Format(Settings.Device, baseModel(model), serialNumber), typeof(Device));
        }

        /// <summary>
        /// Gets the device services given a service id.
        /// </summary>
        /// <param name="id">The service id.</param>
        /// <returns>The collection of devices.</returns>
        public static Devices GetDevicesByServiceID(string id)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentException("Invalid service id given!");

            System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
            parameters[Settings.ServiceID] = id;

            return (Devices)requestGET(Settings.Devices, parameters, typeof(Devices));
        }

        /// <summary>
        /// Gets the device services given a service name.
        /// </summary>
        /// <param name="name">The service name.</param>
        /// <returns>The collection of devices.</returns>
        public static Devices GetDevicesByServiceName(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Invalid service name given!");

            System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
            parameters[Settings.ServiceName] = name;

            return (Devices)requestGET(Settings.Devices, parameters, typeof(Devices));
        }

        /// <summary>
        /// Gets the device services.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The collection of services.</returns>
        public static Services GetDeviceServices(Device device)
        {
            checkDevice(device);
            // The local device's service list is replaced by what the host returned.
            Services services = (Services)requestGET(string.Format(Settings.Services, baseModel(device.Model), device.SerialNumber), typeof(Services));
            device.Services = services;
            return services;
        }

        /// <summary>
        /// Gets the device service.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="serviceType">The service type.</param>
        /// <returns>The service.</returns>
        public static Service GetDeviceService(Device device, string serviceType)
        {
            checkDevice(device);

            if (string.IsNullOrEmpty(serviceType))
                throw new ArgumentException("Invalid service type given!");

            Service service = (Service)requestGET(string.Format(Settings.Service, baseModel(device.Model), device.SerialNumber, serviceType), typeof(Service));

            // upsert the service now

            bool found = false;
            // Services are matched by Type. The fetched service replaces a local entry of the same
            // Type, or is appended if there is none, so Type stays unique in the list.
            foreach(Service item in device.Services)
            {
                if (item.Type == service.Type)
                {
                    device.Services[device.Services.IndexOf(item)] = service;
                    found = true;
                    break;
                }
            }
            if (!found)
                device.Services.Add(service);

            return service;
        }

        /// <summary>
        /// Create or update a device service.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="service">The service.</param>
        public static Response UpsertDeviceService(Device device, Service service)
        {
            checkDevice(device);
            // A service must have a type, an id, a name and at least one port before it is sent.
            if (service == null || string.IsNullOrEmpty(service.Type) || string.IsNullOrEmpty(service.ID) || service.Ports.Count == 0 || string.IsNullOrEmpty(service.Name))
                throw new ArgumentException("Invalid service details given!");

            // find the service already in our list

            bool post = true;
            int index = -1;
            // Whether this is a POST or a PUT depends only on the local Services list, so a device
            // whose services were never fetched always gets a POST.
            foreach (Service item in device.Services)
            {
                if (item.Type == service.Type)
                {
                    post = false;
                    index = device.Services.IndexOf(item);
                    break;
                }
            }

            // configure the url

            string uri = string.Format(Settings.Service, baseModel(device.Model), device.SerialNumber, service.Type);

            // configure the response and send it

            Response resp = null;

            // The local list changes only after the request returns; a failed request throws first
            // and leaves the list untouched.
            if (post)
            {
                resp = requestPOST(uri, service, typeof(Service));
                device.Services.Add(service);
            }
            else
            {
                resp = requestPUT(uri, service, typeof(Service));
                device.Services[index] = service;
            }

            return resp;
        }

        /// <summary>
        /// Removes the device service.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="serviceType">The service type.</param>
        public static Response RemoveDeviceService(Device device, string serviceType)
        {
            checkDevice(device);

            if(string.IsNullOrEmpty(serviceType))
                throw new ArgumentException("Invalid service type given!");

            // find the service already in our list

            bool delete = false;
            int index = -1;
            // Only a service present in the local list is deleted on the host.
            foreach (Service item in device.Services)
            {
                if (item.Type == serviceType)
                {
                    delete = true;
                    index = device.Services.IndexOf(item);
                    break;
                }
            }

            // configure the url

            string uri = string.Format(Settings.Service, baseModel(device.Model), device.SerialNumber, serviceType);

            // configure the response and send it

            Response resp = new Response()
            {
                Method = HttpMethods.DELETE.ToString(),
                StatusCode = 200,
                StatusText = "OK",          // pretty much ignored on client
                Path = uri,
            };

            if (delete)
            {
                resp = requestDELETE(uri);
                // index is valid here because delete is set only together with it.
                device.Services.RemoveAt(index);
            }

            return resp;
        }

        /// <summary>
        /// Gets the device schedule.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The schedule.</returns>
        public static Schedule GetDeviceSchedule(Device device)
        {
            checkDevice(device);
            Schedule schedule = (Schedule)requestGET(string.Format(Settings.Schedule, baseModel(device.Model), device.SerialNumber), typeof(Schedule));
            device.Schedule = schedule;
            return schedule;
        }

        /// <summary>
        /// Submits the device system log.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="stamp">Timestamp.</param>
        /// <param name="name">Service name.</param>
        /// <param name="level">The log level.</param>
        /// <param name="entry">The log entry.</param>
        public static Response SubmitSystemLog(Device device, DateTimeOffset stamp, string name, LogLevel level, string entry)
        {
            checkDevice(device);
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(entry))
                throw new ArgumentException("Invalid system log entry given!");

            // configure the url

            string uri = string.Format(Settings.SystemLog, baseModel(device.Model), device.SerialNumber);

            // ensure safe string content

            SystemLog sl = new SystemLog()
            {
                Stamp = stamp,
                Service = safeString(name),
                Level = level,
                Text = safeString(entry)
            };

            // configure the response and send it

            return requestPOST(uri, sl, typeof(SystemLog));
        }

        /// <summary>
        /// Submits the device health report.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="report">The device health report.</param>
        public static Response SubmitHealthReport(Device device, HealthReport report)
        {
            checkDevice(device);
            // A health report without Firmware is rejected before any request is made.
            if (report == null || report.Firmware == null)
                throw new ArgumentException("Invalid health report given!");

            // configure the url

            string uri = string.Format(Settings.HealthReport, baseModel(device.Model), device.SerialNumber);

            // configure the response and send it

            return requestPOST(uri, report, typeof(HealthReport));
        }

        /// <summary>
        /// Notifies the host service that the device is updating or has finished updating.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="action">The updating action.</param>
        public static Response NotifyOnFirmwareUpdate(Device device, UpdatingActions action)
        {
            checkDevice(device);
            // Start maps to POST, Working to PUT and Done to DELETE, all on the same Updating URI.
            // Any other enum value throws.
            if (action == UpdatingActions.Start)
                return requestPOST(string.Format(Settings.Updating, baseModel(device.Model), device.SerialNumber), null, null);
            else if (action == UpdatingActions.Working)
                return requestPUT(string.Format(Settings.Updating, baseModel(device.Model), device.SerialNumber), null, null);
            else if (action == UpdatingActions.Done)
                return requestDELETE(string.Format(Settings.Updating, baseModel(device.Model), device.SerialNumber));

            throw new ArgumentException("Invalid action given!");
        }

        /// <summary>
        /// Gets all available firmware types.
        /// </summary>
        /// <returns>The collection of firmwares.</returns>
        public static Firmwares GetFirmwares()
        {
            return (Firmwares)requestGET(Settings.Firmwares, typeof(Firmwares));
        }

        /// <summary>
        /// Gets all firmware builds for a given type.
        /// </summary>
        /// <param name="model">The firmware type.</param>
        /// <returns>The collection of builds.</returns>
        public static Firmware GetFirmware(string model)
        {
            if (string.IsNullOrEmpty(model))
                throw new ArgumentException("Invalid model number given!");

            return (Firmware)requestGET(string.Format(Settings.Firmware, model), typeof(Firmware));
        }

        /// <summary>
        /// With an empty value the header text is sent as it is. This covers the request line and
        /// the empty line that ends the header block.
        /// </summary>
        private static void sendHeader(Stream stream, string header, string value)
        {
            if(!string.IsNullOrEmpty(value))
                header = string.Format("{0}: {1}", header, value);

            // Headers are ASCII-encoded, so non-ASCII characters in the username or password are
            // sent as '?'.
            byte[] headers = System.Text.Encoding.ASCII.GetBytes(header + "\r\n");
            stream.Write(headers, 0, headers.Length);
            Tracing.LogRequest(header);
        }

        /// <summary>
        /// Opens a raw TCP (or TLS for "https") connection, sends an HTTP/1.0 PUT by hand and, on a
        /// 200 reply, hands back the still-open stream for relay traffic. Every exception here
        /// reports PUT as its method.
        /// </summary>
        private static ProxyClientConnection requestProxy(string uri, string contentType)
        {
            // Relative paths are resolved against Settings.RelayURI, not BaseURI.
            if (!uri.StartsWith("http"))
                uri = Settings.RelayURI + uri;

            Uri curi = new Uri(uri);

            TcpClient conn = null;
            try
            {
                // Port comes from the Uri, so a URI without an explicit port uses the scheme
                // default (80 for http, 443 for https).
                conn = new TcpClient(curi.Host, curi.Port);
            }
            catch (Exception e)
            {
                throw new ConnectFailedException(0, string.Format("unable to connect ({0})", e.Message), HttpMethods.PUT.ToString(), uri.ToString(), e);
            }
            Stream stream;

            try
            {
                if (curi.Scheme == "https")
                {
                    // AuthenticateAsClient checks the certificate against the host name from the
                    // URI, using the same validator as the HTTP requests.
                    stream = new SslStream(conn.GetStream(), false, new RemoteCertificateValidationCallback(Validator.CheckCertificates));
                    ((SslStream)stream).AuthenticateAsClient(curi.Host);
                }
                else
                {
                    stream = conn.GetStream();
                }
            }
            catch (Exception e)
            {
                throw new ServiceException(0, string.Format("unable to open data stream ({0})", e.Message), HttpMethods.PUT.ToString(), uri.ToString(), e);
            }

            // send headers for the relay

            try
            {
                sendHeader(stream, HttpMethods.PUT.ToString() + " " + curi.AbsolutePath + " HTTP/1.0", string.Empty);
                sendHeader(stream, "User-Agent", userAgent);
                sendHeader(stream, "Host", string.Format("{0}:{1}", curi.Host, curi.Port));
                // The credentials are sent as Basic auth in clear text inside the stream, e.g.
                // "u:p" is sent as "Basic dTpw".
                sendHeader(stream, "Authorization", "Basic " + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(credentials.UserName + ":" + credentials.Password)));
                // The empty header writes the bare CRLF that ends the request headers.
                sendHeader(stream, string.Empty, string.Empty);

                stream.Flush();
            }
            catch (Exception e)
            {
                throw new ServiceException(0, string.Format("unable to send headers ({0})", e.Message), HttpMethods.PUT.ToString(), uri.ToString(), e);
            }

            // receive headers from the response

            string headers = string.Empty;

            // the SslClient/SslStream read() methods block and don't honor the NetworkStream.ReadTimeout setting so this won't auto-abort the connection if stalled
            //  (possibly because this method is running in it's own thread?) workaround by reading single byte at a time and setting the TcpClient.ReceiveTimeout setting
            //  which does honor this value and will abort if reading a single byte takes too long

            conn.ReceiveTimeout = Settings.RelayTimeout;
            // Reads one byte at a time so no byte of relay data after the header block is consumed
            // here. ReadByte returns -1 at end of stream, and Convert.ToChar(-1) throws, so a
            // closed connection is also reported as ConnectTimeoutException.
            while (!headers.EndsWith("\r\n\r\n"))
            {
                // read until we receive the final CRLF's

                try
                {
                    headers += Convert.ToChar(stream.ReadByte());
                }
                catch(Exception e)
                {
                    Tracing.LogResponse(headers);
                    throw new ConnectTimeoutException(0, string.Format("unable to receive headers ({0})", e.Message), HttpMethods.PUT.ToString(), uri.ToString(), e);
                }
            }
            Tracing.LogResponse(headers);
            // The timeout is for the headers only: under Mono it would also end the relay's reads
            // after RelayTimeout of quiet.
            conn.ReceiveTimeout = 0;

            // validate correct response was given and return the stream

            int statusCode = 0;
            // At least a status line and one header are required; an empty header block fails this
            // check.
            string[] headerLines = headers.Split(new string[] {"\r\n"}, StringSplitOptions.RemoveEmptyEntries);
            if (headerLines.Length < 2)
                throw new ServiceException(statusCode, string.Format("invalid number of headers, {0}", headerLines.Length), HttpMethods.PUT.ToString(), uri.ToString(), null);

            // Example: "HTTP/1.0 200 OK" gives statusCode 200. Both HTTP/1.0 and HTTP/1.1 are
            // accepted.
            string[] headerLine = headerLines[0].Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
            if (headerLine.Length < 2 || !headerLine[0].StartsWith("HTTP/1") || !int.TryParse(headerLine[1], out statusCode))
                throw new ServiceException(statusCode, string.Format("invalid HTTP response ({0})", headerLines[0]), HttpMethods.PUT.ToString(), uri.ToString(), null);

            if (statusCode == 401)
                throw new AccessDeniedException(statusCode, "invalid authentiation", HttpMethods.PUT.ToString(), uri.ToString(), null);

            if (statusCode != 200)
                throw new InvalidRequestException(statusCode, "invalid request", HttpMethods.PUT.ToString(), uri.ToString(), null);

            // An empty contentType skips this check; it is used by the one-shot drop, check-in and
            // reset calls.
            if (contentType != string.Empty)
            {
                headerLine = new string[2] {string.Empty, string.Empty};
                int idx = 1;
                for (; idx < headerLines.Length; idx++)
                {
                    // Splitting on ':' and ' ' means only a header that yields exactly two tokens
                    // can match. The value is lowercased, so contentType must be given in
                    // lowercase.
                    headerLine = headerLines[idx].Split(new char[] {':', ' '}, StringSplitOptions.RemoveEmptyEntries);

                    if (headerLine.Length == 2 && headerLine[0].ToLower() == "content-type")
                        break;
                }

                if (idx == headerLines.Length || stripContentType(headerLine[1].ToLower()) != contentType)
                    throw new ServiceException(statusCode, string.Format("invalid content-type ({0})", idx == headerLines.Length ? "<none>" : headerLine[1]), HttpMethods.PUT.ToString(), uri.ToString(), null);
            }
            
            // On success the caller owns both the TcpClient and the stream and must close them,
            // e.g. through closeProxy.
            ProxyClientConnection proxy = new ProxyClientConnection();
            proxy.Connection = conn;
            proxy.Stream = stream;
            
            return proxy;
        }

        /// <summary>
        /// Only IOException is swallowed, so the connection is still closed when closing the stream
        /// fails for that reason.
        /// </summary>
        private static void closeProxy(ProxyClientConnection proxy)
        {
            try
            {
                proxy.Stream.Close();
            }
            catch (IOException)
            {
                // ignore this
            }

            try
            {
                proxy.Connection.Close();
            }
            catch (IOException)
            {
                // ignore this
            }
        }

        /// <summary>
        /// Relays local device services to the host and forwards network connections to them.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="services">The services.</param>
        /// <returns>The handling of the actual relaying of data.</returns>
        public static ProxyClient RelayForDevice(Device device, Services services)
        {
            // Ports from all services are concatenated in order. Duplicates are kept.
            System.Collections.Generic.List<ushort> portsList = new System.Collections.Generic.List<ushort>();
            foreach (Service service in services)
            {
                portsList.AddRange(service.Ports);
            }

            return RelayForDevice(device, portsList);
        }

        /// <summary>
        /// Relays local device services to the host and forwards network connections to them.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="ports">The collection of service ports.</param>
        /// <returns>The handling of the actual relaying of data.</returns>
        public static ProxyClient RelayForDevice(Device device, System.Collections.Generic.List<ushort> ports)
        {
            checkDevice(device);
            // The first ProxyClient argument is true here and false in RelayForClient; the URI and
            // content type are the same for both.
            return new ProxyClient(true, requestProxy(string.Format(Settings.Relay, baseModel(device.Model), device.SerialNumber), Settings.ProxyContentType), ports);
        }

        /// <summary>
        /// Relays device services to the client and forwards local connections to them.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="services">The services.</param>
        /// <returns>The handling of the actual relaying of data.</returns>
        public static ProxyClient RelayForClient(Device device, params Service[] services)
        {
            System.Collections.Generic.List<ushort> portsList = new System.Collections.Generic.List<ushort>();
            foreach (Service service in services)
            {
                portsList.AddRange(service.Ports);
            }

            return RelayForClient(device, portsList);
        }

        /// <summary>
        /// Relays device services to the client and forwards local connections to them.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="ports">The collection of service ports.</param>
        /// <returns>The handling of the actual relaying of data.</returns>
        public static ProxyClient RelayForClient(Device device, System.Collections.Generic.List<ushort> ports)
        {
            checkDevice(device);
            return new ProxyClient(false, requestProxy(string.Format(Settings.Relay, baseModel(device.Model), device.SerialNumber), Settings.ProxyContentType), ports);
        }

        /// <summary>
        /// Drops the relay connection for the given device client.
        /// </summary>
        /// <param name="device">The device.</param>
        public static void DropClient(Device device)
        {
            checkDevice(device);
            // Opening the connection and getting a 200 back is the whole request; it is closed
            // straight away, and any other status throws before closeProxy is reached.
            ProxyClientConnection proxy = requestProxy(string.Format(Settings.DropClient, baseModel(device.Model), device.SerialNumber), string.Empty);
            closeProxy(proxy);
        }

        /// <summary>
        /// Drops the relay connection for the given device.
        /// </summary>
        /// <param name="device">The device.</param>
        public static void DropDevice(Device device)
        {
            checkDevice(device);
            ProxyClientConnection proxy = requestProxy(string.Format(Settings.DropDevice, baseModel(device.Model), device.SerialNumber), string.Empty);
            closeProxy(proxy);
        }

        /// <summary>
        /// Posts a check-in notification for the given device.
        /// </summary>
        /// <param name="device">The device.</param>
        public static void CheckIn(Device device)
        {
            checkDevice(device);
            ProxyClientConnection proxy = requestProxy(string.Format(Settings.CheckIn, baseModel(device.Model), device.SerialNumber), string.Empty);
            closeProxy(proxy);
        }

        /// <summary>
        /// Requests that the host reset the device.
        /// </summary>
        /// <param name="device">The device.</param>
        public static void Reset(Device device)
        {
            checkDevice(device);
            ProxyClientConnection proxy = requestProxy(string.Format(Settings.Reset, baseModel(device.Model), device.SerialNumber), string.Empty);
            closeProxy(proxy);
        }
    }

    /// <summary>
    /// Enumeration of device online statuses.
    /// </summary>
    public enum DeviceStatus
    {
        /// <summary>
        /// Online.
        /// </summary>
        Online = 0,
        /// <summary>
        /// Connected.
        /// </summary>
        Connected = 1,
        /// <summary>
        /// Updating.
        /// </summary>
        Updating = 2,
        /// <summary>
        /// Offline.
        /// </summary>
        Offline = 3,
        /// <summary>
        /// Disabled.
        /// </summary>
        Disabled = 4,
    }

    /// <summary>
    /// Enumeration of device schedule kinds
    /// </summary>
    public enum IntervalKinds
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,
        /// <summary>
        /// Daily.
        /// </summary>
        Daily = 1,
        /// <summary>
        /// Weekly.
        /// </summary>
        Weekly = 2,
        /// <summary>
        /// Monthly.
        /// </summary>
        Monthly = 3,
    }

    /// <summary>
    /// Enumeration of log entry levels.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Error.
        /// </summary>
        Error = 0x01,
        /// <summary>
        /// Warning.
        /// </summary>
        Warning = 0x02,
        /// <summary>
        /// Informational.
        /// </summary>
        Info = 0x04,
        /// <summary>
        /// Debug.
        /// </summary>
        Debug = 0x08,
    }
}
