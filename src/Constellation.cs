using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the star list and star prefab for a level; neither is read by code in this file.
/// </summary>
public class Constellation : MonoBehaviour
{
    public List<StarController> stars;
    [SerializeField] private GameObject starPrefab;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
