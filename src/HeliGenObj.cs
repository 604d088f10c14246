using UnityEngine;

/// <summary>
/// Spawns drop objects each time something tagged "heli" enters this trigger.
/// </summary>
public class HeliGenObj : MonoBehaviour
{


    public Obj[] ObjectActive;

    int genObjectCount;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "heli")
        {
            Objectgenrater();
        }
    }
    void Objectgenrater()
    {
        for (int i = 0; i <= ObjectActive.Length - 1; i++)
        {
            // genObjectCount counts the triggers so far, so each trigger spawns one object per
            // entry until that entry has numOfObject of them.
            if (genObjectCount < ObjectActive[i].numOfObject)
            {
                Instantiate(ObjectActive[i].genObject, ObjectActive[i].genposition.transform.position, Quaternion.identity);
            }
        }
        genObjectCount++;
    }

    [System.Serializable]
    public class Obj
    {
        public GameObject genObject;
        public Transform genposition;
        public int numOfObject;
    }

}
