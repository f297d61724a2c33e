/*
 * Runs HTTP requests, one per caller-supplied state object, and tracks each running WebClient in a
 * dictionary keyed by that object so it can be cancelled. A version check builds its address
 * through ProductUpdateUrlGenerator and fetches the response as a string. A file download writes
 * to disk and relays throttled progress events. Both paths register the client before awaiting and
 * unregister it in a finally block, so IsBusy is true while any request is pending and the key can
 * be reused afterwards.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

using Devart.Shell.Common;

namespace Devart.Shell.Common.HttpHandler {
    public class HttpHandler {
        public HttpHandler() {
            activeDownloaders = new Dictionary<object, WebClient>();
        }
        /// <summary>
        /// Keys are the userState objects, and a key may serve only one request at a time. A second
        /// request with the same key throws ArgumentException.
        /// </summary>
        private Dictionary<object, WebClient> activeDownloaders;
        /// <summary>
        /// Tick count of the last raised progress event, shared by all downloads of this handler.
        /// </summary>
        int lastProgressUpdated;
        public bool IsBusy { get { return activeDownloaders.Count > 0; } }
        public event EventHandler<DownloadProgressEventArgs> DownloadProgress;

        public async Task<string> GetLatestVersionAsync(object userState, 
          string productCode, BuildType buildType, string ide, string edition, 
          System.Globalization.CultureInfo localeInfo, 
          string productVersion, string productId) {
            Uri downloadUri = ProductUpdateUrlGenerator.GetLatestVersion(productCode,
                                                                         buildType,
                                                                         ide,
                                                                         edition,
                                                                         true,
                                                                         localeInfo,
                                                                         productVersion,
                                                                         productId);
            Tracer.WriteInfoLine("HttpHandler: GetLatestVersionAsync = {0}", downloadUri);
            return await ExecuteGetStringAsync(downloadUri, 
                                          userState, 
                                          HttpOperation.GetLatestVersionExtra);
        }

        public async Task DownloadFileAsync(object userState, string downloadUrl, string toFileName) {
            Tracer.WriteInfoLine("HttpHandler: DownloadFileAsync = {0}", downloadUrl);
            if (activeDownloaders.ContainsKey(userState))
                throw new ArgumentException("Invalid argument userState. Such http handler is already registered.");

            WebClient curDownloader = new MyWebClient(HttpOperation.GetFile);
            curDownloader.DownloadProgressChanged += delegate(object sender, DownloadProgressChangedEventArgs e) {
                // Progress is throttled: an event is raised only when more than 500 ms of tick
                // count have passed since the last one from any download. For example, updates at
                // ticks 1000 and 1300 yield one event. Because the field starts at 0, the first
                // update is normally raised.
                if ((DownloadProgress != null) && (Math.Abs(Environment.TickCount - lastProgressUpdated) > 500)) {
                    lastProgressUpdated = Environment.TickCount;
                    int progress = e.ProgressPercentage;
                    DownloadProgressEventArgs args = new DownloadProgressEventArgs(userState, progress);
                    ServiceManager.SyncInvoke.Invoke(DownloadProgress, new object[] { this, args });
                }
            };
            try {
                activeDownloaders.Add(userState, curDownloader);
                await curDownloader.DownloadFileTaskAsync(downloadUrl, toFileName);
            }
            finally {
                // Removal runs on success, failure and cancellation alike, so a failed download
                // does not leave its key blocked.
                activeDownloaders.Remove(userState);
            }
        }
        public void CancelAsync(object userState) {
            WebClient curDownloader;
            // An unknown key leaves curDownloader null, so cancelling a finished or never-started
            // request does nothing.
            activeDownloaders.TryGetValue(userState, out curDownloader);
            if (curDownloader != null && curDownloader.IsBusy)
                curDownloader.CancelAsync();
        }

        async Task<string> ExecuteGetStringAsync(Uri uri, 
                                                   object userState, 
                                                   HttpOperation operation) {
            if (activeDownloaders.ContainsKey(userState)) {
                  throw new ArgumentException("Invalid argument userState. " +
                    "Such http handler is already registered.");
            }
            WebClient curDownloader = new MyWebClient(operation);
            try {
                activeDownloaders.Add(userState, curDownloader);
                return await curDownloader.DownloadStringTaskAsync(uri);
            }
            finally {
                activeDownloaders.Remove(userState);
            }
        }
    }

    internal class MyWebClient : WebClient {
        HttpOperation operation;
        public MyWebClient(HttpOperation operation) : base() {
            this.operation = operation;
        }
        public HttpOperation Operation {
            get { return operation; }
        }
    }
}
