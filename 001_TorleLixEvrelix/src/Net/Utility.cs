using System;
using System.IO;
using System.Net;
using System.Reflection;

using TorleLix.Evrelix.Text;

namespace TorleLix.Evrelix.Net
{
    /// <summary>Internet and web services utility functions.
    /// </summary>
    public static class Utility
    {
        /// <summary>Gets the HTTP status of a web resource by trying to request the resource.
        /// </summary>
        /// <param name="uri">A Uri object that specifies the URI of the resource to check.</param>
        /// <param name="timeout">An integer that specifies the timeout value for the web request in milliseconds.</param>
        /// <param name="responseUri">A string that specifies the relocated URI as a result of an HTTP redirect response.</param>
        /// <returns>Returns an <see cref="System.Net.HttpStatusCode" /> value which indicates whether the web site provided a valid response. If the HTTP status is OK, this function should succeed.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">The uri parameter is a null value.</exception>
        public static HttpStatusCode GetHttpStatus(Uri uri, int timeout, out string responseUri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            HttpWebRequest request = null;
            HttpWebResponse response = null;
            responseUri = string.Empty;
            // NotFound is the status reported for any failure. HttpWebRequest.GetResponse throws
            // WebException on 4xx and 5xx replies, and on timeouts, DNS errors and an out-of-range
            // timeout value, so all of these come back as NotFound with an empty responseUri.
            HttpStatusCode httpStatus = HttpStatusCode.NotFound;
            try
            {
                request = (HttpWebRequest)WebRequest.Create(uri);
                request.UserAgent = "Mozilla/5.0 (compatible; MSIE 8.0; Win32)";
                request.Referer = uri.AbsoluteUri;
                // The timeout is in milliseconds and applies both to getting the response and to
                // reading or writing the stream.
                request.Timeout = timeout;
                request.ReadWriteTimeout = timeout;
                request.Credentials = CredentialCache.DefaultCredentials;
                // KeepAlive is off, so each status check closes its connection instead of leaving
                // it in the pool.
                request.KeepAlive = false;
                request.AllowAutoRedirect = true;
                response = (HttpWebResponse)request.GetResponse();
                if (response != null)
                {
                    httpStatus = response.StatusCode;
                    // ResponseUri is the address after any automatic redirects, so it can differ
                    // from the requested uri.
                    responseUri = response.ResponseUri.AbsoluteUri;
                    response.Close();
                    response = null;
                }

                return httpStatus;
            }
            catch
            {
                return httpStatus;
            }
            finally
            {
                request = null;
                // Closes the response if an exception was thrown after it was obtained, so the
                // connection is released on every path.
                if (response != null)
                {
                    response.Close();
                    response = null;
                }
            }
        }

        /// <summary>Sends and retrieves a set of attribute values over the internet as an API request and response.
        /// </summary>
        /// <param name="serverUri">A string containing the URI of the web server that supports the API request and response.</param>
        /// <param name="credentials">A SortedAttributeDictionary object containing attribute values to submit such as username and password.</param>
        /// <param name="request">A SortedAttributeDictionary object containing attribute values to submit such as URL, domain, user, and action.</param>
        /// <returns>Returns a SortedAttributeDictionary object containing the attribute values returned from the web server that should represent the API response.
        ///
        /// A Default response contains the ERRORCODE attribute and ERRORDESC attribute (if relevant), which indicate whether the connection was made and the response represents the requested action.
        ///
        /// Additional attribute values represent the content returned by the web server.
        /// </returns>
        /// <exception cref="System.ArgumentException">The serverUri parameter is a null or empty string value.</exception>
        /// <exception cref="System.ArgumentNullException">The credentials or request parameter is a null value.</exception>
        public static SortedAttributeDictionary GetNvpApiResponse(string serverUri, SortedAttributeDictionary credentials,
            SortedAttributeDictionary request)
        {
            if (String.IsNullOrEmpty(serverUri))
            {
                throw new ArgumentException("serverUri is null or empty.");
            }
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            SortedAttributeDictionary nvp = new SortedAttributeDictionary();

            // Credentials are merged into the request dictionary so that both travel in one
            // URL-encoded body.
            request.Merge(credentials);

            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(new Uri(serverUri));
            webRequest.Method = "POST";
            webRequest.UserAgent = "Lib_Evrelix " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            webRequest.Referer = serverUri;
            // 60000 ms is a 60-second limit for both the response and each stream read or write.
            webRequest.Timeout = 60000;
            webRequest.ReadWriteTimeout = 60000;
            webRequest.Credentials = CredentialCache.DefaultCredentials;
            webRequest.KeepAlive = true;
            webRequest.AllowAutoRedirect = true;

            // The request stream must be written and closed before GetResponse is called,
            // otherwise the request body is incomplete.
            StreamWriter sw = new StreamWriter(webRequest.GetRequestStream());
            sw.Write(request.ToUrlEncodedString());
            sw.Close();

            // Get response object.
            string responseText = string.Empty;
            // No exception handling here: WebException from an error status or a timeout reaches
            // the caller.
            using (HttpWebResponse srvResponse = (HttpWebResponse)webRequest.GetResponse())
            {
                if (srvResponse != null)
                {
                    StreamReader sr = new StreamReader(srvResponse.GetResponseStream());
                    responseText = sr.ReadToEnd();
                }
            }
            // The whole response body is parsed as a URL-encoded name-value string. An empty body
            // leaves nvp with no entries.
            nvp.ParseUrlEncodedString(responseText);

            return nvp;
        }
    }
}
