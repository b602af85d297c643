/*
 * Editor-created asset holding the reach and impact multipliers for one upgrade.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UpgradeSetup")]
public class UpgradeValuesScriptableObject : ScriptableObject
{
    public float ReachMultiplier;
    public float ImpactMultiplier;
}
