/*
 * Attaches animation events to the lobby character's legacy Animation clips at start-up, so the
 * clips chain into each other without outside calls. Most one-shot clips fire
 * LobbyWaitAnimationEvent near their end to fade back to idle. The walk clip fires ActionEvent to
 * start a random emotion, and two clips also trigger the shop's kiss effect partway through.
 */
using UnityEngine;

public class LobbyCharacterAnimationController : MonoBehaviour {

	void Start () {
		AnimationEvent aniEvent = new AnimationEvent();

		// The event fires 0.3 s before the clip ends, which matches the 0.3 s cross-fade in
		// LobbyWaitAnimationEvent, so the fade to idle completes as the clip finishes; a 2.0 s
		// clip gets its event at 1.7 s.
		aniEvent.time = this.animation["Lobby_emotion_1"].length - 0.3f;
		aniEvent.functionName = "LobbyWaitAnimationEvent";
		this.animation["Lobby_emotion_1"].clip.AddEvent(aniEvent);

		aniEvent.time = this.animation["Lobby_emotion_2"].length - 0.3f;
		aniEvent.functionName = "LobbyWaitAnimationEvent";
		this.animation["Lobby_emotion_2"].clip.AddEvent(aniEvent);

		aniEvent.time = this.animation["Lobby_emotion_3"].length - 0.3f;
		aniEvent.functionName = "LobbyWaitAnimationEvent";
		this.animation["Lobby_emotion_3"].clip.AddEvent(aniEvent);

		aniEvent.time = 0.66666f;
		aniEvent.functionName = "KissEffectAnimationEvent";
		this.animation["Lobby_emotion_3"].clip.AddEvent(aniEvent);

		// The walk clip ends in ActionEvent rather than the idle fade, so each walk leads straight
		// into an emotion clip.
		aniEvent.time = this.animation["Lobby_walk"].length - 0.3f;
		aniEvent.functionName = "ActionEvent";
		this.animation["Lobby_walk"].clip.AddEvent(aniEvent);

		aniEvent.time = this.animation["Lobby_buy_1"].length - 0.3f;
		aniEvent.functionName = "LobbyWaitAnimationEvent";
		this.animation["Lobby_buy_1"].clip.AddEvent(aniEvent);

		aniEvent.time = this.animation["Lobby_buy_2"].length - 0.3f;
		aniEvent.functionName = "LobbyWaitAnimationEvent";
		this.animation["Lobby_buy_2"].clip.AddEvent(aniEvent);

		aniEvent.time = this.animation["Lobby_buy_3"].length - 0.3f;
		aniEvent.functionName = "LobbyWaitAnimationEvent";
		this.animation["Lobby_buy_3"].clip.AddEvent(aniEvent);

		aniEvent.time = this.animation["Lobby_buy_4"].length - 0.3f;
		aniEvent.functionName = "LobbyWaitAnimationEvent";
		this.animation["Lobby_buy_4"].clip.AddEvent(aniEvent);

		aniEvent.time = this.animation["Lobby_buy_5"].length - 0.3f;
		aniEvent.functionName = "LobbyWaitAnimationEvent";
		this.animation["Lobby_buy_5"].clip.AddEvent(aniEvent);

		aniEvent.time = 2.0f;
		aniEvent.functionName = "KissEffectAnimationEvent";
		this.animation["Lobby_buy_5"].clip.AddEvent(aniEvent);
	}

	private void LobbyWaitAnimationEvent()
	{
		this.animation.CrossFade("Lobby_idle_1", 0.3f);
	}

	private void KissEffectAnimationEvent()
	{
		ShopUIController.GetSharedInstance().PlayKissEffect();
	}

	private void ActionEvent()
	{
		// The int overload of Random.Range excludes its upper bound, so this picks
		// Lobby_emotion_1, _2 or _3, the three clips given end events in Start.
		this.animation.CrossFade("Lobby_emotion_" + Random.Range(1, 4), 0.2f);
	}
}
