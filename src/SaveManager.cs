/*
 * Wraps PlayerPrefs for the player's name, server ID, per-stage best times and highest cleared
 * stage. Stage numbers outside 1 to 4 are ignored on save and read back as -1.
 */
using UnityEngine;
using System;

public sealed class SaveManager {

    public static bool CheckName() {
        // The default is a sentinel, so a name counts as saved only when the stored value differs
        // from it.
        return PlayerPrefs.GetString("name", "[[null]]") != "[[null]]";
    }
    public static bool CheckID() {
        return PlayerPrefs.GetInt("id", -1) != -1;
    }
    public static void SaveName(String saveName) {
        PlayerPrefs.SetString("name", saveName);
        PlayerPrefs.Save();
    }
    public static void SaveID(int saveID) {
        PlayerPrefs.SetInt("id", saveID);
        PlayerPrefs.Save();
    }
    public static void SaveBestTime(int saveStage, float saveTime) {
        if(saveStage >= 1 && saveStage <= 4) {
            PlayerPrefs.SetFloat("best_score_"+saveStage, saveTime);
        }
    }
    public static void SaveClearState(int saveStage) {
        if(saveStage>=1 && saveStage<=4) {
            // The cleared stage only rises: clearing stage 2 after stage 3 leaves 3 stored.
            if(saveStage > LoadClearStage()) {
                PlayerPrefs.SetInt("clear_stage", saveStage);
            }
        }
    }
    public static String LoadName() {
        return PlayerPrefs.GetString("name");
    }
    public static int LoadID() {
        return PlayerPrefs.GetInt("id");
    }
    public static float LoadBestTime(int loadStage) {
        if(loadStage >= 1 && loadStage <= 4) {
            return PlayerPrefs.GetFloat("best_score_"+loadStage, -1.0f);
        }
        return -1.0f;
    }
    public static int LoadClearStage() {
        return PlayerPrefs.GetInt("clear_stage", 0);
    }
	/// <summary>
	/// Reads row 0 as ID, name, then best times for stages 1 to 4 in columns 2 to 5. For i = 3 the
	/// time comes from column 4.
	/// </summary>
	public static void SaveAllData(CSVData setCSVData) {
        SaveID(  setCSVData.GetInteger(0, 0));
        SaveName(setCSVData.GetString( 0, 1));
        for(int i=1; i<=4; ++i) {
            SaveBestTime(i, setCSVData.GetFloat(0, 1+i));
        }
	}
    public static void AllDelete() {
        PlayerPrefs.DeleteAll();
    }
}
