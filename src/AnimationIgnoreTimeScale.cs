using UnityEngine;

/// <summary>
/// Plays a clip of this object's Animation on the real clock, so it runs while the game is
/// paused (Time.timeScale 0), as under the tutorial's prompts.
/// </summary>
public class AnimationIgnoreTimeScale : MonoBehaviour
{
	private Animation			_animation;
	
	private AnimationState		_animationState;
	
	private float				_time;

	void Awake()
	{
		_animation = GetComponent<Animation>();
	}

	public void PlayAnimation(string clipName)
	{
		_animation.Play(clipName);
		
		_animationState = _animation[clipName];
		_time = 0f;
		
		Sample();
	}

	void Update()
	{
		if(_animationState != null)
		{
			_time += RealTime.deltaTime;
			
			Sample();
		}
	}

	/// <summary>
	/// The state is enabled only while it is sampled, so the engine does not also advance it on
	/// the scaled clock. The clip's wrap mode decides what a time past its length shows.
	/// </summary>
	void Sample()
	{
		_animationState.enabled = true;
		_animationState.weight = 1f;
		_animationState.time = _time;
		
		_animation.Sample();
		
		_animationState.enabled = false;
	}
}
