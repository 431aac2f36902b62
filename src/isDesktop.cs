/*
 * Deactivates its GameObject on Start on every device type, since the final SetActive(false)
 * follows both branches.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class isDesktop : MonoBehaviour
{
    void Start()
    {
        if (SystemInfo.deviceType == DeviceType.Desktop)
        {

            gameObject.SetActive(true);

        }
        else
        {

            gameObject.SetActive(false);

        }
        gameObject.SetActive(false);
    }
}
