using UnityEngine;

public class MegaPlayerTrigger : MonoBehaviour
{
    public string loadLevel;

    private void OnTriggerEnter(Collider c)
    {
        if (c.CompareTag("Player"))
        {
            // CHECK IF ENOUGH ORANGE BOXES ARE COLLECTED TO ALLOW PASSING TO NEXT LEVEL
            if (PlayerController3D.instance.orangeBoxes >= 5)
            {
                MegaManager.instance.LoadLevelByName(loadLevel);
            }
            else
            {
                MegaManager.instance.LoadLevelByName("Message Screen");
            }

            // DEACTIVATE TRIGGER
            gameObject.SetActive(false);
        }
    }
}
