/*
 * Runs one text command typed into the debug console, then clears the input and hides the panel.
 */
using UnityEngine;

public class DebugConsoleFunctions : MonoBehaviour{
    public GameObject debugPanel;
    public UIInput  textInput;

    public void ExecuteFunction(string functionStr){
        Debug.Log(functionStr);
        // Commands are lowercased and split on spaces. "resetaccount" zeroes teeth, wipes all
        // PlayerPrefs and writes an empty save file. Any first word containing "teeth" sets the
        // teeth count to the second word.
        functionStr = functionStr.ToLower();
        string[] words = functionStr.Split(' ');
        if (words[0] == "resetaccount"){
            StoreVirtualizer.setTeeth(0);
            PlayerPrefs.DeleteAll();

            AltaDor.Platform.Platform.WriteSaveGame("randomfighters.sav", new byte[0]);
        }

        if (words[0].Contains("teeth")){
            // A missing or non-numeric second word throws here, so the input is not cleared and
            // the panel stays open.
            int teeth = int.Parse(words[1]);
            StoreVirtualizer.setTeeth(teeth);
        }

        textInput.value = string.Empty;
        debugPanel.SetActive(false);
    }
}
