/*
 * Exposes the inspector-assigned starting record assets through a getter-only property.
 */
using UnityEngine;

public class StartingItems : Singleton<StartingItems>
{
    [SerializeField]
    private RecordScriptableObject[] _startingRecords;

    public RecordScriptableObject[] StartingRecords
    {
        get { return _startingRecords; }
    }
}
