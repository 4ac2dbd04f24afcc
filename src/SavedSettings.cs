/*
 * Holds the resolution chosen in the settings menu on the "Save Settings" object: its text (a
 * single space while none is saved), width and height, and whether it has been applied.
 */
using UnityEngine;

public class SavedSettings : MonoBehaviour
{
    public bool resolutionApplied;
    public string resolutionSaved = " ";
    public int width;
    public int height;
}
