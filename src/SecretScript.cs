/*
 * On use, counts one more orange box on the player, shows the count out of five, then runs the
 * base item use.
 */
using UnityEngine;

public class SecretScript : ItemClass
{
    private string m = "Orange Box\nCollected {0}/{1}";

    public override void Use()
    {
        player.orangeBoxes++;
        m = string.Format(m, player.orangeBoxes, 5);
        MessageUI.instance.FastMessage(m);
        base.Use();
    }
}
