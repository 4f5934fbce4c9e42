/*
 * Builds the legacy Animation setup for a rider and the bike two levels above it. Each clip is
 * loaded twice under one name, once from a bike folder into the grandparent's Animation and once
 * from a rider folder into this object's Animation, so both can be driven by the same name.
 * AddPlayerCharacterAnimation sets up the player's run, turn, trick, damage and cheer clips, and
 * AddGhostAnimation sets up the ghost rider's run and ridicule clips. Animation events placed 0.3
 * s before a clip ends call back into PlayRunAnimation or GhostRiderSetIdle. One of the two setup
 * methods must run before any clip is played.
 */
using UnityEngine;

public class PlayerAnimationController : MonoBehaviour
{
	/// <summary>
	/// The grandparent transform, assigned by either setup method; the helpers below need it set
	/// first.
	/// </summary>
	private Transform _bikeTransform;
			
	void Awake ()
	{

	}
	
	public void AddPlayerCharacterAnimation (int bikeIndex)
	{
		_bikeTransform = transform.parent.parent;
		
		AddCharacterAnimation(bikeIndex, Constants._aniNameRun, Constants._aniNameRun, WrapMode.Loop);											//달리기 애니메이션
		AddCharacterAnimation(bikeIndex, Constants._aniNameLeftRun, Constants._aniNameLeftRun, WrapMode.Loop);										//왼쪽으로 도는 달리기
		AddCharacterAnimation(bikeIndex, Constants._aniNameRightRun, Constants._aniNameRightRun, WrapMode.Loop);										//오른쪽으로 도는 달리기
		
		AddCharacterAnimation(bikeIndex, Constants._aniNameTrickJumping[0], Constants._aniNameTrickJumping[0], WrapMode.Loop);						//Ride
		
		// Trick selection: bikeIndex 6 gets only trick 1. Any other index gets tricks bikeIndex +
		// 1 and bikeIndex + 2, plus a _Reverse variant for tricks 2 to 4. For example, bikeIndex 1
		// gets 2, 2_Reverse, 3 and 3_Reverse, while bikeIndex 3 gets 4, 4_Reverse and 5. Trick
		// names use the caller's index even though the clip folder is remapped inside
		// AddCharacterAnimation.
		if (bikeIndex == 6)
		{
			AddCharacterAnimation(bikeIndex, Constants._aniNameTrickJumping[1], Constants._aniNameTrickJumping[1], WrapMode.Once);
		}
		else
		{
			AddCharacterAnimation(bikeIndex, Constants._aniNameTrickJumping[bikeIndex + 1], Constants._aniNameTrickJumping[bikeIndex + 1], WrapMode.Once);
			if ((bikeIndex + 1 >= 2) && (bikeIndex + 1 <= 4))
			{
				AddCharacterAnimation(bikeIndex, Constants._aniNameTrickJumping[bikeIndex + 1] + "_Reverse", Constants._aniNameTrickJumping[bikeIndex + 1] + "_Reverse", WrapMode.Once);			
			}
			
			AddCharacterAnimation(bikeIndex, Constants._aniNameTrickJumping[bikeIndex + 2], Constants._aniNameTrickJumping[bikeIndex + 2], WrapMode.Once);
			if ((bikeIndex + 2 >= 2) && (bikeIndex + 2 <= 4))
			{
				AddCharacterAnimation(bikeIndex, Constants._aniNameTrickJumping[bikeIndex + 2] + "_Reverse", Constants._aniNameTrickJumping[bikeIndex + 2] + "_Reverse", WrapMode.Once);
			}
		}
		
		AddCharacterAnimation(bikeIndex, Constants._aniNameBurn, Constants._aniNameBurn, WrapMode.Once);					//화상
		AddCharacterAnimation(bikeIndex, Constants._aniNameSpin, Constants._aniNameSpin, WrapMode.ClampForever);			//방어적 우회 실패 애니메이션
		AddCharacterAnimation(bikeIndex, Constants._aniNameDamage, Constants._aniNameDamage, WrapMode.Once);				//장애물 충돌
		AddCharacterAnimation(bikeIndex, Constants._aniNameLeftStagger, Constants._aniNameLeftStagger, WrapMode.Loop);		//왼쪽 스태거링
		AddCharacterAnimation(bikeIndex, Constants._aniNameRightStagger, Constants._aniNameRightStagger, WrapMode.Loop);	//오른쪽 스태거링
		for (var i = 0; i < 3; ++i)
		{
			AddCharacterAnimation(bikeIndex, Constants._aniNameCheer[i], Constants._aniNameCheer[i], WrapMode.Once);		//Cheer(스턴트 성공)
			// The event time reads the clip length, so the event can only be added after the clip.
			// It fires 0.3 s before the cheer ends.
			AddAnimationEvent(Constants._aniNameCheer[i], animation[Constants._aniNameCheer[i]].length - 0.3f, "PlayRunAnimation");							//다 끝나기 전에 run 애니메이션으로 넘어가도록
		}
		AddCharacterAnimation(bikeIndex, Constants._aniNameLookLeft, Constants._aniNameLookLeft, WrapMode.Once);											//잠시 왼쪽으로 피하는 동작
		AddCharacterAnimation(bikeIndex, Constants._aniNameLookRight, Constants._aniNameLookRight, WrapMode.Once);											//잠시 오른쪽으로 피하는 동작
		AddCharacterAnimation(bikeIndex, Constants._aniNameWheelie, Constants._aniNameWheelie, WrapMode.Once);
		
		// Each event fires 0.3 s before its clip ends and calls PlayRunAnimation, which hands
		// recovery to PlayerController.
		AddAnimationEvent(Constants._aniNameBurn, animation[Constants._aniNameBurn].length - 0.3f, "PlayRunAnimation");										//다 끝나기 전에 run 애니메이션으로 넘어가도록
		AddAnimationEvent(Constants._aniNameSpin, animation[Constants._aniNameSpin].length - 0.3f, "PlayRunAnimation");
		AddAnimationEvent(Constants._aniNameDamage, animation[Constants._aniNameDamage].length - 0.3f, "PlayRunAnimation");
		AddAnimationEvent(Constants._aniNameWheelie, animation[Constants._aniNameWheelie].length - 0.3f, "PlayRunAnimation");
		AddAnimationEvent(Constants._aniNameLookLeft, animation[Constants._aniNameLookLeft].length - 0.3f, "PlayRunAnimation");
		AddAnimationEvent(Constants._aniNameLookRight, animation[Constants._aniNameLookRight].length - 0.3f, "PlayRunAnimation");
		
		//기본 자세는 run
		animation.Play(Constants._aniNameRun);
		// The bike starts its run clip too, so rider and bike begin in the same pose.
		_bikeTransform.animation.Play(Constants._aniNameRun);
	}

