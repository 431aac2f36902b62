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

        List<ColliderPlate> avaiablePlates = new List<ColliderPlate>();

        for (var i = 0; i < plates.Length; i++){
          if(!plates[i].isColliding){
            avaiablePlates.Add(plates[i]);
          }
        }
        if (avaiablePlates.Count == 0){
          avaiablePlates.AddRange(plates);
        }

        return avaiablePlates[Random.Range(0, avaiablePlates.Count)].transform.position;


    }


}
