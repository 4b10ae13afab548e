/*
 * Moves the camera right at camSpeed and shifts a repeating sprite layer by ParallaxEffect times
 * the camera's x. When the camera gets a sprite width past the start point, the start point wraps
 * by that width.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
    private float length;
    private float StartPos;

    private Transform cam;

    public float ParallaxEffect;
    public float camSpeed;


    void Start()
    {
        StartPos = transform.position.x;
        length = GetComponent<SpriteRenderer>().bounds.size.x;
       
        cam = Camera.main.transform;
    }

    // Update is called once per frame
    void Update()
    {
        // temp is how far the camera has moved relative to the layer. With ParallaxEffect 0.5,
        // length 10 and StartPos 0, a camera x of 22 gives temp 11, so StartPos becomes 10.
        float parallaxFactor = 1 - ParallaxEffect;
        float temp = cam.transform.position.x * parallaxFactor;
        float dist = cam.transform.position.x * ParallaxEffect;

       
        cam.transform.position += new Vector3(camSpeed * Time.deltaTime, 0);

        
        transform.position = new Vector3(StartPos + dist, transform.position.y, transform.position.z);

        if (temp > StartPos + length)
            StartPos += length;
        else if (temp < StartPos - length)
            StartPos -= length;
    }
}
