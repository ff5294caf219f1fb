/*
 * Starts the Facebook SDK when the object wakes, except on iOS players. If the SDK is not yet
 * initialized it is initialized first; the app activation is logged once it is ready.
 */
using UnityEngine;
using Facebook.Unity;

public class FacebookGameSDK : MonoBehaviour
{
    void Awake()
    {
        if(Application.platform == RuntimePlatform.IPhonePlayer) {
            return;
        }
        //检查Facebook是否有初始化，有的话直接激活，没有的话去初始化后激活
        if (!FB.IsInitialized)
        {
            Debug.Log("Initialize the Facebook SDK");
            // Activation waits for InitCallback, which activates only if initialization actually
            // succeeded.
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            Debug.Log("Initialize the Facebook SDK Succse");
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }


    /// <summary>
    /// The hide callback is empty, so nothing is paused or resumed when the game is hidden.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
    }
}
