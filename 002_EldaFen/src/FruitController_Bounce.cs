/*
 * Changes the throw flight so that the normal arc finishes early, after which the fruit makes a
 * hop 1 to 3 units left or right that is 1 unit high.
 */
using UnityEngine;

public class FruitController_Bounce : FruitController {
	private const float BOUNCE_RATIO = 1.4f;

	private bool bouncing;

	private Vector3 bounceFrom;
	private Vector3 bounceTo;

	private float bounceHeight;

	protected override void Throw_Lerp(float pRatio) {
		float _ratio = pRatio * BOUNCE_RATIO;
		if (_ratio > 1) {
			throwPositionPrevious = throwPosition;

			if (!bouncing) {
				bounceFrom	= transform.position;
				bounceTo	= bounceFrom + new Vector3(Random.value > 0.5f ? Random.Range(1f, 3f) : Random.Range(-1f, -3f), 0f, 0f);

				bounceHeight	= 1f;

				bouncing	= true;
			}

			// Remaps the bounce part to 0..1: pRatio 0.857 gives 1.2, then (1.2 - 1) / 0.4 = 0.5,
			// the top of the hop.
			_ratio = (_ratio - 1f) / (BOUNCE_RATIO - 1);

			throwPosition = Vector3.Lerp(bounceFrom, bounceTo, _ratio);
			throwPosition.y += Mathf.Sin(Mathf.PI*_ratio) * bounceHeight;
			
			//apply
			transform.position = throwPosition;

			if (dispencer.ownerType == Dispenser.OwnerType.Player) {
				Throw_CheckCollision();
			}
		} else {
			base.Throw_Lerp(_ratio);
		}
	}
}