	public void AddGhostAnimation (int bikeIndex)
	{
		_bikeTransform = transform.parent.parent;
				
		AddGhostAnimation(bikeIndex, Constants._aniNameRun, Constants._aniNameRun, WrapMode.Loop);													//달리기 애니메이션
		AddGhostAnimation(bikeIndex, Constants._aniNameLeftRun, Constants._aniNameLeftRun, WrapMode.Loop);											//왼쪽으로 도는 달리기
		AddGhostAnimation(bikeIndex, Constants._aniNameRightRun, Constants._aniNameRightRun, WrapMode.Loop);										//오른쪽으로 도는 달리기
		
		AddGhostAnimation(bikeIndex, Constants._aniNameGhostRidicule[0], Constants._aniNameGhostRidicule[0], WrapMode.Once);						//조롱 1
		AddGhostAnimation(bikeIndex, Constants._aniNameGhostRidicule[1], Constants._aniNameGhostRidicule[1], WrapMode.Once);						//조롱 2
		AddGhostAnimation(bikeIndex, Constants._aniNameGhostRidicule[2], Constants._aniNameGhostRidicule[2], WrapMode.Once);						//조롱 3
		AddGhostAnimation(bikeIndex, Constants._aniNameGhostRidicule[3], Constants._aniNameGhostRidicule[3], WrapMode.Once);						//조롱 4
		
		// Each ridicule clip returns to run through GhostRiderSetIdle 0.3 s before it ends.
		AddAnimationEvent(Constants._aniNameGhostRidicule[0], animation[Constants._aniNameGhostRidicule[0]].length - 0.3f, "GhostRiderSetIdle");
		AddAnimationEvent(Constants._aniNameGhostRidicule[1], animation[Constants._aniNameGhostRidicule[1]].length - 0.3f, "GhostRiderSetIdle");
		AddAnimationEvent(Constants._aniNameGhostRidicule[2], animation[Constants._aniNameGhostRidicule[2]].length - 0.3f, "GhostRiderSetIdle");
		AddAnimationEvent(Constants._aniNameGhostRidicule[3], animation[Constants._aniNameGhostRidicule[3]].length - 0.3f, "GhostRiderSetIdle");
		
		//기본 자세는 run
		animation.Play(Constants._aniNameRun);
		_bikeTransform.animation.Play(Constants._aniNameRun);
	}
	
