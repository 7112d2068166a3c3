/*
 * Unity component holding two public Vector3 positions, pos_0 and pos_1.
 */
using UnityEngine;

public class LinkOverride : MonoBehaviour
{
    public Vector3 pos_0;
    public Vector3 pos_1;

    public void DrawLine()
    {       
    }
    
    void Update()
    {
    }
}
