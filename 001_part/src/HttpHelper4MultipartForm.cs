/*
 * Builds a multipart/form-data body in memory and sends it with HttpWebRequest.
 * MultipartFormDataPost picks a random boundary, GetMultipartFormData writes one part per
 * dictionary entry, and the request's content type names that same boundary so the server can
 * split the parts. FileParameter values become file parts; every other value is written as text
 * through string concatenation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

/// <summary>
/// Posts a multipart/form-data form: strings as plain fields, FileParameter values as file parts.
/// </summary>
public static class HttpHelper4MultipartForm
{
    public class FileParameter
    {
        public byte[] File;
        public string FileName;
        public string ContentType;

        public FileParameter(byte[] file, string fileName, string contentType)
        {
            File = file;
            FileName = fileName;
            ContentType = contentType;
        }
    }

    /// <summary>
    /// The reply, also for an error status; null when no reply came at all.
    /// </summary>
    public static HttpWebResponse MultipartFormDataPost(string postUrl, string userAgent, Dictionary<string, object> postParameters)
    {
        // A GUID in hex makes the boundary unlikely to occur inside field text or file bytes;
        // every part header and the footer must use this exact string.
        string boundary = "----------" + Guid.NewGuid().ToString("N");
        byte[] formData = GetMultipartFormData(postParameters, boundary);
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(postUrl);
        request.Method = "POST";
        request.ContentType = "multipart/form-data; boundary=" + boundary;
        if (!string.IsNullOrEmpty(userAgent))
        {
            request.UserAgent = userAgent;
        }
        request.ContentLength = formData.Length;
        try
        {
            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(formData, 0, formData.Length);
            }
            return (HttpWebResponse)request.GetResponse();
        }
        catch (WebException e)
        {
            // Only WebException is caught; any other exception from writing the body or reading
            // the reply reaches the caller.
            return e.Response as HttpWebResponse;
        }
    }

    static byte[] GetMultipartFormData(Dictionary<string, object> postParameters, string boundary)
    {
        MemoryStream formDataStream = new MemoryStream();
        Encoding encoding = Encoding.UTF8;
        bool needsCLRF = false;
        foreach (KeyValuePair<string, object> param in postParameters)
        {
            // Each part after the first is preceded by CRLF, which together with the next
            // "--boundary" forms the delimiter; the last part is ended by the footer's leading
            // CRLF.
            if (needsCLRF)
            {
                formDataStream.Write(encoding.GetBytes("\r\n"), 0, 2);
            }
            needsCLRF = true;
            FileParameter fileToUpload = param.Value as FileParameter;
            string header;
            if (fileToUpload != null)
            {
                header = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + param.Key + "\"; filename=\"" + fileToUpload.FileName +
                    "\"\r\nContent-Type: " + (fileToUpload.ContentType ?? "application/octet-stream") + "\r\n\r\n";
                byte[] headerBytes = encoding.GetBytes(header);
                formDataStream.Write(headerBytes, 0, headerBytes.Length);
                formDataStream.Write(fileToUpload.File, 0, fileToUpload.File.Length);
            }
            else
            {
                // Text parts carry no Content-Type header, and a null Value concatenates as empty
                // text.
                header = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + param.Key + "\"\r\n\r\n" + param.Value;
                byte[] headerBytes = encoding.GetBytes(header);
                formDataStream.Write(headerBytes, 0, headerBytes.Length);
            }
        }
        // The boundary followed by "--" is the closing delimiter, telling the parser that no parts
        // follow.
        byte[] footer = encoding.GetBytes("\r\n--" + boundary + "--\r\n");
        formDataStream.Write(footer, 0, footer.Length);
        return formDataStream.ToArray();
    }
}
