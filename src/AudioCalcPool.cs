/*
 * Singleton that keeps the first instance: any later one logs an error and destroys its own
 * GameObject without claiming SharedInstance.
 */
using UnityEngine;

public class AudioCalcPool : MonoBehaviour
{
    // make static 'this'
    public static AudioCalcPool SharedInstance { get; private set; }

    private void Awake()
    {
        if (SharedInstance != null)
        {
            Debug.LogError($"There's more than one {nameof(AudioCalcPool)}! {transform}");
            Destroy(gameObject);
            return;
        }
        SharedInstance = this;
    }
}
