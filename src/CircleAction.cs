/*
 * Holds radius, center and speed-rate inspector fields; Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CircleAction : MonoBehaviour
{
    public float _r = 2;
    public Vector2 _center = Vector2.zero;
    public float speedRate = 1;

    void Start ()
    {
		
	}

    void Update ()
    {
		
	}
}
