/*
 * Each frame pins this object's world y to a fixed height, leaving x and z free.
 */
using UnityEngine;

public class PositionNode : MonoBehaviour
{
    private float posy = -529f;

    void Start()
    {
       
    }

    void Update()
    {
        Vector3 pos = transform.position;
        pos.y = posy;
        transform.position = pos;
    }
}
