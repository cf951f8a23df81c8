using UnityEngine;

public class Map: ScriptableObject
{
    public string Base;
    /// <summary>
    /// Act starts as Base but also marks occupants such as RUNNER_T.
    /// </summary>
    public string Act;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
