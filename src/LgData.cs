/*
 * Stores strings per language and applies them. Each lgDataClass pairs a Text with one string per
 * language. ReLabel writes the entry at the stored FLY_GAME_LG index into every label, and Start
 * runs it once. GameController's effect methods index obstacleClass arrays the same way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LgData : MonoBehaviour
{
    public int experiance;
    public List<string> lgList = new List<string>();
    public List<lgDataClass> textList = new List<lgDataClass>();
    public obstacleClass obstaclesLG;
    GameController _gm;
	// Use this for initialization
	void Start ()
    {
        _gm = gameObject.GetComponent<GameController>();
        ReLabel();
	}
	
    public void ReLabel()
    {
        int lgValue = PlayerPrefs.GetInt("FLY_GAME_LG");
        for (int a = 0; a < textList.Count;a++)
        {
            textList[a].Label.text = textList[a].lgValue[lgValue];
        }
    }

}

[Serializable]
public class lgDataClass
{
    public List<string> lgValue = new List<string>();
    public Text Label;
}

[Serializable]
public class obstacleClass
{
    public string[] SlowMotion;
    public string[] Blur;
    public string[] Shake;
    public string[] Fish;
}
