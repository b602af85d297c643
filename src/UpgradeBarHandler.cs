/*
 * Shows on a store item the owned copies of its record against the copies the next level needs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeBarHandler : MonoBehaviour
{
    [SerializeField] private Slider _fillmentSlider;
    [SerializeField] private Text _fillmentText;

    private RecordScriptableObject _record;

    public void SetupUpgradeBar(RecordScriptableObject record)
    {
        _record = record;
        // UpdateBar reads _record, so SetupUpgradeBar must run before any other UpdateBar call.
        UpdateBar();
    }

    public void UpdateBar()
    {
        var upgradeData = Singleton<UpgradeHandler>.Instance.GetUpgradeableRecord(_record).UpgradeData;
        int ownedAmount = upgradeData.OwnedCopies;
        var requiredCopies = Singleton<UpgradeHandler>.Instance.RequiredCopiesToUp;
        // Levels past the end of the table use its last entry. For example, with three entries,
        // level 5 reads index 2.
        int maxAmount = requiredCopies[Mathf.Min(upgradeData.Level, requiredCopies.Length - 1)];
        _fillmentText.text = ownedAmount + "/" + maxAmount;

        _fillmentSlider.maxValue = maxAmount;
        // The clamp shows a full bar when more copies are owned than needed, while the text still
        // reads, for example, 7/5.
        _fillmentSlider.value = Mathf.Clamp(ownedAmount, 0, maxAmount);
    }
}
