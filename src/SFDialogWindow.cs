/*
 * Holds the two Text fields SFDialogSystem fills: revealed text and speaker name.
 */
using UnityEngine;
using UnityEngine.UI;

public class SFDialogWindow : MonoBehaviour {
    public Text DialogText, DialogName;
}
