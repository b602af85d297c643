/*
 * Scrolls each deck's strip of waveform images so it follows the audio sample position of that
 * deck's Koreographer. A coroutine started in Start calls MoveWaveforms every frame. StartIntro,
 * StartMain and StartOutro set a per-side multiplier that shifts the strip by whole waveform
 * widths, so each song section lines up with the playhead, and each of them then asks
 * InfoWaveHandler to rearrange its waves. The sample length that MoveWaveforms divides by is read
 * only in StartIntro, so it stays zero until that side's first intro.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class WaveformHandler : Singleton<WaveformHandler>
{
  [SerializeField] private RectTransform _leftWaveRectTransform;
  [SerializeField] private RectTransform _rightWaveRectTransform;
  [SerializeField] private List<RectTransform> _leftWaveforms;
  [SerializeField] private List<RectTransform> _rightWaveforms;
  private LayoutGroup _leftLayoutGroup;
  private LayoutGroup _rightLayoutGroup;
  /// <summary>
  /// Width of one waveform section, taken from the first left waveform's LayoutElement.minWidth; it
  /// is the unit for both the section offset and the progress within a section.
  /// </summary>
  private float _waveWidth;

  /// <summary>
  /// Number of whole waveform widths to shift: 0 for a first intro, 1 for main or a repeated intro,
  /// and in the outro 2 when the players are synced, otherwise 1.
  /// </summary>
  public float WavePosMultiplierLeft, WavePosMultiplierRight;
  /// <summary>
  /// Intro starts counted since the last StartMain; only the first (count 0) reloads the sample
  /// length and shows and recolors the strip.
  /// </summary>
  private int _leftIntroStartedTimes, _rightIntroStartedTimes;

  private float _leftWavePosPercentage;
  private float _rightWavePosPercentage;
  public float LeftWavePosPercentage
  {
    get
    {
      return _leftWavePosPercentage;
    }
  }
  public float RightWavePosPercentage
  {
    get
    {
      return _rightWavePosPercentage;
    }
  }
  /// <summary>
  /// With a threshold of zero, a strip is repositioned whenever its percentage differs at all from
  /// the last one applied.
  /// </summary>
  private const float _percentageThreshold = 0.0f;
  public static float PercentageThreshold
  {
    get
    {
      return _percentageThreshold;
    }
  }
	
  private AudioSource _leftAudioSource;
  private AudioSource _rightAudioSource;

  private float _delayAdjustment;
  public float DelayAdjustment
  {
    get
    {
      return _delayAdjustment;
    }
  }

  private int _leftMusicSampleLength;
  private int _rightMusicSampleLength;
  /// <summary>
  /// Starting at -1 guarantees the first real percentage differs: a first reading of 0 gives |0 -
  /// (-1)| = 1, which is above the threshold.
  /// </summary>
  private float _rightTempPercentage = -1f;
  private float _leftTempPercentage = -1f;

  private void Start ()
  {
    FetchLayoutGroups ();

    // assuming all waveforms in list are the same width
    _waveWidth = _leftWaveforms [0].GetComponent<LayoutElement> ().minWidth;

    DisableWaveForm (Constants.LeftRight.Left);
    DisableWaveForm (Constants.LeftRight.Right);

    // Computed once here, from the record length RecordBank reports at startup.
    _delayAdjustment = GetDelayAdjustment ();
    StartCoroutine (CallMoveCoroutine ());
  }

  private System.Collections.IEnumerator CallMoveCoroutine()
  {
    while(true)
    {
      MoveWaveforms();
      yield return null;
    }
  }

  private void FetchLayoutGroups ()
  {
    _leftLayoutGroup = _leftWaveRectTransform.GetComponent<LayoutGroup> ();
    _rightLayoutGroup = _rightWaveRectTransform.GetComponent<LayoutGroup> ();
  }

  public void StartIntro (Constants.LeftRight playerSide, Constants.UpgradeableRecord recordData)
  {        
    if (_leftAudioSource == null)
    {
      _leftAudioSource = Singleton<MusicController>.Instance.LeftKoreographer.GetComponent<AudioSource> ();
    }
    if (_rightAudioSource == null)
    {
      _rightAudioSource = Singleton<MusicController>.Instance.RightKoreographer.GetComponent<AudioSource> ();
    }

    Color color = SupportClass.ResolveColor (recordData.Record.RecordAndDancerColor);

    switch (playerSide)
    {
      case Constants.LeftRight.Right:
        // Only the first intro since StartMain resets the offset to 0, caches the sample length
        // and shows and colors every piece; a repeated intro places the strip one width further
        // on, as main does.
        if (_rightIntroStartedTimes < 1)
        {
          _rightMusicSampleLength = Singleton<MusicController>.Instance.RightKoreographer.GetMusicSampleLength ();
          WavePosMultiplierRight = 0f;

          _rightWaveforms.ForEach (waveform =>
          {
            waveform.gameObject.SetActive (true);
            waveform.GetComponent<SingleWaveform> ().SetColor (color);
          });
        }
        else
        {
          WavePosMultiplierRight = 1f;
        }
        _rightIntroStartedTimes++;
        break;
      case Constants.LeftRight.Left:
        if (_leftIntroStartedTimes < 1)
        {
          _leftMusicSampleLength = Singleton<MusicController>.Instance.LeftKoreographer.GetMusicSampleLength ();
          WavePosMultiplierLeft = 0f;

          _leftWaveforms.ForEach (waveform =>
          {
            waveform.gameObject.SetActive (true);
            waveform.GetComponent<SingleWaveform> ().SetColor (color);
          });
        }
        else
        {
          WavePosMultiplierLeft = 1f;
        }
        _leftIntroStartedTimes++;
        break;
      default:
        throw new System.ArgumentOutOfRangeException ("playerSide", playerSide, null);
    }
    Singleton<InfoWaveHandler>.Instance.ArrangeWaves (playerSide);
  }

  public void StartMain (Constants.LeftRight playerSide)
  {
    switch (playerSide)
    {
      case Constants.LeftRight.Right:
        WavePosMultiplierRight = 1f;
        _rightIntroStartedTimes = 0;
        break;
      case Constants.LeftRight.Left:
        WavePosMultiplierLeft = 1f;
        _leftIntroStartedTimes = 0;
        break;
      default:
        throw new System.ArgumentOutOfRangeException ("playerSide", playerSide, null);
    }
    Singleton<InfoWaveHandler>.Instance.ArrangeWaves (playerSide);
  }

  public void StartOutro (Constants.LeftRight playerSide)
  {
    switch (playerSide)
    {
      case Constants.LeftRight.Right:
        WavePosMultiplierRight = Singleton<GameController>.Instance.PlayersSynced ? 2 : 1;
        break;
      case Constants.LeftRight.Left:
        WavePosMultiplierLeft = Singleton<GameController>.Instance.PlayersSynced ? 2 : 1;
        break;
      default:
        throw new System.ArgumentOutOfRangeException ("playerSide", playerSide, null);
    }
    Singleton<InfoWaveHandler>.Instance.ArrangeWaves (playerSide);
  }

  public void DisableWaveForm (Constants.LeftRight playerSide)
  {
    switch (playerSide)
    {
      case Constants.LeftRight.Right:
        _rightWaveforms.ForEach (waveform => waveform.gameObject.SetActive (false));
        break;
      case Constants.LeftRight.Left:
        _leftWaveforms.ForEach (waveform => waveform.gameObject.SetActive (false));
        break;
      default:
        throw new System.ArgumentOutOfRangeException ("playerSide", playerSide, null);
    }

    // The info waves follow the main player's side; when MainPlayer is neither Left nor Right, the
    // default Left is used.
    Constants.LeftRight infoSide = Constants.LeftRight.Left;

    if (Singleton<GameController>.Instance.MainPlayer == Constants.MainPlayer.Right)
      infoSide = Constants.LeftRight.Right;
    else if (Singleton<GameController>.Instance.MainPlayer == Constants.MainPlayer.Left)
      infoSide = Constants.LeftRight.Left;

    Singleton<InfoWaveHandler>.Instance.ArrangeWaves (infoSide);
  }

  private void MoveWaveforms ()
  {
    if (Singleton<GameController>.Instance.LeftPlayerSongState != Constants.SongState.Empty)
    {
      _leftWavePosPercentage =
        (float) Singleton<MusicController>.Instance.LeftKoreographer.GetMusicSampleTime () / _leftMusicSampleLength;
      if (Mathf.Abs (_leftWavePosPercentage - _leftTempPercentage) > PercentageThreshold)
      {
        _leftTempPercentage = _leftWavePosPercentage;
        // Example: with width 400, multiplier 1 and progress 0.25, leftPos = 400 + 100 = 500, so x
        // = -500 plus the delay adjustment; the strip slides left as the song plays.
        var leftPos = WavePosMultiplierLeft * _waveWidth + _waveWidth * _leftWavePosPercentage;
        _leftWaveRectTransform.anchoredPosition = new Vector2 (-leftPos + _delayAdjustment, 0);
      }
    }
    if (Singleton<GameController>.Instance.RightPlayerSongState != Constants.SongState.Empty)
    {
      _rightWavePosPercentage =
        (float) Singleton<MusicController>.Instance.RightKoreographer.GetMusicSampleTime () / _rightMusicSampleLength;
      if (Mathf.Abs (_rightWavePosPercentage - _rightTempPercentage) > PercentageThreshold)
      {
        _rightTempPercentage = _rightWavePosPercentage;
        var rightPos = WavePosMultiplierRight * _waveWidth + _waveWidth * _rightWavePosPercentage;
        _rightWaveRectTransform.anchoredPosition = new Vector2 (-rightPos + _delayAdjustment, 0);
      }
    }
  }

  /// <summary>
  /// Converts the player delay into a distance: the first waveform's rect width times the share of
  /// the record the delay covers, plus 1% of that width. With width 400, a delay of 0.5 s and a
  /// record of 100 s, that is 400 × 0.005 + 4 = 6.
  /// </summary>
  private float GetDelayAdjustment ()
  {
    return
      _leftWaveforms [0].rect.width *
      (Singleton<MusicController>.Instance.PlayerDelaySeconds / Singleton<RecordBank>.Instance.GetRecordLength ()) +
      _leftWaveforms [0].rect.width * 0.01f;
  }
}
