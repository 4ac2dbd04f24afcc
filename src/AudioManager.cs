/*
 * The scene's audio manager, which Weapon looks up when it starts.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
}
