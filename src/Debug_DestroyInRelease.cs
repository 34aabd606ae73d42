/*
 * Deactivates and destroys its own game object as soon as it wakes.
 */
using UnityEngine;

public class Debug_DestroyInRelease : MonoBehaviour
{

    void Awake()
    {
        if (gameObject != null)
        {
            gameObject.SetActive(false);
            Object.Destroy(gameObject);
        }
    }
}
