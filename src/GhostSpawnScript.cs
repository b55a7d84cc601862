using UnityEngine;

public class GhostSpawnScript : MonoBehaviour
{
    //Spawn Controls
    public GameObject[] ghostPrefabs;
    public GameObject[] spawnTransforms;
    public float spawnRate;

    // Use this for initialization
    void Start ()
    {
        // Calls Spawn at once and then every spawnRate seconds; InvokeRepeating finds it by name,
        // so renaming Spawn stops spawning.
        InvokeRepeating("Spawn", 0.0f, spawnRate);
    }

    void Spawn ()                     //function will execute each tick of invoke method
    {
        Debug.Log("Spawn Called");
        GameObject spawnLocation = spawnTransforms[Random.Range(0, spawnTransforms.GetLength(0))];
        Instantiate(ghostPrefabs[Random.Range(0, ghostPrefabs.GetLength(0))], spawnLocation.transform.position, spawnLocation.transform.rotation, transform);
    }
}
