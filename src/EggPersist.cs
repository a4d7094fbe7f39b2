/*
 * Keeps one egg's collected flag in PlayerPrefs and shows either the nested egg or the collected
 * egg to match it. The key defaults to the Vuforia trackable name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class EggPersist : MonoBehaviour
{
    [SerializeField]
    private string eggSaveName;
    [SerializeField]
    private GameObject canvasEgg;
    [SerializeField]
    public GameObject nestedEgg;
    [SerializeField]
    public GameObject collectedEgg;
    [SerializeField]
    private bool collected = false;
    public bool Collected {
        get { return collected; }
        private set { collected = value; }
    }

    private void Awake(){
        if(string.IsNullOrEmpty(eggSaveName))
            eggSaveName = gameObject.GetComponent<Vuforia.TrackableBehaviour>().TrackableName;
        // A stored 1 means collected. A missing key reads as 0, which means not collected.
        Collected = Load() == 1;
    }

    IEnumerator Start(){        
        // Visibility is applied one frame after Start, once every object's first Start has run.
        yield return null;
        canvasEgg.SetActive(Collected);
        nestedEgg.SetActive(!Collected);
        collectedEgg.SetActive(Collected);
    }

    public void Save(){        
        PlayerPrefs.SetInt(eggSaveName, 1);
        // The flag is set before the controller is notified, so the controller already sees this
        // egg as collected when it advances its list.
        Collected = true;
        EggTargetsController.instance.EggCollected(gameObject);
    }

    public int Load(){
        return PlayerPrefs.GetInt(eggSaveName, 0);
    }

    public void Delete(){
        // After the key is removed, Load returns 0, so the egg goes back to its nested,
        // uncollected look.
        PlayerPrefs.DeleteKey(eggSaveName);
        bool collected = Load() == 1;
        canvasEgg.SetActive(collected);
        nestedEgg.SetActive(!collected);
        collectedEgg.SetActive(collected);
        Collected = collected;
    }

}
