/*
 * Fires the PulseTrigger animator trigger on every event of the "TempoTrack" track of the main
 * player's Koreographer. While enabled it listens for MainPlayerChanged; on each change it
 * unregisters from the old Koreographer before registering with the new one, so only one player
 * drives pulses.
 */
using SonicBloom.Koreo;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class BeatPulserScript : MonoBehaviour
{

	public Koreographer KoreographerToListen;
	public string PulseTrigger = "Pulse";

	private Animator _pulseAnimator;

	void OnEnable()
	{
		EventManager.StartListening(EventManager.Events.MainPlayerChanged, SetupPulser);
	}

	void SetupPulser()
	{
		if (KoreographerToListen != null)
		{
			KoreographerToListen.UnregisterForAllEvents(this);
		}
		if (_pulseAnimator == null)
		{
			_pulseAnimator = GetComponent<Animator>();
		}
		KoreographerToListen = GameController.Instance.GetMainPlayerKoreographer();
		KoreographerToListen.RegisterForEvents(Constants.KoreographyEventToListen, Pulse);
	}

	void Pulse(KoreographyEvent koreographyEvent)
	{
		_pulseAnimator.SetTrigger(PulseTrigger);
	}

	void OnDisable()
	{
		if (KoreographerToListen != null)
		{
			KoreographerToListen.UnregisterForAllEvents(this);
		}
		EventManager.StopListening(EventManager.Events.MainPlayerChanged, SetupPulser);
	}


}
