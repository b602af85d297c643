/*
 * Runs a countdown that advances only while the player is in the city. When it expires, the drone
 * is postponed if a car ad is showing; otherwise the map menu's drone toggles between flying in
 * and flying out. Update, CityStarted and DroneHiddenFromAd share the countdown and the circling
 * flag. The remaining time freezes while the player is outside the city.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class AdDroneHandler : Singleton<AdDroneHandler>
{
    private bool _droneCircling;
    private float _secondsToDrone;
    private bool _inTheCity;
    [SerializeField] private int _waitSecondsMin;
    [SerializeField] private int _waitSecondsMax;
    [SerializeField] private int _flightSeconds;

    private void Start()
    {
        // The integer overload of Random.Range excludes the maximum, so a min of 30 and a max of
        // 60 give a first wait of 30 to 59 seconds.
        _secondsToDrone = Random.Range(_waitSecondsMin, _waitSecondsMax);
    }

    private void Update()
    {
        if (!_inTheCity)
            return;

        _secondsToDrone -= Time.deltaTime;

        if (_secondsToDrone <= 0)
        {
            // A car ad takes priority. If neither ad object is active, the timer stays at or below
            // zero and is checked again every frame.
            if (Menu<MapMenu>.Instance._adCar.activeInHierarchy)
            {
                Wait();
            }
            else if (Menu<MapMenu>.Instance._adDrone.activeInHierarchy)
            {
                if (!_droneCircling)
                {
                    Menu<MapMenu>.Instance.DroneFlyIn();
                    _secondsToDrone = _flightSeconds;
                    _droneCircling = true;
                }
                else
                {
                    Menu<MapMenu>.Instance.DroneFlyOut();
                    _secondsToDrone = Random.Range(_waitSecondsMin, _waitSecondsMax);
                    _droneCircling = false;
                }
            }
        }
    }

    private void Wait()
    {
        _secondsToDrone = _waitSecondsMin;
        _droneCircling = false;
    }

    public void CityStarted()
    {
        // Because the countdown stops outside the city, a drone that was circling on leaving is
        // flown in again on return, unless a car ad now occupies the slot.
        if (_droneCircling)
        {
            // If drone circling but then enter a level, car ad will override the drone ad
            // and we need to ensure that we're waiting again instead
            if (Menu<MapMenu>.Instance._adCar.activeInHierarchy)
            {
                Wait();
            }
            else
            {
                Menu<MapMenu>.Instance.DroneFlyIn();
            }
        }

        _inTheCity = true;
    }
    
    public void CityLeft()
    {
        _inTheCity = false;
    }

    public void DroneHiddenFromAd()
    {
        _secondsToDrone = Random.Range(_waitSecondsMin, _waitSecondsMax);
        _droneCircling = false;
    }
}
