/*
 * Base class that runs the overridable translateAllString at most once per instance.
 */
using UnityEngine;

public class LocalStringContainingData {
	bool translated = false;

	public void translate() {
		if (!translated) {
			translateAllString();
			translated = true;
		}
	}
	
	protected virtual void translateAllString() {
		// Override
	}
	
}
