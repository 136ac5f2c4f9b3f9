/*
 * Starts the scene's shared shake once, then removes this component after one second.
 */
using UnityEngine;

public class CompCharacterGachaShaking : MonoBehaviour
{
    void Start()
    {
        if (GatchaScene._shaking == null)
            return;

        GatchaScene._shaking.StartShaking(0.2f, 20f);

        Invoke("DestorySelf", 1.0f);
    }

    private void DestorySelf()
    {
        Destroy(this);
    }
}
