/*
 * Wraps a Unity WWW download with an optional timeout in real seconds. Callers set url and
 * timeout, call OnRequest to start the download and clock, and poll isDone. They then call
 * OnResponse, which fills text or sets the failure flag, disposes the WWW and raises Responsed.
 * OnDestroy clears all state, subscribers included.
 */
using UnityEngine;
using System;

namespace ME.Net
{
	public class HttpRequest
	{
		public event EventHandler Responsed;
		
		private string _url;
		public string url {
			get {
				return _url;
			}
			set {
				_url = value;
			}
		}

		private WWW _www;
		private bool _fail;

		public bool isDone {
			get {
				return IsTimeout () || _www == null || _www.isDone;
			}
		}
		
		public bool isError {
			get {
				return _fail;
			}
		}

		private string _text;
		public string text {
			get {
				return _text;
			}
		}

		private float _timeout;
		public float timeout {
			set {
				_timeout = value;
			}
			get {
				return _timeout;
			}
		}

		private float _time_start;
		private bool IsTimeout ()
		{
			// A timeout of zero or less never expires; with timeout 5 started at 10 seconds, it
			// expires at 15.
			return _timeout > 0 && (Time.realtimeSinceStartup - _time_start) >= _timeout;
		}

		public void OnRequest()
		{
			_time_start = Time.realtimeSinceStartup;
			if (_www == null) {
				_www = new WWW (_url);
			}
		}
		public void OnDestroy()
		{
			if (_www != null) {
				_www.Dispose ();
				_www = null;
			}
			_fail = false;
			_text = null;
			_url = null;
			Responsed = null;
		}
		public void OnResponse ()
		{
			if (IsTimeout()) {
				_fail = true;
			}
			if (_www != null) {
				if (_fail) {
					// On a WWW error, text keeps its previous value, so callers should check
					// isError first.
					_text = "timeout";
				} else if (_www.error != null) {
					if (Debug.isDebugBuild) {
						Debug.LogError (string.Format ("{0}: {1}", _www.error, _www.url));
					}
					_fail = true;
				} else {
					_text = _www.text;
				}
				_www.Dispose ();
				_www = null;
			}
			if (Responsed != null) {
				Responsed (this, System.EventArgs.Empty);
			}
		}
	}
}
