using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpawnChanceGameobject : MonoBehaviour
{
    [SerializeField]
    private int _spawnChance;

    public int spawnChance { get { return _spawnChance; } }
}

// usage: assign spawnChanceA to 40 and spawnChanceB t0 60 if you wish to spawn A less than B
public class SpawnChance
{
    private int[] _spawnChances;

    private SpawnChanceGameobject[] _objects;
    private List<SpawnChanceGameobject> objList = new List<SpawnChanceGameobject>(5);
    private List<SpawnChanceGameobject> originList = new List<SpawnChanceGameobject>(5);
    private bool isInitList = false;


    private int _randomLast;

    public SpawnChance(SpawnChanceGameobject[] objects)
    {
        // put objects into array to provide ID for getter function
        InitSpawnChances(objects);
    }

    private void InitSpawnChances(SpawnChanceGameobject[] objects)
    {
        // set array objects to be used in random getter
        _objects = objects;

        int spawnSum = 0;

        for (int i = 0; i < objects.Length; i++)
        {
            spawnSum += objects[i].spawnChance;
        }

        // spawn chance array the size of the sum of all gameobjects
        _spawnChances = new int[spawnSum];

        // then populate the array with IDs
        int slot = 0;
        for (int i = 0; i < objects.Length; i++)
        {
            for (int j = 0; j < objects[i].spawnChance; j++)
            {
                _spawnChances[slot++] = i;
            }
        }

        //Temp list to random.
        if (!isInitList)
        {
            objList.Clear();
            originList.Clear();
            objList.AddRange(_objects);
            originList.AddRange(objList);
            isInitList = true;
        }
    }


    /// <summary>
    /// Weighted draw without replacement; returns the index in the original array, or -1 once all
    /// are used.
    /// </summary>
    public int PopTheRandomObject()
    {
        int id = -1;
        if(objList.Count > 0)
        {
            int totalWeight = objList.Sum(o => o.spawnChance);
            // Roll is 0 to total inclusive; bands are scanned from the end and a shared border
            // goes to the later item. An object with no chance has no band.
            int roll = Random.Range(0, totalWeight + 1);
            int rollRef = totalWeight;
            int index = -1;
            for (int i = objList.Count - 1; i >= 0; i--)
            {
                rollRef -= objList[i].spawnChance;
                if (objList[i].spawnChance > 0 && roll >= rollRef && roll <= rollRef + objList[i].spawnChance)
                {
                    index = i;
                    break;
                }
            }

            if (index >= 0)
            {
                id = originList.IndexOf(objList[index]);
                objList.RemoveAt(index);
            }
        }
        return id;

    }

    public SpawnChanceGameobject GetPrefabRandom()
    {
        return _objects[GetItemId()];
    }

    public SpawnChanceGameobject GetPrefabNext()
    {
        return _objects[GetItemIdNext()];
    }

    public int GetItemId()
    {
        // Remembers the object drawn, so GetItemIdNext continues from its index.
        _randomLast = _spawnChances[Random.Range (0, _spawnChances.Length)];

        return _randomLast;
    }

    /// <summary>
    /// Steps through object indices in a ring, e.g. with 3 objects 2 wraps to 0.
    /// </summary>
    public int GetItemIdNext()
    {
        _randomLast++;

        if (_randomLast >= _objects.Length)
        {
            _randomLast = 0;
        }
        else if(_randomLast < 0)
        {
            _randomLast = (_objects.Length - 1);
        }

        return _randomLast;
    }

    public void Dispose()
    {
        _objects = null;
        _spawnChances = null;
    }
}
