/*
 * Prewarms amountToPool inactive copies of a prefab at Start and hands out the first inactive one
 * on request. The pool tracks use only through active state. A returned object stays free until
 * the caller activates it, so two calls without activation in between return the same object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    //make static 'this'
    public static ObjectPool SharedInstance;
    
    //make serialized list of gameobjects
    public List<GameObject> pooledObjects;

    //make serialized gameobject
    public GameObject objectToPool;

    //make count of # objects of this gameobject to pool
    public int amountToPool;  //set # in inspector

    private void Awake()
    {
        SharedInstance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        //Make our list / init
        pooledObjects = new List<GameObject>();

        //Instantiate our gameobject
        //repeat amountToPool times
        for (int i = 0; i < amountToPool; i++)
        {
            // Copies are created at the scene root with no parent.
            GameObject gameObject = Instantiate(objectToPool);
            gameObject.SetActive(false);
            pooledObjects.Add(gameObject);
        }
    }

    //make function for getting inactive object
    public GameObject GetPooledObject()
    {
        //loop through gameObjectsList
        for (int i = 0; i < amountToPool; i++)
        {
            //if go is inactive
            if (!pooledObjects[i].activeInHierarchy)
            {
                // return that gameObject 
                return pooledObjects[i];
            }
        }
        // When every object is active, the pool returns null instead of growing.
        Debug.Log("Trying to create more than " + amountToPool.ToString() + " objects!");
        return null;
    }
}
