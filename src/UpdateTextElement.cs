/*
 * Keeps one UI text showing a chosen player value (name, fame, gems, cash or smileys). Enabling it
 * fills the text and registers it with TextDataUpdater so it can be refreshed later, and disabling
 * it unregisters it. If the game data is not ready yet, it retries every 2 seconds until it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateTextElement : MonoBehaviour {

    [SerializeField] private TextFieldType _textFieldType;
    private Text _myText;

    private enum TextFieldType
    {
        DjName,
        Fame,
        Gems,
        Cash,
        Smileys
    }

    private void OnEnable()
    {
        UpdateElement();
        TextDataUpdater.Instance.AddToList(this);
    }

    private void OnDisable()
    {
        TextDataUpdater.Instance.RemoveFromList(this);
    }

    public void UpdateElement()
    {
        // Without game data, it checks again after 2 seconds and keeps doing so until an instance
        // exists.
        if (GameDataHandler.Instance == null)
        {
            StartCoroutine(DataWaiter());
            return;
        }
         

        // The Text component is fetched on first use and then cached.
        if (_myText == null)
            _myText = GetComponent<Text>();

        switch (_textFieldType)
        {
            case TextFieldType.DjName:
                _myText.text = GameDataHandler.Instance.PlayerData.Name;
                break;

            case TextFieldType.Fame:
                _myText.text = "FAME " + GameDataHandler.Instance.PlayerData.Fame;
                break;

            case TextFieldType.Gems:
                _myText.text = GameDataHandler.Instance.PlayerData.Gems.ToString();
                break;

            case TextFieldType.Cash:
                _myText.text = GameDataHandler.Instance.PlayerData.Cash.ToString();
                break;

            case TextFieldType.Smileys:
                // Smileys show the stars owned for the club stored as last opened in
                // TextDataUpdater.
                _myText.text = GameDataHandler.Instance.GetOwnedStarsForClubId(TextDataUpdater.Instance.LastOpenedClubId).ToString();
                break;

            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }

    private System.Collections.IEnumerator DataWaiter()
    {
        yield return new WaitForSeconds(2);
        UpdateElement();
    }
}
