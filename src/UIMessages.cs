using TMPro;
using UnityEngine;

/// <summary>
/// Shows a short message over the game, such as a stage-complete phrase.
/// </summary>
public class UIMessages : MonoBehaviour
{
    public static UIMessages instance;
    public TextMeshProUGUI messageText;
    public Animator messageAnim;

    private void Awake()
    {
        instance = this;
    }

    public void ShowMessage(string message)
    {
        messageText.text = message;
        messageAnim.SetTrigger("Show");
    }
}
