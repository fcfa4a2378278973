/*
 * Moves files and text over HTTP using the caller's default Windows credentials. TransferFileAsync
 * starts a WebClient upload or download and can show a progress form. It then blocks in a
 * message-pumping loop until a completion handler sets requestCompleted. The handlers share the
 * status form and the lastError field with that loop. InvokeWebDavVerb sends one synchronous PUT
 * or GET for text, and failures from either method surface as IOException.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Fenladex.Common.FileUtils;
using Fenladex.Common.FileUtils.Properties;
using UploadProgress;

namespace RemoteFileTransfer
{
    internal partial class FileTransferClient : IDisposable
    {
        /// <summary>
        /// Written by the completion handlers and read by TransferFileAsync once its wait loop
        /// ends. It is reset to null at the start of each transfer.
        /// </summary>
        private Exception lastError;
        private bool requestCompleted;
        /// <summary>
        /// Holds a form only while a transfer with progress runs; TransferFileAsync's finally block
        /// closes and clears it.
        /// </summary>
        private UploadProgressForm statusDialog;

        /// <summary>
        /// Although the transfer itself is asynchronous, this method does not return until it
        /// finishes. It returns false when the user canceled from the progress form and true
        /// otherwise. Any other failure is thrown as an IOException carrying only the original
        /// message.
        /// </summary>
        public bool TransferFileAsync(
            TransferDirection verb,
            string filePath,
            string url,
            bool showProgress)
        {
            bool wasCanceled = false;
            requestCompleted = false;
            lastError = null;

            // Decoding before encoding keeps an already escaped URL from being escaped twice:
            // "a%20b" decodes to "a b" and encodes back to "a%20b".
            url = Uri.EscapeUriString(Uri.UnescapeDataString(url));

            WebClient webClient = null;
            try
            {
                webClient = new WebClient();

                webClient.UseDefaultCredentials = true;
                if (verb == TransferDirection.WriteTextFile)
                {
                    webClient.UploadProgressChanged +=
                        webClient_UploadProgressChanged;
                    webClient.UploadFileCompleted += 
                        webClient_UploadFileCompleted;
                    // The HTTP method name comes from Constants.MethodWriteTextFile instead of the
                    // WebClient default.
                    webClient.UploadFileAsync(new Uri(url), 
                        Constants.MethodWriteTextFile, 
                        filePath);
                }
                else
                {
                    webClient.DownloadProgressChanged +=
                        webClient_DownloadProgressChanged;
                    webClient.DownloadFileCompleted += 
                        webClient_DownloadFileCompleted;
                    webClient.DownloadFileAsync(new Uri(url), filePath);
                }

                if (showProgress)
                {
                    // The title and message depend on the direction. The format receives source,
                    // then destination: the local path then the URL for an upload, and the URL
                    // then the local path for a download.
                    this.statusDialog = new UploadProgressForm(
                            (verb == TransferDirection.WriteTextFile ?
                            Resources.saveText : 
                            Resources.retrieveText),
                            string.Format(
                                Application.CurrentCulture,
                                (verb ==
                                TransferDirection.WriteTextFile ?
                                Resources.httpStatusDialogTextFormatSave :
                                Resources.httpStatusDialogTextFormatRetrieve),
                                (verb ==
                                TransferDirection.WriteTextFile ?
                                filePath :
                                url),
                                (verb ==
                                TransferDirection.WriteTextFile ?
                                url :
                                filePath)));

                    statusDialog.Progress = 0;
                    statusDialog.Show();
                    
                }

                // Application.DoEvents pumps window messages, so the progress form stays
                // responsive and queued event callbacks can run and eventually set
                // requestCompleted.
                while (!requestCompleted)
                {
                    if (!wasCanceled &&
                        statusDialog != null &&
                        statusDialog.IsCancelRequested())
                    {
                        // The flag stops CancelAsync from being called again on later iterations.
                        // The loop still waits for the completion event that follows the
                        // cancellation.
                        wasCanceled = true;
                        webClient.CancelAsync();
                    }
                    Application.DoEvents();
                }

                // An error reported after a cancel is ignored, so a canceled transfer returns
                // false instead of throwing.
                if (lastError != null && !wasCanceled)
                {
                    throw lastError;
                }
            }
            catch (Exception ex)
            {
                // Every exception, including lastError thrown above, is rethrown as an IOException
                // with just its message, dropping the original type and stack trace.
                throw new IOException(ex.Message);
            }
            finally
            {
                if (statusDialog != null)
                {
                    statusDialog.Close();
                    statusDialog = null;
                }

                if (webClient != null)
                {
                    webClient.Dispose();
                }
            }

            return !wasCanceled;
        }

        /// <summary>
        /// WriteTextFile PUTs the UTF-8 bytes of text. ReadTextFile GETs the resource and replaces
        /// text with the response body as decoded by StreamReader.
        /// </summary>
        public void InvokeWebDavVerb(
            TransferDirection verb,
            string url,
            ref string text)
        {
            requestCompleted = false;
            url = Uri.EscapeUriString(Uri.UnescapeDataString(url));

            HttpWebResponse response = null;
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

                req.UseDefaultCredentials = true;
                req.ContentType = Constants.TextContentType;
                req.Accept = Constants.AcceptedContentTypes;
                req.UserAgent = Constants.PCTraceUserAgent;
                req.Headers.Add(Constants.ClientVersionHeader, Constants.ClientVersion);

                if (verb == TransferDirection.WriteTextFile)
                {
                    req.Method = Constants.PUT;
                    byte[] sBytes =
                        Encoding.UTF8.GetBytes(text);
                    // The length counts bytes, not characters, so "é" counts as 2.
                    req.ContentLength = sBytes.Length;

                    using (Stream stream = req.GetRequestStream())
                    {
                        stream.Write(sBytes, 0, sBytes.Length);
                    }
                }
                else
                {
                    req.Method = Constants.GET;
                }

                response = (HttpWebResponse)req.GetResponse();

                // Only 200 and 201 count as success. Any other status that GetResponse returns
                // without throwing is turned into an IOException here.
                if (response.StatusCode != HttpStatusCode.OK &&
                    response.StatusCode != HttpStatusCode.Created)
                {
                    throw new IOException(response.StatusDescription);
                }

                if (verb == TransferDirection.ReadTextFile)
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        var reader = new StreamReader(stream);
                        text = reader.ReadToEnd();
                        reader.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the status check above, is wrapped again with the
                // errorWebDavVerb text in front of the message.
                throw new IOException(Resources.errorWebDavVerb + ex.Message);
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the status form is released here; the WebClient is disposed inside
        /// TransferFileAsync.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (statusDialog != null)
            {
                this.statusDialog.Dispose();
                this.statusDialog = null;
            }
        }

        private void webClient_UploadProgressChanged(
            object sender, 
            UploadProgressChangedEventArgs e)
        {
            // Skipped while the total is zero. Otherwise, 512 of 2048 bytes sent shows 25, with
            // the cast dropping any fraction.
            if (e.TotalBytesToSend != 0 && statusDialog != null)
            {
                int percentComplete = (int)(
                    ((double)e.BytesSent / e.TotalBytesToSend) * 100);
                statusDialog.Progress = percentComplete;
            }
        }

        private void webClient_DownloadProgressChanged(
            object sender, 
            DownloadProgressChangedEventArgs e)
        {
            if (e.TotalBytesToReceive != 0 && statusDialog != null)
            {
                int percentComplete = (int)(
                    ((double)e.BytesReceived / e.TotalBytesToReceive) * 100);
                statusDialog.Progress = percentComplete;
            }
        }

        private void webClient_UploadFileCompleted(
        	object sender, 
            UploadFileCompletedEventArgs e)
        {
            // Setting requestCompleted ends the wait loop in TransferFileAsync. The error is
            // stored first so it is in place when the loop exits.
            this.lastError = e.Error;
            this.requestCompleted = true;
            
            if (statusDialog != null)
            {
                statusDialog.Progress = 100;
            }
        }

        private void webClient_DownloadFileCompleted(
            object sender, 
            System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // Mirrors the upload handler: the bar is set to 100 even when the download failed or
            // was canceled.
            this.lastError = e.Error;
            this.requestCompleted = true;

            if (statusDialog != null)
            {
                statusDialog.Progress = 100;
            }
        }
    }
}
