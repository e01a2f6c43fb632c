/*
 * Cycles an index through 1 to 4 and back, logging each new value.
 */
using UnityEngine;

public class M6AnimControl : MonoBehaviour
{

    public int SpiderManIndex = 1;

    public void AddIndex()
    {
        SpiderManIndex = SpiderManIndex % 4 + 1;
        
        Debug.Log("SpiderManIndex      " + SpiderManIndex);
    }
}
