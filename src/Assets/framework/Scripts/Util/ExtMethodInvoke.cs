/*
 * Adds an Invoke overload that calls a method by name with one argument after a delay. A coroutine
 * waits delay seconds, skipped when delay is zero or below, then uses SendMessage.
 */
using System;
using System.Collections;
using UnityEngine;

namespace UnityEngine {
	public static class ExtensionMethods {
		public static void Invoke (this MonoBehaviour behaviour,
		        String method, object options, float delay) {
		    behaviour.StartCoroutine(_invoke(behaviour, method, delay, options));
		}
		
		private static IEnumerator _invoke(this MonoBehaviour behaviour,
		        String method, float delay, object options) {
		    if (delay > 0f)
		        yield return new WaitForSeconds(delay);
		    behaviour.SendMessage(method, options);
		    yield return null;
		}
	}
}
