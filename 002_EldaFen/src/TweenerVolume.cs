/*
 * Fades an AudioPlayer's source volume by easing between range.from and range.to, then scaling by
 * the player's combined volume.
 */
using UnityEngine;

public class TweenerVolume : Tweener {

	public AudioPlayer player;
	public Range range;
	public TweenHelper.EaseType ease;

	public override void Start()
	{
		base.Start();
	}
	
	public override void Update()
	{
		base.Update();
	}

	public void Play(Range pVolume, float pTime)
	{
		range = pVolume;

		base.Play(0, pTime);
	}

	public override void Lerp(float pRatio)
	{
		base.Lerp(pRatio);

		float _volumeRatio = TweenHelper.Ease(range.from, range.to, ratio, ease);

		// For example, an eased 0.5 with a player volume of 0.8 sets the source to 0.4.
		player.GetComponent<AudioSource>().volume = _volumeRatio*player.volume;
	}
	
}
