/*
 * Starts OneSignal push notifications with the app id held by GameConstructor and tags the device
 * with its bundle id. When an opened notification's extra data has a reward entry, that entry is
 * passed to GameConstructor's object as an OnPushReward message.
 */
using System.Collections.Generic;
using CyneVik.GameConstructor;
using UnityEngine;
using UnityEngine.UI;

public class OneSignalInit : MonoBehaviour
{
    private void Start()
    {
        OneSignal.StartInit(GameConstructor.Instance.oneSignalAppId).HandleNotificationOpened(HandleNotificationOpened).EndInit();

        OneSignal.SendTag("bundleId", Application.bundleIdentifier);
    }

    public static void HandleNotificationOpened (OSNotificationOpenedResult result)
    {
        // This is the notification the user tapped on to open the app.
        Dictionary<string, object> additionalData = result.notification.payload.additionalData;
        
        if (additionalData != null)
        {
            if (additionalData.ContainsKey("reward"))
            {
                var rewardVarName = additionalData["reward"];
                // SendMessage calls OnPushReward on every component of that object that defines
                // it.
                GameConstructor.Instance.gameObject.SendMessage("OnPushReward", rewardVarName);
           
            }
        }
    }
}
