using UnityEngine;

public class CrowbarScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Detach to scene root; world pose is kept, later parent moves aren't followed.
        transform.SetParent(null);
    }
}
