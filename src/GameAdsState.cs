/*
 * Keeps the first instance in a static reference that persists across scene loads, so its ads flag
 * is shared; later copies destroy their own object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class GameAdsState : MonoBehaviour
{
    public static GameAdsState adState;
    public bool adsState;
    private void Start()
    {
        if (adState == null)
        {
            adState = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this.gameObject);
    }
}
