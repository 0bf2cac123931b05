/*
 * Opens the character selector for online play only when the platform's main user is logged in,
 * and otherwise shows a localized not-logged-in notice.
 */
using UnityEngine;
using AltaDor.Platform;

public class OnlineStartChecker : MonoBehaviour{

    public void CheckAndLaunchOnlineMode(){
        if (Platform.MainUser.UserIsLogged()){
            Application.LoadLevel("CharacterSelector");
        }else{
            Notification.Show(Localization.Get("NOT_LOGGED"), Localization.Get("MESSAGE_NOT_LOGGED_ONLINE"));
        }
    }
}
