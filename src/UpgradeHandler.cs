/*
 * Builds upgradeable record views from the stored records and applies upgrades.
 * GetUpgradeableRecord pairs a record with multipliers chosen by its type and with its saved
 * upgrade data, or with fresh data if none is saved. UpgradeRecord checks the copies required for
 * the next level, raises the level, spends the copies and saves the result.
 */
using UnityEngine;

public class UpgradeHandler : Singleton<UpgradeHandler> {

    [SerializeField] private UpgradeValuesScriptableObject[] _upgradeSetups;

    /// <summary>
    /// Entry i is the number of copies needed to go from level i to i+1, so the array length is the
    /// maximum level.
    /// </summary>
    [SerializeField] private int[] _requiredCopiesToUp;
    public int[] RequiredCopiesToUp { get { return _requiredCopiesToUp; } }

    public Constants.UpgradeableRecord GetUpgradeableRecord(RecordScriptableObject record)
    {
        if (record == null)
            return null;

        var returnValue = new Constants.UpgradeableRecord()
        {
            Record = record,
            UpgradeData = new UpgradeData(),
            UpgradeMultipliers = _upgradeSetups[(int)record.RecordType]
        };

        foreach (var savedUpgrade in GameDataHandler.Instance.UpgradeDatas)
        {
            // The first saved entry with a matching RecordID is used. Records without one keep a
            // new, default UpgradeData.
            if (record.RecordID == savedUpgrade.RecordID)
            {
                returnValue.UpgradeData = savedUpgrade;
                break;
            }
        }

        return returnValue;
    }

    public bool UpgradeRecord(Constants.UpgradeableRecord recordToUpgrade)
    {
        // For example, with {2, 4}: level 0 with 3 copies becomes level 1 with 1 copy left, level
        // 1 needs 4 copies, and level 2 is refused.
        if(recordToUpgrade.UpgradeData.Level >= _requiredCopiesToUp.Length)
            return false;

        var copiesOwned = recordToUpgrade.UpgradeData.OwnedCopies;
        var copiesRequired = _requiredCopiesToUp[recordToUpgrade.UpgradeData.Level];

        if(copiesOwned < copiesRequired)
            return false;

        var upgradeData = recordToUpgrade.UpgradeData;
        upgradeData.Level++;
        upgradeData.OwnedCopies -= copiesRequired;

        GameDataHandler.Instance.SaveUpgrade(upgradeData);
        return true;
    }
}
