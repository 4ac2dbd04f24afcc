/*
 * Stores the picked character on PlayerInfo.PI and in PlayerPrefs under MyCharacter, only when PI
 * exists.
 */
using UnityEngine;

public class MenuController : MonoBehaviour
{
    public void OnClickCharacterPick(int whichCharacter){

        if (PlayerInfo.PI != null){

            PlayerInfo.PI.mySelectedCharacter = whichCharacter;

            PlayerPrefs.SetInt("MyCharacter", whichCharacter);

        }


    }
}
