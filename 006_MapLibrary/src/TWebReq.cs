/*
 * Wraps a WebClient that gives each request a five-second timeout and downloads or posts to a URL
 * into a local file, with optional progress text and cancellation. The constructor wires the
 * client's completion and progress events and makes the cancellation token call CancelAsync. Each
 * start method sets the client's proxy from ProxyConfig before the request. The task-based methods
 * return 0 on success and -1 after a WebException, and they pass its message to the progress sink
 * if one was given. File names are combined with the working directory captured at construction,
 * so an absolute name is used as it stands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Tools;


namespace MapLibrary
{
    public class TWebReq : IDisposable
    {
		private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.APPLICATION, (int)ApplicationSystem.ID.WEB, Vortex.Collect);

		string path;
        MyWebClient webClient;
        IProgress<string> _progress;

		public TWebReq(CancellationTokenSource cancellationTokenSource = null, IProgress<string> progress = null)
		{
			path = Directory.GetCurrentDirectory();
			webClient = new MyWebClient();
			webClient.DownloadFileCompleted += Completed;
			if (progress != null)
			{
				this._progress = progress;
				webClient.DownloadProgressChanged += (sender, ProgressChangedEventArgs) =>
					{
						if (progress != null)
						{
							progress.Report("Downloading file " + ProgressChangedEventArgs.ProgressPercentage + "% complete");
						}
					};
			}
			if (cancellationTokenSource != null)
			{
				// Cancelling the source stops whichever asynchronous operation the client is
				// running at that moment.
				cancellationTokenSource.Token.Register(() => { webClient.CancelAsync(); });
			}
		}

		/// <summary>
		/// This method also sets ProxyConfig.Type to SYSTEM_PROXY for the whole process before
		/// building the proxy. It returns 0 at once, and the outcome comes only through the
		/// Completed handler.
		/// </summary>
		public int StartDownloadFileAsync(string file_url, string file_name)
        {
            String local_path = Path.Combine(path, file_name);
            ProxyConfig.Type = ProxyConfig.ProxyType.SYSTEM_PROXY;
            webClient.Proxy = ProxyConfig.GetWebProxyObject(file_url);
			try
			{
				webClient.DownloadFileAsync(new Uri(file_url), local_path);
			}
			catch (WebException e)
			{
				log.SetError(e);
			}
            return 0;
        }

        public async Task<int> StartTaskDownloadFileAsync(string file_url, string file_name)
        {
			String local_path = Path.Combine(path, file_name);
			// Uses whatever ProxyConfig.Type is current; with NO_PROXY the client's proxy becomes
			// null.
			webClient.Proxy = ProxyConfig.GetWebProxyObject(file_url);
			try
			{
				await webClient.DownloadFileTaskAsync(new Uri(file_url), local_path);
				return 0;
			}
			catch (WebException e)
			{
				if (_progress != null)
				{
					_progress.Report(e.Message);
				}
				return -1;
			}
		}

		/// <summary>
		/// Posts body to file_url with the extra header lines ("Name: value") and the user agent,
		/// and writes the answer into file_name. As for the download, only a WebException becomes
		/// -1.
		/// </summary>
		public async Task<int> StartTaskUploadFileAsync(string file_url, string body, string file_name, List<string> headers, string user_agent)
		{
			String local_path = Path.Combine(path, file_name);
			webClient.Proxy = ProxyConfig.GetWebProxyObject(file_url);
			// Headers are added to the client itself, so they stay for any later request on this
			// instance.
			foreach (string header in headers)
			{
				webClient.Headers.Add(header);
			}
			webClient.Headers[HttpRequestHeader.UserAgent] = user_agent;
			try
			{
				byte[] answer = await webClient.UploadDataTaskAsync(new Uri(file_url), "POST", Encoding.UTF8.GetBytes(body));
				File.WriteAllBytes(local_path, answer);
				return 0;
			}
			catch (WebException e)
			{
				if (_progress != null)
				{
					_progress.Report(e.Message);
				}
				return -1;
			}
		}

        /// <summary>
        /// A cancelled transfer with a progress sink only reports; any other completion disposes
        /// this object and its client.
        /// </summary>
        private void Completed(object sender, AsyncCompletedEventArgs e)
        {
			if (e.Cancelled && _progress != null)
			{
				_progress.Report("Operation cancelled");
				return;
			}
			Dispose();
        }

		#region IDisposable Members
		bool disposed = false;

		/// <summary>
		/// The disposed flag makes repeated calls do nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					if (webClient != null) webClient.Dispose();
				}
				disposed = true;
			}
		}
		public void Dispose()
		{
			Dispose(true);
		}
		#endregion

		private class MyWebClient : WebClient
		{
			/// <summary>
			/// Overrides request creation so that each request the client makes gets the timeout.
			/// </summary>
			protected override WebRequest GetWebRequest(Uri uri)
			{
				WebRequest w = base.GetWebRequest(uri);
				w.Timeout = 5000; /* Five seconds timeout */
				return w;
			}
		}
	}
}
