/*
 * Records app screen views through the GoogleAnalyticsTracker library. Tracker is the public entry
 * point. Each TrackScreenAsync call first has the nested session load or create a per-user visitor
 * id in isolated storage. It then builds a title and path from the journey and screen and sends a
 * page view. MiraviaTracker owns that session and stamps the app name, version and user agent on
 * its requests, while MiraviaSession hands the library the visitor id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using GoogleAnalyticsTracker.Core;
using GoogleAnalyticsTracker.Core.Interface;
using GoogleAnalyticsTracker.Simple;

namespace Miravia.Application.Analytics
{
	public class Tracker
	{
		private readonly MiraviaTracker _tracker;

		public Tracker(ErrorReporter errorReporter)
		{
			_tracker = new MiraviaTracker(errorReporter);
		}

		public async Task TrackScreenAsync(string journey, string screenName)
		{
			// Init must finish before the page view so GetUniqueVisitorId returns a loaded id;
			// once the id is set, later calls return at once.
			await _tracker.Init();

			// With journey "J1" and screen "Home" the title is "J1 - Home" and the path
			// "/J1/Home"; a null or empty journey gives "Home" and "/Home".
			var title = string.IsNullOrEmpty(journey) ? screenName : $"{journey} - {screenName}";
			var path = string.IsNullOrEmpty(journey) ? $"/{screenName}" : $"/{journey}/{screenName}";

			await _tracker.TrackPageViewAsync(title, path, new Dictionary<int, string>());
		}

		private class MiraviaSession : AnalyticsSession
		{
			private readonly IsolatedStorageFile _visitorFile;
			private readonly ErrorReporter _errorReporter;

			/// <summary>
			/// Null until Init runs; a non-empty value makes later Init calls skip storage.
			/// </summary>
			private string _visitorId;

			public MiraviaSession(ErrorReporter errorReporter)
			{
				_visitorFile = IsolatedStorageFile.GetUserStoreForApplication();
				_errorReporter = errorReporter;
			}

			public async ValueTask Init()
			{
				if (!string.IsNullOrEmpty(_visitorId))
				{
					return;
				}

				try
				{
					if (_visitorFile.FileExists("VisitorId"))
					{
						using var stream = _visitorFile.OpenFile("VisitorId", FileMode.Open);
						using var reader = new StreamReader(stream, Encoding.UTF8);
						_visitorId = (await reader.ReadToEndAsync()).Trim();
					}
					else
					{
						_visitorId = Guid.NewGuid().ToString();

						using var stream = _visitorFile.OpenFile("VisitorId", FileMode.Create);
						using var writer = new StreamWriter(stream, Encoding.UTF8);
						await writer.WriteLineAsync(_visitorId);
					}
				}
				catch (IOException ex)
				{
					// The report is started without awaiting it, and only a failed report is
					// written to the console; the visitor id falls back to Guid.Empty's string so
					// Init still completes.
					_errorReporter.ReportException(ex).ContinueWith(
						task => Console.WriteLine($"Error reporting error: {task.Exception}"),
						TaskContinuationOptions.OnlyOnFaulted);
					_visitorId = Guid.Empty.ToString();
				}
			}

			protected override string GetUniqueVisitorId() => _visitorId;
		}

		private class MiraviaTracker : SimpleTracker
		{
			private readonly MiraviaSession _session;
			/// <summary>
			/// Taken from the entry assembly; ToString(3) keeps major.minor.build, e.g. 1.2.3, for
			/// both the user agent and the application version parameter.
			/// </summary>
			private readonly Version _appVersion = Assembly.GetEntryAssembly().GetName().Version;

			public MiraviaTracker(ErrorReporter errorReporter) :
				base(AnalyticsConfiguration.TrackingCode,
					new SimpleTrackerEnvironment("Windows", Environment.OSVersion.Version.ToString(), Environment.OSVersion.VersionString))
			{
				UserAgent = $"Miravia.VPA/{_appVersion.ToString(3)} (Windows {Environment.OSVersion.Version})";

				// One session object is set as the base AnalyticsSession and also kept in
				// _session, so Init loads the id that the base later reads.
				AnalyticsSession = _session = new MiraviaSession(errorReporter);
			}

			public ValueTask Init() => _session.Init();

			protected override void AmendParameters(GoogleAnalyticsTracker.Core.TrackerParameters.Interface.IGeneralParameters parameters)
			{
				base.AmendParameters(parameters);

				parameters.ApplicationName = "Miravia VPA";
				parameters.ApplicationVersion = _appVersion.ToString(3);
			}
		}
	}
}
