/*
 * Plays win or lose clips on a menu character. The _Sample methods remove the bottle and freeze
 * the character on the clip's first frame. Win or Lose then plays the clip, and its completion
 * event switches to the matching idle loop.
 */
using UnityEngine;

public class AvatarMenu : MonoBehaviour 
{

	#region Public Variables

	//Names
	public const string ANIMATION_LOSE = "Animation_Lose";
	public const string ANIMATION_LOSE_IDLE = "lose_idle_loop";
	public const string ANIMATION_WIN = "Animation_Win";
	public const string ANIMATION_WIN_IDLE = "win_idle_loop";
	public GameObject valmeniaBottle;
	#endregion

	#region Private Variables

	//Global References
	private Avatar avatar;
	private Animation _animation;

	#endregion

	#region Global Events

	private void Awake()
	{
		_animation = GetComponent<Animation>();
	}

	private void OnDestroy()
	{
	}

	#endregion

	#region Custom Functions

	public void HideBottle()
	{
		// Destroys the bottle object; both _Sample methods call this first.
		Destroy(valmeniaBottle);
	}

	public void Lose_Sample()
	{
		HideBottle();
		// Same first-frame trick as AvatarAnimations.Win_Sample: a near-zero speed, Play, then
		// Sample to apply the pose at once.
		_animation[ANIMATION_LOSE].speed = 0.0001f;
		_animation.Play(ANIMATION_LOSE);
		_animation.Sample();
		_animation[ANIMATION_LOSE].speed = 1f;
		_animation.Stop();
	}

	public void Lose()
	{
		_animation.Play(ANIMATION_LOSE);
	}

	public void Win_Sample()
	{
		HideBottle();
		_animation[ANIMATION_WIN].speed = 0.0001f;
		_animation.Play(ANIMATION_WIN);
		_animation.Sample();
		_animation[ANIMATION_WIN].speed = 1f;
		_animation.Stop();
	}

	public void Win()
	{
		_animation.Play(ANIMATION_WIN);
	}
	#endregion

	#region Event Callbacks

	/// <summary>
	/// Called by name from an AnimationEvent on the lose clip; Play cuts straight into the idle
	/// loop.
	/// </summary>
	private void Event_Lose_Complete()
	{
		_animation.Play(ANIMATION_LOSE_IDLE);
	}

	private void Event_Win_Complete()
	{
		_animation.Play(ANIMATION_WIN_IDLE);
	}

	#endregion
}