	private void AddCharacterAnimation (int bikeIndex, string aniName, string newName, WrapMode wrapMode)
	{
		// Indices below 2 and index 6 share folder 0. The change applies only to this local copy.
		// For example, bikeIndex 1 loads from Bike_0 and BikeRide_0, while bikeIndex 4 loads from
		// Bike_4 and BikeRide_4.
		if ((bikeIndex < 2) || (bikeIndex == 6))
		{
			bikeIndex = 0;
		}

		//바이크 애니메이션은 상관없지만 캐릭터 애니메이션은 배우별로 있으므로 각각 추가해준다
		(_bikeTransform.animation as Animation).AddClip(Resources.Load("Animation/Bike/Bike_" + bikeIndex + "/" + aniName) as AnimationClip, newName);
		(_bikeTransform.animation[newName] as AnimationState).clip.wrapMode = wrapMode;

		(animation as Animation).AddClip(Resources.Load("Animation/Character/BikeRide_" + bikeIndex + "/" + aniName) as AnimationClip, newName);
		(animation[newName] as AnimationState).clip.wrapMode = wrapMode;
	}
	
	private void AddGhostAnimation (int bikeIndex, string aniName, string newName, WrapMode wrapMode)
	{
		// Same folder remapping as AddCharacterAnimation; only the rider clips come from the
		// dummy-man folder.
		if ((bikeIndex < 2) || (bikeIndex == 6))
		{
			bikeIndex = 0;
		}
		
		//바이크 애니메이션은 상관없지만 캐릭터 애니메이션은 배우별로 있으므로 각각 추가해준다
		(_bikeTransform.animation as Animation).AddClip(Resources.Load("Animation/Bike/Bike_" + bikeIndex + "/" + aniName) as AnimationClip, newName);
		(_bikeTransform.animation[newName] as AnimationState).clip.wrapMode = wrapMode;

		(animation as Animation).AddClip(Resources.Load("Animation/Character_DummyMan/DummyRide_" + bikeIndex + "/" + aniName) as AnimationClip, newName);
		(animation[newName] as AnimationState).clip.wrapMode = wrapMode;
	}
	
	//----------AnimationEvent
	private void PlayRunAnimation ()
	{
		// The animation events find this method by name, so it must keep this name.
		PlayerController.GetSharedInstance().Recovery();
	}
	
	private void GhostRiderSetIdle ()
	{
		// Target of the ridicule clip events; it crossfades the ghost rider back to the run clip.
		animation.CrossFade(Constants._aniNameRun);
	}
	
	/// <summary>
	/// Events go only on the clip held by this object's Animation, not the bike's. The clip must
	/// already have been added under aniName.
	/// </summary>
	private void AddAnimationEvent (string aniName, float eventTime, string funcName)
	{
		var aniEvent = new AnimationEvent();
		aniEvent.time = eventTime;
		aniEvent.functionName = funcName;
		(animation[aniName] as AnimationState).clip.AddEvent(aniEvent);
	}
}
