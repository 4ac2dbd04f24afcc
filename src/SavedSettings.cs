/*
 * Holds the resolution chosen in the settings menu on the "Save Settings" object: its text (a
 * single space while none is saved), width and height, and whether it has been applied. One is
 * kept across scene loads: the first to wake stays, and a later one destroys its own GameObject.
 */
using UnityEngine;

public class SavedSettings : MonoBehaviour
{
    public bool resolutionApplied;
    public string resolutionSaved = " ";
    public int width;
    public int height;

    private static SavedSettings kept;

    private void Awake()
    {
        if (kept == null)
        {
            kept = this;
        }
        else if (kept != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }
}
