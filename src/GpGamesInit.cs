/*
 * Signs in to Play Games at Start and draws a button that opens the achievements screen.
 */
using UnityEngine;
using CyneVik.Utils;

public class GpGamesInit : MonoBehaviour
{
	void Start ()
    {
        GpGames.Auth();
	}
	
    void OnGUI()
    {
        if (GUI.Button(new Rect(100, 100, 500, 100), "Show achiev")) {
            GpGames.ShowAchievementsUI();
        }
        
    }
}
