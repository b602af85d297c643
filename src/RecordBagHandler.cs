/*
 * Spawns record objects into bags from RecordBagSetup, stacks them inside each bag, and keeps at
 * most one bag open. Opening a bag collects every other bag back, moves the chosen bag's records
 * to fly-in spots and shows their info. Bag index i ties together the spawnpoints, both record
 * lists and RecordBagSetup's bag order. Pause, gig end and the disable flag block opening; pause
 * and the disable flag block closing.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecordBagHandler : Singleton<RecordBagHandler> {

	[SerializeField] private GameObject _redordPrefab;
	[SerializeField] private Transform[] _spawnpoints;

	/// <summary>
	/// Parallel lists indexed by bag and then by record. A transform and its RecordController are
	/// added at the same position in both lists.
	/// </summary>
	private List<List<Transform>> _recordsInBags;
	private List<List<RecordController>> _recordControllers;

	private const float MaxY = 0.006f;
	private const float MinY = -0.005f;
	[SerializeField] private List<Transform> _flyInSpots;

	[SerializeField] private float _recordCooldownSeconds;
	private bool _bagsDisabled;
	/// <summary>
	/// -1 means no bag is open; ToggleRecordBag compares against this value.
	/// </summary>
	private int _openBagIndex = -1;
	private ObjectFlasherScript[] _bagFlashers = new ObjectFlasherScript[0];

	public float RecordCooldownSeconds {
		get {
			return _recordCooldownSeconds;
		}
	}

	public void SpawnRecords() {
		if (_recordControllers == null) {
			_recordControllers = new List<List<RecordController>>();
		}

		if (_recordsInBags == null) {
			_recordsInBags = new List<List<Transform>>();
		}

		List<RecordScriptableObject[]> recordBags = Singleton<RecordBagSetup>.Instance.GetRecordBags();
		int amountBags = recordBags.Count;

		for (int i = 0; i < amountBags; i++) {
			for (int j = 0; j < recordBags[i].Length; j++) {
				GameObject newRecord = Instantiate(_redordPrefab, _spawnpoints[i]);

				newRecord.transform.localScale = Vector3.one;
				newRecord.transform.localPosition = Vector3.zero;
				newRecord.transform.localEulerAngles = Vector3.zero;

				RecordController newRecordController = newRecord.GetComponent<RecordController>();
				// A null slot in the setup still spawns and stacks a record, but with null
				// RecordData.
				newRecordController.RecordData = recordBags[i][j] == null ? null : Singleton<UpgradeHandler>.Instance.GetUpgradeableRecord(recordBags[i][j]);
				newRecordController.InBag = true;

				// An inner list is created on the first record spawned for a bag.
				if (_recordControllers.Count <= i) {
					_recordControllers.Add(new List<RecordController>());
				}
				_recordControllers[i].Add(newRecordController);

				if (_recordsInBags.Count <= i) {
					_recordsInBags.Add(new List<Transform>());
				}
				_recordsInBags[i].Add(newRecord.transform);
			}

			OrganizeRecords(i);
		}
	}

	private void OrganizeRecords(int bagIndex) {
		if (_recordsInBags[bagIndex].Count <= 1) {
			if (_recordsInBags[bagIndex].Count <= 0) {
				return;
			}

			_recordsInBags[bagIndex][_recordsInBags[bagIndex].Count - 1].localPosition = Vector3.zero;
		} else {
			// Records are spread evenly along local z from MinY to MaxY, a span of 0.011. Three
			// records sit 0.0055 apart, at -0.005, 0.0005 and 0.006; a single record sits at zero.
			var separation = (Mathf.Abs(MinY) + Mathf.Abs(MaxY)) / (_recordsInBags[bagIndex].Count - 1);
			for (int i = 0; i < _recordsInBags[bagIndex].Count; i++) {
				_recordsInBags[bagIndex][i].localPosition = new Vector3(0, 0, MinY + (i * separation));
			}
		}
	}

	public void ToggleRecordBag(int bagIndex) {
		if (_openBagIndex == bagIndex) {
			CloseRecordBag(bagIndex);
		} else {
			OpenRecordBag(bagIndex);
		}
	}

	private void OpenRecordBag(int bagIndex) {
		if (_bagsDisabled) {
			return;
		}

		if (GameController.Instance.GamePaused) {
			return;
		}

		if (GameController.Instance.GigEnded) {
			return;
		}

		if (bagIndex >= _recordsInBags.Count) {
			return;
		}

		AnalyticsHandler.Instance.RecordBagOpen();

		_openBagIndex = bagIndex;

		var amountBags = _recordsInBags.Count;
		for (int i = 0; i < amountBags; i++) {
			if (i == bagIndex) {
				continue;
			}

			CollectBackToBag(i);
		}

		var amountRecords = _recordsInBags[bagIndex].Count;
		for (int i = 0; i < amountRecords; i++) {
			// Needs at least as many fly-in spots as the bag has records.
			_recordsInBags[bagIndex][i].position = _flyInSpots[i].position;
			var rController = _recordsInBags[bagIndex][i].GetComponent<RecordController>();
			rController.InBag = false;
			rController.ShowInfo();
			rController.SlideVinylOpen();
		}
	}

	private void CloseRecordBag(int bagIndex) {
		if (_bagsDisabled) {
			return;
		}

		if (GameController.Instance.GamePaused) {
			return;
		}

		// Resets to no open bag even when a different bag was open. Because CloseBags calls this
		// for every bag, no bag counts as open afterwards.
		_openBagIndex = -1;

		CollectBackToBag(bagIndex);
	}

	private void CollectBackToBag(int bagIndex) {
		var amountRecords = _recordsInBags[bagIndex].Count;
		for (int i = 0; i < amountRecords; i++) {
			var rController = _recordsInBags[bagIndex][i].GetComponent<RecordController>();
			rController.SlideVinylClosed();
			rController.HideInfo();
			rController.InBag = true;
		}

		OrganizeRecords(bagIndex);
	}

	public void CloseBags() {
		var amountBags = _recordsInBags.Count;
		for (var i = 0; i < amountBags; i++) {
			CloseRecordBag(i);
		}
	}

	public void DisableClickOnBags() {
		// Bags are closed before the flag is set, because CloseRecordBag returns early once the
		// flag is on.
		CloseBags();
		_bagsDisabled = true;
	}

	public void EnableClickOnBags() {
		_bagsDisabled = false;
	}

	public void FlashRecordBags(float waitSeconds, float durationSeconds) {
		// Flashers are looked up from children once and then cached. If none are found, the lookup
		// runs again on the next call.
		if (_bagFlashers.Length <= 0) {
			_bagFlashers = GetComponentsInChildren<ObjectFlasherScript>();
		}

		if (_bagFlashers.Length <= 0) {
			return;
		}

		foreach (var bag in _bagFlashers) {
			bag.FlashObject(waitSeconds, durationSeconds);
		}
	}
}
