/*
 * Serializable shapes for JSON data: a root holding an array of per-level records.
 */
using UnityEngine;

[System.Serializable]
public class MainObjectData_JsonUtility {
    public InnerObjectData_JsonUtility[] Level_Info;
}

[System.Serializable]
public class InnerObjectData_JsonUtility {

    public string Level_Name;
    public int Level_Progress_Status;
    public int Level_Star_Number;

}
