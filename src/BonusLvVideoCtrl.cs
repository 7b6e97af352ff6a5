/*
 * Each time the object is enabled, plays the assigned clip without sound into a RawImage. The
 * coroutine waits for preparation before it copies the player texture, and disabling the object
 * stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class BonusLvVideoCtrl : MonoBehaviour {

	public VideoClip clip;
	public VideoPlayer videoPlayer;
	public RawImage videoImg;
	private void OnEnable()
	{
		this.videoPlayer.playOnAwake = false;
		this.StartCoroutine(this.PlayVideo());
	}
	private IEnumerator PlayVideo()
	{
		this.videoPlayer.source = VideoSource.VideoClip;
		this.videoPlayer.audioOutputMode = VideoAudioOutputMode.None;
		this.videoPlayer.clip = this.clip;
		// Prepare is asynchronous, so the loop yields one frame at a time until isPrepared; the
		// player texture is not ready before then.
		this.videoPlayer.Prepare();
		while (!this.videoPlayer.isPrepared)
		{
			yield return null;
		}
		this.videoImg.texture = this.videoPlayer.texture;
		this.videoPlayer.Play();
		while (this.videoPlayer.isPlaying)
		{
			yield return null;
		}
		yield break;
	}
	private void OnDisable()
	{
		this.StopAllCoroutines();
	}
}
