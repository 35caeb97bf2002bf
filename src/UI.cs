using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Shows and removes the map icons that UIEvents ask for.
/// </summary>
public class UI : MonoBehaviour {

    //The prefab for the angry cars icon
    public GameObject AngerPrefab;

    //The block prefab
    public GameObject BlockPrefab;

    //The criminal caught prefab
    public GameObject CaughtPrefab;

    //The entering criminal prefab
    public GameObject EnteringPrefab;

    //The escape prefab
    public GameObject EscapePrefab;

    //The refence list of actived / instantaited items
    private List<GameObject> listofInstantiatedBlockItems;

    //List of angry prefab items instantiated
    private List<GameObject> listofInstantiatedAngryItems;


    // Use this for initialization
	void Start () 
    {
        //Create the lists
        listofInstantiatedBlockItems = new List<GameObject>();
        listofInstantiatedAngryItems = new List<GameObject>();
	}
	
    //Event for logging UIEvents

    public void LogEvent(UIEvent eve)
    {
        // Every spawn uses AngerPrefab's rotation, so AngerPrefab must be set even for other event
        // types.
        switch (eve.type)
        {
            //Angry cars instantiate
            case UIEventType.AngryCars:
                //Instantiate the prefab
                listofInstantiatedAngryItems.Add((GameObject)Instantiate(AngerPrefab, eve.location, AngerPrefab.transform.rotation));
                break;
            //Blocked intersection prefab
            case UIEventType.BlockedIntersection:
                //Instantiate the prefab
                listofInstantiatedBlockItems.Add((GameObject)Instantiate(BlockPrefab, eve.location, AngerPrefab.transform.rotation));
                break;
            //Remove the blocked interscetion prefab
            case UIEventType.RemoveBlockedIntersection:
                //Go through the list, check the location, destroy it
                foreach (GameObject ob in listofInstantiatedBlockItems)
                {
                    // A removal matches on exact position, so its location must equal the one the
                    // icon was spawned at.
                    if (ob.transform.position == eve.location && ob != null)
                    {
                        Destroy(ob);
                        // Removing from the list inside foreach is only allowed because break
                        // leaves the loop right away.
                        listofInstantiatedBlockItems.Remove(ob);
                        break;
                    }
                }

                break;
            //Remove the angry cars prefab
            case UIEventType.RemoveAngryCars:
                //Go through the list, check the location, destroy it
                foreach (GameObject ob in listofInstantiatedAngryItems)
                {
                    if (ob.transform.position == eve.location && ob != null)
                    {
                        Destroy(ob);
                        listofInstantiatedAngryItems.Remove(ob);
                        break;
                    }
                }
                break;
            // Capture, entering and escape icons are not kept in a list; these objects have to
            // remove themselves.
            case UIEventType.CapturedCrim:
                Instantiate(CaughtPrefab, eve.location, AngerPrefab.transform.rotation);
                break;
            case UIEventType.EnteringCrim:
                Instantiate(EnteringPrefab, eve.location, AngerPrefab.transform.rotation);
                break;
            case UIEventType.EscapedCrim:
                Instantiate(EscapePrefab, eve.location, AngerPrefab.transform.rotation);
                break;
        }
    }



}
