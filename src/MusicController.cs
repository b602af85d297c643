/*
 * Runs two music players, left and right. Each is spawned from one prefab at Start, routed to its
 * own mixer group, and has its Koreographer event delay set. PlaySelectedTrack starts a coroutine
 * that steps through a record's song parts, replaying or advancing each part from the song state
 * and sync flags held by GameController, and reports every newly loaded part back to it.
 * Crossfader snapshots shift the mix toward one side until the gig ends. The sync methods move the
 * non-main player's sample position to match the main one, and pause and unpause act on both
 * sources.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using SonicBloom.Koreo.Players;
using SonicBloom.Koreo;

/// <summary>
/// Manages different aspects of audio (in game) such as setting the tracks to play
/// </summary>
public class MusicController : Singleton<MusicController> {

	public GameObject MusicPlayerPrefab;

	public AudioMixerGroup RightPlayerAudioMixerGroup;
	public AudioMixerGroup LeftPlayerAudioMixerGroup;

	SimpleMusicPlayer _leftSimpleMusicPlayer;
	SimpleMusicPlayer _rightSimpleMusicPlayer;

	[Header("Mixer Snapshots")]	
	public AudioMixerSnapshot FaderRightSnapshot;
	public AudioMixerSnapshot FaderLeftSnapshot;
	public AudioMixerSnapshot FaderMiddleSnapshot;

	public AudioMixerSnapshot GigEndSnapshot;

	[SerializeField] private float _crossFaderTransitionTime;
	[SerializeField] private float _gigEndTransitionTime;

	public Constants.UpgradeableRecord RightVinylPlayerRecordData { get; private set; }
	public Constants.UpgradeableRecord LeftVinylPlayerRecordData { get; private set; }

	public bool PlayAgainRight;
	public bool PlayAgainLeft;
	/// <summary>
	/// The value is copied onto both Koreographers when they are created in Start, so later changes
	/// do not reach existing players.
	/// </summary>
	public float PlayerDelaySeconds = 0.1f;
	/// <summary>
	/// Sample difference used by CorrectSyncOffset, both for adjusting a side and for deciding
	/// whether to keep looping.
	/// </summary>
	public int SyncOffsetTreshold = 10;

	public Koreographer RightKoreographer { get; private set; }
	public Koreographer LeftKoreographer { get; private set; }

	#region init

	private void Start() {
		CreateMusicPlayers();
		FadeToMiddle();
	}

	#endregion

	private void CreateMusicPlayers() {
		// Right
		GameObject rightPlayerGameObject = Instantiate(MusicPlayerPrefab, Vector3.zero, Quaternion.identity, transform);
		rightPlayerGameObject.name = "RightMusicPlayer";
		rightPlayerGameObject.GetComponent<AudioSource>().outputAudioMixerGroup = RightPlayerAudioMixerGroup;
		_rightSimpleMusicPlayer = rightPlayerGameObject.GetComponent<SimpleMusicPlayer>();
		RightKoreographer = rightPlayerGameObject.GetComponent<Koreographer>();
		RightKoreographer.EventDelayInSeconds = PlayerDelaySeconds;

		// Left
		GameObject leftPlayerGameObject = Instantiate(MusicPlayerPrefab, Vector3.zero, Quaternion.identity, transform);
		leftPlayerGameObject.name = "LeftMusicPlayer";
		leftPlayerGameObject.GetComponent<AudioSource>().outputAudioMixerGroup = LeftPlayerAudioMixerGroup;
		_leftSimpleMusicPlayer = leftPlayerGameObject.GetComponent<SimpleMusicPlayer>();
		LeftKoreographer = leftPlayerGameObject.GetComponent<Koreographer>();
		LeftKoreographer.EventDelayInSeconds = PlayerDelaySeconds;
	}

	public void PlaySelectedTrack(Constants.UpgradeableRecord recordData, Constants.LeftRight leftRight) {
		StartCoroutine(PlaySelectedCoroutine(recordData, leftRight));
	}

	private IEnumerator PlaySelectedCoroutine(Constants.UpgradeableRecord recordData, Constants.LeftRight rightOrLeft) {
		SimpleMusicPlayer musicPlayer;
		Constants.UpgradeableRecord vinylRecordData;
		Constants.MainPlayer myPlayer;

		switch (rightOrLeft) {
			case Constants.LeftRight.Right:
				musicPlayer = _rightSimpleMusicPlayer;
				RightVinylPlayerRecordData = recordData;
				vinylRecordData = RightVinylPlayerRecordData;
				myPlayer = Constants.MainPlayer.Right;
				break;
			case Constants.LeftRight.Left:
				musicPlayer = _leftSimpleMusicPlayer;
				LeftVinylPlayerRecordData = recordData;
				vinylRecordData = LeftVinylPlayerRecordData;
				myPlayer = Constants.MainPlayer.Left;
				break;
			default:
				throw new ArgumentOutOfRangeException(nameof(rightOrLeft), rightOrLeft, null);
		}

		// Returns when that side's player is missing or already playing, so only one stepping loop
		// drives a playing side. The record property has already been assigned above by this
		// point.
		if (musicPlayer == null || musicPlayer.IsPlaying) {
			yield break;
		}

		// index starts at -1 so that the first Empty state advances it to 0, the first part.
		int index = -1;
		bool playMeAgain = false;
		int introLooped = 0;
		int outroLooped = 0;
		bool wasSyncedOnIntro = false;

		while (true) {

			// Wait until can play next track portion
			if (musicPlayer.IsPlaying || Singleton<GameController>.Instance.GamePaused) {
				yield return null;
				continue;
			}

			// get data relevant only to the current player
			Constants.SongState myStateBefore;
			switch (rightOrLeft) {
				case Constants.LeftRight.Right:
					myStateBefore = Singleton<GameController>.Instance.RightPlayerSongState;
					playMeAgain = PlayAgainRight;
					break;
				case Constants.LeftRight.Left:
					myStateBefore = Singleton<GameController>.Instance.LeftPlayerSongState;
					playMeAgain = PlayAgainLeft;
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(rightOrLeft), rightOrLeft, null);
			}

			// Advance index
			switch (myStateBefore) {
				case Constants.SongState.Empty:
					index++; // Start track
					break;
				// The side that is not main keeps repeating its intro. Once GameController reports
				// synced, the flag makes the following pass advance, so a synced intro plays one
				// extra time. The main side advances after the first play.
				case Constants.SongState.Intro:
					introLooped++;
					if (wasSyncedOnIntro) {
						wasSyncedOnIntro = false;
						index++; // track played longer than expected by player drift, now synced (played more than once).
						break;
					}

					if (Singleton<GameController>.Instance.PlayersSynced) {
						wasSyncedOnIntro = true;
					}

					if (myPlayer != Singleton<GameController>.Instance.MainPlayer) {
						break;
					}

					index++; // Played full over and over until next track, because only me.
					break;
				case Constants.SongState.Main:
					index++; // Play full until next track
					break;
				// The outro repeats until the players are synced. After that, a pending PlayAgain
				// flag consumes one replay; otherwise the index moves past the last part.
				case Constants.SongState.Outro:
					outroLooped++;
					if (!Singleton<GameController>.Instance.PlayersSynced) {
						break;
					}

					if (playMeAgain) {
						playMeAgain = false;
					}
					else {
						index++; // Play once, next track (will be empty track), and finish (restore track-to-play to player)						
					}

					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			// set playagain for current track to local
			switch (rightOrLeft) {
				case Constants.LeftRight.Right:
					PlayAgainRight = playMeAgain;
					break;
				case Constants.LeftRight.Left:
					PlayAgainLeft = playMeAgain;
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(rightOrLeft), rightOrLeft, null);
			}

			// Continue and finish
			if (index >= vinylRecordData.Record.Song.Count) {
				break;
			}

			// Load song
			yield return new WaitForEndOfFrame(); // because new index might not have been applied
			musicPlayer.LoadSong(vinylRecordData.Record.Song[index], 0, true);
			musicPlayer.Play();
			switch (index) {
				case 0:
					Singleton<GameController>.Instance.ReportSongState(rightOrLeft, Constants.SongState.Intro);
					break;
				case 1:
					Singleton<GameController>.Instance.ReportSongState(rightOrLeft, Constants.SongState.Main);
					break;
				case 2:
					Singleton<GameController>.Instance.ReportSongState(rightOrLeft, Constants.SongState.Outro);
					break;
				default:
					Debug.LogWarning("Music player index out of scope!");
					break;
			}

			yield return null;
		}

		// After the last part, the side is reported Empty and its record is cleared. introLooped
		// counts every intro end, including the one that advanced: three intro plays send 3.
		Singleton<GameController>.Instance.ReportSongState(rightOrLeft, Constants.SongState.Empty);
		switch (rightOrLeft) {
			case Constants.LeftRight.Right:
				RightVinylPlayerRecordData = null;
				break;
			case Constants.LeftRight.Left:
				LeftVinylPlayerRecordData = null;
				break;
			default:
				throw new ArgumentOutOfRangeException(nameof(rightOrLeft), rightOrLeft, null);
		}

		AnalyticsHandler.Instance.IntroLooped(introLooped);
		AnalyticsHandler.Instance.OutroLooped(outroLooped);
	}

	#region Crossfader effects

	public void FadeToMiddle() {
		// Crossfades are ignored once the gig has ended, so they cannot replace the gig-end
		// snapshot.
		if (Singleton<GameController>.Instance.GigEnded) {
			return;
		}

		FaderMiddleSnapshot.TransitionTo(_crossFaderTransitionTime);
	}

	public void FadeToRight() {
		if (Singleton<GameController>.Instance.GigEnded) {
			return;
		}

		FaderRightSnapshot.TransitionTo(_crossFaderTransitionTime);
	}

	public void FadeToLeft() {
		if (Singleton<GameController>.Instance.GigEnded) {
			return;
		}

		FaderLeftSnapshot.TransitionTo(_crossFaderTransitionTime);
	}
	#endregion

	/// <summary>
	/// Force synchronization of the music
	/// </summary>
	public void SynchronizeTracks() {
		var rightAudioSource = _rightSimpleMusicPlayer.GetComponent<AudioSource>();
		var leftAudioSource = _leftSimpleMusicPlayer.GetComponent<AudioSource>();

		var beatCountToCorrectSync = Singleton<GameController>.Instance.GetBeatCountFromActivePlayer();
		// Below 8 beats from the active player, the other side jumps half a clip past the main
		// side's position. For a 400000-sample clip with main at 10000, the other side goes to
		// 210000. Otherwise it copies main's position exactly, and Idle changes nothing.
		if (beatCountToCorrectSync < 8) {
			// I want to drift if I am the active player, and the player that slipped before
			switch (Singleton<GameController>.Instance.MainPlayer) {
				case Constants.MainPlayer.Idle:
					break;
				case Constants.MainPlayer.Right:
					leftAudioSource.timeSamples = leftAudioSource.clip.samples / 2 + rightAudioSource.timeSamples;
					break;
				case Constants.MainPlayer.Left:
					rightAudioSource.timeSamples = rightAudioSource.clip.samples / 2 + leftAudioSource.timeSamples;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		} else {
			switch (Singleton<GameController>.Instance.MainPlayer) {
				case Constants.MainPlayer.Idle:
					break;
				case Constants.MainPlayer.Right:
					leftAudioSource.timeSamples = rightAudioSource.timeSamples;
					break;
				case Constants.MainPlayer.Left:
					rightAudioSource.timeSamples = leftAudioSource.timeSamples;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}

	/// <summary>
	/// Corrects the sync offset. (Usefull when the browser is a mess and unpredictable)
	/// </summary>
	private IEnumerator CorrectSyncOffset() {

		yield return new WaitForEndOfFrame();
		int offset = 0;

		// When the non-main side trails main by more than the threshold, it is moved forward by
		// the measured offset. The loop re-measures each frame while the absolute offset is at
		// least the threshold; with Idle on the first pass, offset stays 0 and the loop ends.
		do {
			var rightAudioSource = _rightSimpleMusicPlayer.GetComponent<AudioSource>();
			var leftAudioSource = _leftSimpleMusicPlayer.GetComponent<AudioSource>();

			int rightSampleTime = rightAudioSource.timeSamples;
			int leftSampleTime = leftAudioSource.timeSamples;

			switch (Singleton<GameController>.Instance.MainPlayer) {
				case Constants.MainPlayer.Idle:
					break;
				case Constants.MainPlayer.Right:
					offset = rightSampleTime - leftSampleTime;
					if (offset > SyncOffsetTreshold) {
						leftAudioSource.timeSamples = leftSampleTime + offset;
					}

					break;
				case Constants.MainPlayer.Left:
					offset = leftSampleTime - rightSampleTime;
					if (offset > SyncOffsetTreshold) {
						rightAudioSource.timeSamples = rightSampleTime + offset;
					}

					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			yield return null;
		} while (SyncOffsetTreshold <= Mathf.Abs(offset));
	}

	public void PauseMusic() {
		var leftAudioSource = _leftSimpleMusicPlayer.GetComponent<AudioSource>();
		leftAudioSource.Pause();
		var rightAudioSource = _rightSimpleMusicPlayer.GetComponent<AudioSource>();
		rightAudioSource.Pause();
	}

	public void UnpauseMusic() {
		var leftAudioSource = _leftSimpleMusicPlayer.GetComponent<AudioSource>();
		leftAudioSource.UnPause();
		var rightAudioSource = _rightSimpleMusicPlayer.GetComponent<AudioSource>();
		rightAudioSource.UnPause();
	}

	public void EndGig() {
		// Uses its own transition time, separate from the crossfader's.
		GigEndSnapshot.TransitionTo(_gigEndTransitionTime);
	}
}
