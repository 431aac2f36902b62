/*
 * Returns the position of a random plate, preferring plates whose isColliding is false and falling
 * back to all plates when every plate is colliding.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlateManager: MonoBehaviour
{

    public static PlateManager instance = null;

    public static PlateManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    public ColliderPlate[] plates;

    public Vector2 RandomPosition()
    {

        List<ColliderPlate> availablePlates = new List<ColliderPlate>();

        for (var i = 0; i < plates.Length; i++){
          if(!plates[i].isColliding){
            availablePlates.Add(plates[i]);
          }
        }
        if (availablePlates.Count == 0){
          availablePlates.AddRange(plates);
        }

        // Integer Random.Range excludes the max, so any index up to Count-1 can be chosen; plates
        // must not be empty.
        return availablePlates[Random.Range(0, availablePlates.Count)].transform.position;


    }


}
