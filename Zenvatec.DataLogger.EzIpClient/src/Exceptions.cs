/*
 * Defines the exception types raised for failed service calls. ServiceException builds one message
 * from the status, description, method and URI, and also keeps each of those values as a settable
 * property, along with an optional Response. The four subclasses only forward their arguments to
 * it, so callers can catch a specific kind or the common base and still read the same fields.
 * ConnectFailedException and ConnectTimeoutException cannot carry a Response, while
 * AccessDeniedException and InvalidRequestException may take one or not.
 */
using System;

namespace Zenvatec.DataLogger.EzIpClient
{
    /// <summary>
    /// Base of the four exception types below, so a catch on it covers all of them.
    /// </summary>
    public class ServiceException : Exception
    {
        public int Status { get; set; }
        public string Description { get; set; }
        public string Method { get; set; }
        public string URI { get; set; }
        /// <summary>
        /// Stays null when the constructor without a response is used, so readers must check it
        /// before use.
        /// </summary>
        public Response Response { get; set; }

        /// <summary>
        /// The message is built once, here, from the arguments, so later changes to Status,
        /// Description, Method or URI do not update Message. For example, status 404, description
        /// "Not Found", method "GET" and uri "/devices" give "A service error, Not Found [404],
        /// occured on: GET /devices".
        /// </summary>
        public ServiceException(int status,
                                string description,
                                string method,
                                string uri,
                                Exception innerException)
            : base(String.Format("A service error, {0} [{1}], occured on: {2} {3}",
                                 description,
                                 status,
                                 method,
                                 uri),
                   innerException)
        {
            Status = status;
            Description = description;
            Method = method;
            URI = uri;
            Response = null;
        }

        /// <summary>
        /// Uses the same message format as the other constructor; the response is only stored and
        /// does not appear in the message text.
        /// </summary>
        public ServiceException(int status,
                                string description,
                                string method,
                                string uri,
                                Response response,
                                Exception innerException)
            : base(String.Format("A service error, {0} [{1}], occured on: {2} {3}",
                                 description,
                                 status,
                                 method,
                                 uri),
                   innerException)
        {
            Status = status;
            Description = description;
            Method = method;
            URI = uri;
            Response = response;
        }
    }

    /// <summary>
    /// Adds no members and differs from ServiceException only by its type, which lets a catch
    /// clause single it out; no constructor here takes a Response.
    /// </summary>
    public class ConnectFailedException : ServiceException
    {
        public ConnectFailedException(int status,
                                      string description,
                                      string method,
                                      string uri,
                                      Exception innerException)
            : base(status,
                   description,
                   method,
                   uri,
                   innerException)
        {
        }
    }

    /// <summary>
    /// As with ConnectFailedException, only the type differs, and a Response cannot be attached.
    /// </summary>
    public class ConnectTimeoutException : ServiceException
    {
        public ConnectTimeoutException(int status,
                                       string description,
                                       string method,
                                       string uri,
                                       Exception innerException)
            : base(status,
                   description,
                   method,
                   uri,
                   innerException)
        {
        }
    }

    /// <summary>
    /// Only the type differs from ServiceException; both base constructors are mirrored, so a
    /// Response may be attached or left null.
    /// </summary>
    public class AccessDeniedException : ServiceException
    {
        public AccessDeniedException(int status,
                                     string description,
                                     string method,
                                     string uri,
                                     Exception innerException)
            : base(status,
                   description,
                   method,
                   uri,
                   innerException)
        {
        }

        public AccessDeniedException(int status,
                                     string description,
                                     string method,
                                     string uri,
                                     Response response,
                                     Exception innerException)
            : base(status,
                   description,
                   method,
                   uri,
                   response,
                   innerException)
        {
        }
    }

    /// <summary>
    /// Mirrors AccessDeniedException, with the same two constructors, and differs from the base
    /// only by type.
    /// </summary>
    public class InvalidRequestException : ServiceException
    {
        public InvalidRequestException(int status,
                                       string description,
                                       string method,
                                       string uri,
                                       Exception innerException)
            : base(status,
                   description,
                   method,
                   uri,
                   innerException)
        {
        }

        public InvalidRequestException(int status,
                                       string description,
                                       string method,
                                       string uri,
                                       Response response,
                                       Exception innerException)
            : base(status,
                   description,
                   method,
                   uri,
                   response,
                   innerException)
        {
        }
    }
}
