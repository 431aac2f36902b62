/*
 * Activates its GameObject on Start on every platform.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class isMobile : MonoBehaviour
{
    
    void Start()
    {
        gameObject.SetActive(true);
    }
}
