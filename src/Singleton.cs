using UnityEngine;

/// <summary>
/// Base of the scene's one-of-a-kind managers: Awake keeps this instance in mInstance, which each
/// derived class hands out through its own static GetInstance().
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T mInstance;

    protected virtual void Awake()
    {
        mInstance = this as T;
    }
}
