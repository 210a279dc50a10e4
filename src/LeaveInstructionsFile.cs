/*
 * Writes a suggestions text file to the working directory on platforms other than Android, only
 * when the file is missing, so an existing file is kept.
 */
using UnityEngine;

public class LeaveInstructionsFile : MonoBehaviour {

    void Start()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return;
        }

        if (!System.IO.File.Exists("before you play again - some suggestions.txt" ))
        {
            string info = "Add instructions here.";
            System.IO.File.WriteAllText("before you play again - some suggestions.txt", info);
        }
    }
}
