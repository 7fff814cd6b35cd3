/*
 * Shows its text through MessageUI while the player is inside this trigger and fades the message
 * out when the player leaves.
 */
using UnityEngine;

public class MessageTrigger : MonoBehaviour
{
    [TextArea]
    public string text;
    

    private void OnTriggerEnter(Collider c)
    {
        if (c.CompareTag("Player"))
        {
            MessageUI.instance.Message(text);
        }
    }

    private void OnTriggerExit(Collider c)
    {
        if (c.CompareTag("Player"))
        {
            MessageUI.instance.FadeOut();
        }
    }
}
