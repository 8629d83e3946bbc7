/*
 * Sets up a popup. SetState writes the message into the Text on TextMessage and shows or hides the
 * OK and No buttons. UpdateText only replaces the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotifyPopupPanel : MonoBehaviour
{
    public GameObject TextMessage;//use Text of unity GUI
    public GameObject OKButton;
    public GameObject NoButton;

    /// <summary>
    /// requireYesButton defaults to true, so SetState(msg, false) shows only OK.
    /// </summary>
    public void SetState(string message, bool requireNoButton, bool requireYesButton = true)
    {
        Text _message = TextMessage.GetComponent<Text>();
        NoButton.SetActive(requireNoButton);
        OKButton.SetActive(requireYesButton);
        _message.text = message;
    }
    public void UpdateText(string message)
    {
        Text _message = TextMessage.GetComponent<Text>();
        _message.text = message;
    }
}
