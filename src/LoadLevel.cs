/*
 * Shows the scene object named Enter while a Player stands in this trigger and hides it when any
 * collider leaves. The object is looked up in Awake, and again each Update until found, then
 * deactivated at once. GameObject.Find only returns active objects, so the reference must be
 * cached before hiding it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadLevel : MonoBehaviour
{
    private enum Maps{

        MainTownScene,
        HUBWorld        ,
        Dungeon0

    }





    public GameObject guiObject;
    public int levelToLoad;
    




    // Start is called before the first frame update
    void Awake()
    {


        if (GameObject.Find("Enter")){
            
            guiObject = GameObject.Find("Enter");
            guiObject.SetActive(false);
        }

    }

    // Update is called once per frame
    void Update()
    {

        if(!guiObject)
        {
            if (GameObject.Find("Enter")){
                guiObject = GameObject.Find("Enter");
                guiObject.SetActive(false);

            }

        }
        
        
    }


    private void OnTriggerStay(Collider other) {

        if (other.gameObject.tag == "Player"){

            if(!guiObject){
                return;
            }

            guiObject.SetActive(true);

            if (guiObject.activeInHierarchy){


                if (Input.GetButtonDown("Use")){

                }

            }
        }

    }

    /// <summary>
    /// Fires for any collider leaving, not only Players.
    /// </summary>
    private void OnTriggerExit() {

        if(!guiObject){
                return;
            }

        guiObject.SetActive(false);


    }












}
