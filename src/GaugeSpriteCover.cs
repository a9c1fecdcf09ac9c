/*
 * Anchors the gauge on its right edge and inverts the fraction, so the sprite covers the unfilled
 * remainder.
 */
using UnityEngine;

public class GaugeSpriteCover : GaugeSprite {
	
	protected override void initSprite() {
		base.initSprite();
		sprite.pivot = UIWidget.Pivot.Right;
	}
	
	public override void setPercent(float _percent, bool _animated) {
		// A fill of 0.3 gives a cover that is 0.7 of the width.
		base.setPercent(1 - _percent, _animated);
	}
}
