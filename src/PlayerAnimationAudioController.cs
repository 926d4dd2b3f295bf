/*
 * Plays a PlayerAudioSource when a listed player animation runs, with a random cooldown per
 * combination. Each frame, every combination checks its animation names in turn. The first one
 * that is enabled, past 0.08 seconds and outside the cooldown sets the next allowed time a random
 * wait later. It then applies the volume and pitch overrides and calls PlayAll, which also blocks
 * the remaining names that frame.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Obvaria/Special/Player Animation Audio Controller")]
public class PlayerAnimationAudioController : MonoBehaviour
{
	private GameObject player;

	public List<AnimationAudioCombination> combinationList = new List<AnimationAudioCombination>();

	[System.Serializable]
	public class AnimationAudioCombination
	{
		public string[] affectedAnimations;

		[HideInInspector]
		public float nextPlayTime;

		public PlayerAudioSource source;
		public float minWaitTime = 3f;
		public float maxWaitTime = 5f;

		/// <summary>
		/// A negative value (the default, -1) leaves that setting of the source unchanged; zero or
		/// more is applied to every group before playing.
		/// </summary>
		public float volume = -1f;
		public float pitch = -1f;
	}
	void Start()
	{
		player = AssetManager.Player;
	}
	void Update()
	{
		foreach (AnimationAudioCombination combination in combinationList)
		{
			foreach (string animation in combination.affectedAnimations)
			{
				if (player.animation.GetClip(animation) != null && player.animation[animation].enabled &&
					player.animation[animation].time > 0.08f && Time.time > combination.nextPlayTime)
				{
					combination.nextPlayTime = Time.time + Random.Range(combination.minWaitTime, combination.maxWaitTime);
					if (combination.source != null)
					{
						if (combination.volume >= 0f)
							combination.source.SetVolumeAll(combination.volume);

						if (combination.pitch >= 0f)
							combination.source.SetPitchAll(combination.pitch);

						combination.source.PlayAll();
					}
				}
			}
		}
	}
}
