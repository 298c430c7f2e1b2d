// Stand-in for UnityEngine.WWW and WWWForm (Unity engine): a request goes to the in-process handler
// that the start registered for the URL's host; an unknown host gives a network error.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		/// <summary>The text fields, for the handler.</summary>
		public readonly Dictionary<string, string> fields = new Dictionary<string, string>();

		public void AddField(string fieldName, string value) { fields[fieldName] = value; }
		public void AddField(string fieldName, int value) { fields[fieldName] = value.ToString(); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { fields[fieldName] = fileName; }
	}

	public sealed class WWW : CustomYieldInstruction
	{
		private static readonly Dictionary<string, Func<string, WWWForm, string>> hosts =
			new Dictionary<string, Func<string, WWWForm, string>>(StringComparer.OrdinalIgnoreCase);

		/// <summary>The start registers the handler that answers the requests for a host.</summary>
		public static void RegisterHost(string host, Func<string, WWWForm, string> handler)
		{
			hosts[host] = handler;
		}

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			Uri uri;
			Func<string, WWWForm, string> handler;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !hosts.TryGetValue(uri.Host, out handler))
				error = "Cannot resolve destination host";
			else
				try { text = handler(url, form ?? new WWWForm()); }
				catch (Exception e) { error = e.Message; }
			isDone = true;
		}

		public string url { get; private set; }
		public string text { get; private set; } = "";
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public override bool keepWaiting { get { return !isDone; } }
	}
}
