/*
 * While scoring is on and at least one dancer is present, each frame adds (points per second ×
 * frame time) to a float score. The rate is _multiplier × ClubId × e^(k·LevelId) × e^(k·dancers).
 * The rounded score goes to the UI and the smileys only while it trails the float score. The shown
 * multiplier is the current rate divided by the one-dancer rate, rounded up to the nearest half.
 */
using System;
using UnityEngine;
// ReSharper disable InconsistentNaming
// ReSharper disable UseStringInterpolation
// ReSharper disable FieldCanBeMadeReadOnly.Local

/// <summary>
/// This is the scoring system for Beat Wonder.
/// </summary>
public class ScoreSystem : Singleton<ScoreSystem>
{
    public int AmountOfDancers;

    [Header("Expression Variables")]
    [SerializeField]
    private float _multiplier = 10;

    [SerializeField]
    private float _exponentialMultiplier = .075f;

    private float _score;
    private double _uiMultiplier;

    private float _pps;
    private float _ppsOneDancer;

    [SerializeField]
    private int _roundedScore;

    public int RoundedScore
    {
        get { return _roundedScore; }
    }

    private bool _calculate;

    private void Update()
    {
        CalculateScore();
    }

    private void CalculateScore()
    {
        if (!_calculate) return;

        if (AmountOfDancers < 1) return;

        // The one-dancer rate is cached once it reaches 1 or more. While it stays below 1, for
        // example with ClubId 0, it is recomputed every frame.
        if (_ppsOneDancer < 1)
        {
            _ppsOneDancer =
                _multiplier *
                Singleton<GigInitials>.Instance.GigSetup.ClubId *
                Mathf.Exp(_exponentialMultiplier * Singleton<GigInitials>.Instance.GigSetup.LevelId) *
                Mathf.Exp(_exponentialMultiplier * 1);
        }

        _pps =
                 _multiplier *
                 Singleton<GigInitials>.Instance.GigSetup.ClubId *
                 Mathf.Exp(_exponentialMultiplier * Singleton<GigInitials>.Instance.GigSetup.LevelId) *
                 Mathf.Exp(_exponentialMultiplier * AmountOfDancers)
            ;

        _score += Time.deltaTime * _pps;

        // The ratio reduces to e^(k·(dancers − 1)). With k = 0.075 and 3 dancers: e^0.15 ≈ 1.162,
        // times 2 gives 2.32, ceiling gives 3, halved gives 1.5, shown as "x1.5".
        _uiMultiplier = System.Math.Ceiling((_pps / _ppsOneDancer) * 2) / 2;

        ReportScore();

        ReportMultiplier();
    }

    private void ReportScore()
    {
        if (_roundedScore >= _score) return;
        _roundedScore = SupportClass.FloorToTen(Mathf.RoundToInt(_score));
        // Always shown as seven digits with leading zeros.
        Singleton<GigUiHandler>.Instance.SetScoreText(_roundedScore.ToString("0000000"));

        Singleton<GigSmileysHandler>.Instance.UpdateSmileys(_roundedScore);
    }

    private void ReportMultiplier()
    {
        Singleton<GigUiHandler>.Instance.SetScoreMultiplier("x" + _uiMultiplier);
    }

    public void StartScoring()
    {
        _calculate = true;
    }

    public void StopScoring()
    {
        _calculate = false;
    }
}
