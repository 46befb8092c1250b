using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using utils;

public static class WWWHelper
{
	public static IEnumerator loadAccountingTimeout(string url, float totalTimeoutSec, float timeoutWithoutProgressSec, Action<string, WWW> result) {

		var www = new WWW(url);

		var startTime = Time.time;
		var lastProgressUpdateTime = startTime;
		var progress = www.progress;

		bool isTimeout = false;
		string error = "";

		while (!www.isDone) {
			var time = Time.time;

			if (progress != www.progress) {
				progress = www.progress;
				lastProgressUpdateTime = time;
			}

			if (time - startTime >= totalTimeoutSec) {
				error = "break by total timeout";
				isTimeout = true;
				break;
			}

			// E.g. a stall limit of 5 with progress frozen from 2s to 7s stops with the progress
			// timeout.
			if (time - lastProgressUpdateTime >= timeoutWithoutProgressSec) {
				error = "break by progress timeout";
				isTimeout = true;
				break;
			}

			yield return null;
		}

		// On timeout the WWW is disposed before it is passed to result.
		if (isTimeout)
			www.Dispose();
		else
			error = www.error;

		if(result != null) {
			result(error, www);
		}

		yield break;
	}
}
